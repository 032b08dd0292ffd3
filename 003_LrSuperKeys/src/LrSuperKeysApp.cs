using System.Globalization;
using AppKit;
using CoreGraphics;

namespace LrSuperKeys
{
	/// <summary>
	/// The app's shared windows and the settings behind the menu-bar helper's screens.
	/// </summary>
	public static class LrSuperKeysApp
	{
		public static HUDWindowController hud = new HUDWindowController();
		/// <summary>
		/// The control panel's window; its content is made when it is first shown.
		/// </summary>
		public static NSWindowController speedMenu = new NSWindowController(new NSPanel(new CGRect(CGPoint.Empty, SpeedMenuSize), NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Resizable | NSWindowStyle.Utility, NSBackingStore.Buffered, false));
		public static MenuBarManager sharedMenuBarManager = new MenuBarManager();
		// The control panel's default size.
		static CGSize SpeedMenuSize => new CGSize(320, 480);

		/// <summary>
		/// Shows the control panel (the speed menu) when it is hidden, hides it when shown; the
		/// speed-menu key calls it. Callable from any thread: the work runs on the UI thread.
		/// </summary>
		public static void ToggleSpeedMenuWindow()
		{
			AppHelper.RunOnUIThread(() =>
			{
				if (speedMenu.ContentViewController == null)
				{
					// First showing: at its saved place (else centred), then it saves where it moves.
					if (sharedMenuBarManager.mySettings.ExistsSetting(Prefs.SpeedMenuPosition))
						speedMenu.Window.SetFrameOrigin(sharedMenuBarManager.speedMenuLocation);
					else
						speedMenu.Window.Center();
					speedMenu.ContentViewController = new SpeedMenuViewController();
					speedMenu.Window.Delegate = new SpeedMenuWindowDelegate(speedMenu.Window);
				}
				if (speedMenu.Window.IsVisible)
					speedMenu.Window.Close();
				else
					speedMenu.ShowWindow(null);
			});
		}

		/// <summary>
		/// The preferences the screens show and change. Each lives in the one settings store
		/// (Globals.userSettings, saved to its file), under the key the preferences page uses.
		/// </summary>
		public class MenuBarManager
		{
			public UserSettings mySettings => Globals.userSettings;

			public CGPoint HUDLocation;
			public CGPoint speedMenuLocation;

			public MenuBarManager()
			{
				// The plug-in's settings start as saved.
				Globals.LrKC_Prefs_RevealPanelAfterToggle = Setting_RevealPanels;
				Globals.LrKC_Prefs_AllowPresetsInCatalog = Setting_PresetsInCatalog;
				Globals.LrKC_Prefs_ConstrainCrop = Setting_ContrainCrop;
				// The windows' saved places; the HUD's default place when none is saved.
				speedMenuLocation = GetPoint(Prefs.SpeedMenuPosition);
				HUDLocation = mySettings.ExistsSetting(Prefs.HUDPosition) ? GetPoint(Prefs.HUDPosition) : DefaultHUDLocation;
			}

			bool Get(string key, bool byDefault = false) => (bool)mySettings.GetSetting(key, byDefault);
			void Set(string key, bool value) => mySettings.SetSetting(key, value);

			public bool Setting_MinimizeOnStart { get => Get("MinimizeOnStart"); set => Set("MinimizeOnStart", value); }
			public bool Setting_InvertMouseWheel { get => Get("InvertMouseWheel"); set => Set("InvertMouseWheel", value); }
			public bool Setting_HUDFollowActiveScreen { get => Get("HUDFollowActiveScreen"); set => Set("HUDFollowActiveScreen", value); }
			public bool Setting_AutoHideHUD { get => Get("AutoHideHUD", true); set => Set("AutoHideHUD", value); }
			public bool Setting_AutoHideSpeedMenu { get => Get("AutoHideSuperMenu"); set => Set("AutoHideSuperMenu", value); }
			public bool Setting_RevealPanels { get => Get("RevealPanels"); set => Set("RevealPanels", value); }
			public bool Setting_PresetsInCatalog { get => Get("PresetsInCatalog"); set => Set("PresetsInCatalog", value); }
			public bool Setting_ShowLrSKReady { get => Get("ShowLrSKReady"); set => Set("ShowLrSKReady", value); }
			public bool Setting_FlipShiftHotkeys { get => Get("FlipShiftHotkeys"); set => Set("FlipShiftHotkeys", value); }
			public bool Setting_CheckForUpdates { get => Get("CheckForUpdates"); set => Set("CheckForUpdates", value); }
			public bool Setting_MouseBackForwardNav { get => Get("MouseBackForwardNav"); set => Set("MouseBackForwardNav", value); }
			public bool Setting_MouseDownForDrag { get => Get("MouseDownForDrag", true); set => Set("MouseDownForDrag", value); }
			public bool Setting_ContrainCrop { get => Get("ContrainCrop"); set => Set("ContrainCrop", value); }
			public bool Setting_LeftDoubleClickReset { get => Get("LeftDoubleClickReset"); set => Set("LeftDoubleClickReset", value); }
			public bool Setting_EnableHUD { get => Get("EnableHUD", true); set => Set("EnableHUD", value); }
			public bool Setting_MiddleMouseClickReset { get => Get("MiddleMouseClickReset"); set => Set("MiddleMouseClickReset", value); }
			public double Setting_DragSensitivity { get => GetPrefDragSensitivity(); set => mySettings.SetSetting(Prefs.DragSensitivity, value); }

			/// <summary>
			/// Puts the default key table back: the saved table goes, so loading assigns the
			/// defaults.
			/// </summary>
			public void ResetSpeedKeySettings()
			{
				var keyTable = SpeedKeyTable();
				System.IO.File.Delete(keyTable.SuperKeysXMLFile);
				keyTable.LoadSuperKeys();
			}

			/// <summary>
			/// The engine's key table, loaded here when the engine has not started yet.
			/// </summary>
			public LrCommands SpeedKeyTable()
			{
				if (SpeedKeys.lr_Params == null)
				{
					SpeedKeys.lr_Params = new LrCommands();
					SpeedKeys.lr_Params.LoadSuperKeys();
				}
				return SpeedKeys.lr_Params;
			}

			public bool GetPrefRevealPanels()
			{
				return Setting_RevealPanels;
			}

			/// <summary>
			/// The HUD's default place: the top left of the main screen, as HUDWindow.Center puts it.
			/// </summary>
			CGPoint DefaultHUDLocation => new CGPoint(NSScreen.MainScreen.VisibleFrame.X, NSScreen.MainScreen.VisibleFrame.GetMaxY() - hud.Window.Frame.Height);

			/// <summary>
			/// The HUD goes back to its default place, which is saved.
			/// </summary>
			public void ResetHUDLocation()
			{
				HUDLocation = DefaultHUDLocation;
				mySettings.SetSetting(Prefs.HUDPosition, string.Format(CultureInfo.InvariantCulture, "{0},{1}", HUDLocation.X, HUDLocation.Y));
			}

			/// <summary>
			/// How far the saved nudges move the HUD from its place, in points (right and up).
			/// </summary>
			public CGPoint HUDNudge()
			{
				double Nudge(string key) => (double)mySettings.GetSetting(key, 0.0);
				return new CGPoint(Nudge("HUDMoveHUDHorizontalPlus") - Nudge("HUDMoveHUDHorizontalMinus"), Nudge("HUDMoveHUDVerticalMinus") - Nudge("HUDMoveHUDVerticalPlus"));
			}

			/// <summary>
			/// The speed menu goes back to its default size, centred, which is saved.
			/// </summary>
			public void ResetSpeedMenuSize()
			{
				speedMenu.Window.SetFrame(new CGRect(speedMenu.Window.Frame.Location, SpeedMenuSize), true);
				speedMenu.Window.Center();
				UpdateSettingsSpeedMenuSize(true);
			}

			/// <summary>
			/// Saves where the speed menu window is, and its size when it was resized.
			/// </summary>
			public void UpdateSettingsSpeedMenuSize(bool resized)
			{
				var frame = speedMenu.Window.Frame;
				speedMenuLocation = frame.Location;
				mySettings.SetSetting(Prefs.SpeedMenuPosition, string.Format(CultureInfo.InvariantCulture, "{0},{1}", frame.X, frame.Y));
				if (resized)
					mySettings.SetSetting(Prefs.SpeedMenuSize, string.Format(CultureInfo.InvariantCulture, "{0},{1}", frame.Width, frame.Height));
			}

			/// <summary>
			/// A saved "x,y" position; the origin when none is saved.
			/// </summary>
			CGPoint GetPoint(string key)
			{
				var xy = ((string)mySettings.GetSetting(key, "0,0")).Split(',');
				return new CGPoint(double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture));
			}

			/// <summary>
			/// The HUD nudge in points for this many steps of the nudge stepper, 4 points a step.
			/// </summary>
			public double GetUpDownHUDNudge(int nudge)
			{
				return nudge * 4.0;
			}

			/// <summary>
			/// The editor update rate goes to the engine's send timer.
			/// </summary>
			public void SetUpdateLrRate(double rate)
			{
				SpeedKeys.UpdateUpdateLrRate((int)rate);
			}

			public double GetUpdateLrRate()
			{
				return (double)mySettings.GetSetting(Prefs.UpdateLrRate, (double)Globals.DefaultUpdateLrRate);
			}

			public double GetPrefDragSensitivity()
			{
				return (double)mySettings.GetSetting(Prefs.DragSensitivity, 0.0);
			}
		}
	}
}
