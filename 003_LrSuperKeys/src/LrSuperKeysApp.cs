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
		public static NSWindowController speedMenu = new NSWindowController();
		public static MenuBarManager sharedMenuBarManager = new MenuBarManager();

		/// <summary>
		/// The preferences the screens show and change, kept in mySettings.
		/// </summary>
		public class MenuBarManager
		{
			public UserSettings mySettings = new UserSettings();

			public CGPoint HUDLocation;
			public CGPoint speedMenuLocation;

			public bool Setting_MinimizeOnStart { get; set; }
			public bool Setting_InvertMouseWheel { get; set; }
			public bool Setting_HUDFollowActiveScreen { get; set; }
			public bool Setting_AutoHideHUD { get; set; }
			public bool Setting_AutoHideSpeedMenu { get; set; }
			public bool Setting_RevealPanels { get; set; }
			public bool Setting_PresetsInCatalog { get; set; }
			public bool Setting_ShowLrSKReady { get; set; }
			public bool Setting_FlipShiftHotkeys { get; set; }
			public bool Setting_CheckForUpdates { get; set; }
			public bool Setting_MouseBackForwardNav { get; set; }
			public bool Setting_MouseDownForDrag { get; set; }
			public bool Setting_ContrainCrop { get; set; }
			public bool Setting_LeftDoubleClickReset { get; set; }
			public bool Setting_EnableHUD { get; set; }
			public bool Setting_MiddleMouseClickReset { get; set; }
			public double Setting_DragSensitivity { get; set; }

			double updateLrRate;

			public void ResetSpeedKeySettings()
			{
			}

			public bool GetPrefRevealPanels()
			{
				return Setting_RevealPanels;
			}

			public void ResetHUDLocation()
			{
			}

			public void ResetSpeedMenuSize()
			{
			}

			public void UpdateSettingsSpeedMenuSize(bool resized)
			{
			}

			public double GetUpDownHUDNudge(int nudge)
			{
				return nudge;
			}

			public void GetUpdateLrRateGSA(double rate)
			{
				updateLrRate = rate;
			}

			public double GetUpdateLrRateGSA()
			{
				return updateLrRate;
			}

			public double GetPrefDragSensitivity()
			{
				return Setting_DragSensitivity;
			}
		}
	}
}
