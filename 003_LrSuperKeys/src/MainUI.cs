using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Timers;
using AppKit;
using CoreGraphics;
using Foundation;
using LrSuperKeys.Exceptions;
using Serilog;


namespace LrSuperKeys
{
    public partial class MainUI : NSViewController
	{
		/// <summary>
		/// View controller for the main configuration window; owns the page views and the
		/// connection to the plug-in.
		/// </summary>
		public SpeedKeys speedKeys;

		public static System.Timers.Timer LrTimer;
		private System.Diagnostics.Process lrProcess;

		public KeyboardHook kHook;

		public static HUDWindowController HUD;
		public static SpeedKeysUIController speedKeysUI;
		public static SpeedKeysValuesUIController speedKeysValuesUI;
		public static ShortCutsUIController shortCutsUI;
		public static PreferencesUIController preferencesUI;
		private static LicenseUIController licenseUI;

		private MenuButton activeButton;

		private MenuButton speedKeysMenuButton;
		public static MenuButton shortcutMenuBtn;

		public string SetRegisteredLabel
		{
			set
			{
				this.RegisterdLabel.StringValue = value;
			}
		}

        #region Constructors

        // Called when created from unmanaged code
        public MainUI(IntPtr handle) : base(handle)
		{
			Initialize();
		}		

		#endregion

		// Shared initialization code
		void Initialize()
		{
			Globals.mainUI = this;
		}

		/// <summary>
		/// A page button in the menu column; a click shows its page.
		/// </summary>
		MenuButton AddMenuButton(string title, MenuButton.ClickedDelegate clicked)
		{
			var menuButton = new MenuButton(title, 0, 0, (int)MenuStackView.Frame.Width, Globals.MenuButton.Height, null);
			menuButton.Clicked = clicked;
			MenuStackView.AddArrangedSubview(menuButton);
			return menuButton;
		}
		
		/// <summary>
		/// Do any additional setup after loading the view.
		/// </summary>
		public override void ViewDidLoad()
        {
			base.ViewDidLoad();

			try
			{
				speedKeysUI = new SpeedKeysUIController();
				speedKeysValuesUI = new SpeedKeysValuesUIController();
				shortCutsUI = new ShortCutsUIController();
				preferencesUI = new PreferencesUIController();
				licenseUI = new LicenseUIController();
			}
			catch (Exception e)
            {
				Log.Error("ViewDidLoad exception in MainUI");
            }

			// The speed-key and value pages share one size and position, so switching between them
			// does not shift the layout.
			SizeF winSize = speedKeysUI.AdjustSize();
			// The horizontal offset is the window X plus half the spare width. For example, X 0,
			// width 800 and a 600-wide page give 0 + 200 / 2 = 100.
			var scrnFrame = this.PageView.ConvertRectToView(this.View.Frame, null);
			speedKeysUI.View.Frame = new CGRect(
											scrnFrame.X + (scrnFrame.Width - winSize.Width) / 2,
											scrnFrame.Y + 15.0f,
											winSize.Width,
											winSize.Height);
			speedKeysValuesUI.View.Frame = new CGRect(
											scrnFrame.X + (scrnFrame.Width - winSize.Width) / 2,
											scrnFrame.Y + 15.0f,
											winSize.Width,
											winSize.Height);

			// The two toggle paths are kept apart: the menu view toggles through this controller,
			// while the keyboard hook only updates the menu.
			SpeedMenuViewController.ToggleLRSKEnabled += SpeedMenuViewController_ToggleLRSKEnabled;

			speedKeysValuesUI.View.EditSpeedKeysClicked += SpeedKeysValuesUI_EditSpeedKeysClicked;
			speedKeysUI.View.EditChangeValuesActivated += SpeedKeysUI_EditChangeValuesActivated;

			btnRegistration.Activated += BtnRegistration_Activated;

			speedKeysMenuButton = AddMenuButton("Speed Keys", btnSpeedKeysClick);
			shortcutMenuBtn = AddMenuButton("Shortcuts", btnShortcutsClick);
			AddMenuButton("Preferences", btnPreferencesClick);
			AddMenuButton("License", btnLicenseClick);
			activeButton = speedKeysMenuButton;

			// The speed-keys page is shown first. LoadPage needs activeButton set beforehand,
			// because it clears that button's highlight.
			btnSpeedKeysClick(speedKeysMenuButton);

			KeyboardHook.ToggleLRSKEnabled += KeyboardHook_ToggleLRSKEnabled;

			// The link's events come from socket threads; their UI work runs on the main thread.
			lrSocketTX.Disconnected += () => AppHelper.RunOnUIThread(SocketTX_Disconnected);
			lrSocketTX.ConnectionEstablished += () => AppHelper.RunOnUIThread(LrSocketTX_ConnectionEstablished);
			btnConnectLR.Activated += (sender, e) => ConnectToLR();
		}

		/// <summary>
		///  Handle action to toggle LR SpeedKeys from the MenuView
		/// </summary>
		/// <param name="Enabled"></param>
		void SpeedMenuViewController_ToggleLRSKEnabled(bool Enabled)
		{
			try
			{
				SpeedKeys.ToggleLRSKEnabled();
				// As the status menu does: the keyboard hook follows.
				KeyboardHook.Enabled = SpeedKeys.Enabled;
				if (Enabled)
				{
					AppDelegate.SetMenuEnableLrSKMenu(false);
				}
				else
				{
					AppDelegate.SetMenuDisableLrSKMenu(false);
				}
			}
			catch (LrSuperKeys.Exceptions.ConnectionException e)
			{
				Log.Information(e.LogEntry);
			}
		}

		/// <summary>
		/// Edit the SpeedKeys from the value screen 
		/// </summary>
		void SpeedKeysValuesUI_EditSpeedKeysClicked()
		{
			speedKeysUI.UpdateSpeedKeysUI();
			// The shown page is PageView's first subview (LoadPage hides that one).
			PageView.AddSubview(speedKeysUI.View, NSWindowOrderingMode.Out, null);
			PageView.CorrectSubViews();
			speedKeysUI.View.Hidden = false;
			speedKeysValuesUI.View.Hidden = true;


		}

		/// <summary>
		/// Modify the SpeedKeys Values from the image view
		/// </summary>
		void SpeedKeysUI_EditChangeValuesActivated()
		{
			speedKeysValuesUI.UpateUI();
			PageView.AddSubview(speedKeysValuesUI.View, NSWindowOrderingMode.Out, null);
			PageView.CorrectSubViews();

			speedKeysUI.View.Hidden = true;
			speedKeysValuesUI.View.Hidden = false;
		}

		/// <summary>
		///  Handle toggling LR SpeedKeys from the keyboard hook
		/// </summary>
		public void KeyboardHook_ToggleLRSKEnabled()
		{
			if (SpeedKeys.Enabled)
				AppDelegate.SetMenuEnableLrSKMenu(false);
			else
				AppDelegate.SetMenuDisableLrSKMenu(false);
		}

        /// <summary>
        /// Recalibrate on Display Resize
        /// </summary>
        public override void ViewWillLayout() 
		{
			DrawButtons();
			PageView.CorrectSubViews();
			base.ViewWillLayout();

		}

		/// <summary>
		/// Draw any buttons not drawn by the NSTableView
		/// </summary>
		void DrawButtons()
		{
			speedKeysUI.UpdateSpeedKeysUI();
		}

		void LoadPage(object sender, NSView newPage)
		{
			NSView OldView = null;
			// Only the first subview is treated as the current page; it is hidden rather than
			// removed, so returning to it reuses the same view.
			if (PageView.Subviews.Length >= 1)
            {
				OldView = PageView.Subviews[0];
				OldView.Hidden = true;
			}

			activeButton.Active = false;
			activeButton = (MenuButton)sender;

			this.lblPage.StringValue = activeButton.Value;
			activeButton.Active = true;

			if (OldView == newPage)
            {
				OldView.Hidden = false;
            }
			else
            { 
				// A page not yet shown is added below the existing subviews; a page shown before
				// comes back from where it was hidden.
				newPage.Hidden = false;
				PageView.AddSubview(newPage, NSWindowOrderingMode.Out, null);
			}

			PageView.CorrectSubViews();
		}
		
		void btnSpeedKeysClick(object sender)
        {
			LoadPage(sender, speedKeysUI.View);
        }

		void btnShortcutsClick(object sender)
		{
			LoadPage(sender, shortCutsUI.View);
		}

		void btnPreferencesClick(object sender)
		{
			LoadPage(sender, preferencesUI.View);
		}

		void btnLicenseClick(object sender)
        {
			LoadPage(sender, licenseUI.View);
        }

		private void ActivateMenuButton(MenuButton menuButton)
        {
			if ( menuButton != activeButton)
            {
				activeButton.Active = false;
				activeButton = menuButton;
				activeButton.Active = true;
            }
        }

		/// <summary>
		/// Runs on the main thread (SetTimer hands each tick to it). When the plug-in process has
		/// exited, the menu is switched to its disabled state and a reconnect is attempted; while
		/// it runs without a link, the link is made again.
		/// </summary>
		private void LrTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (lrProcess.HasExited)
            {
				if (SpeedKeys.Enabled)
                {
					AppDelegate.SetMenuDisableLrSKMenu(true);
                }
				ConnectToLR();
			}
			else if (!lrSocketRX.Connected)
			{
				MainUI.speedKeysUI.ConnectToLuaPlugin();
			}
		}

		private void BtnRegistration_Activated(object sender, EventArgs e)
		{
			var registerViewController = this.Storyboard.InstantiateControllerWithIdentifier("RegisterView");
			this.PresentViewControllerAsModalWindow((NSViewController)registerViewController);
		}

		public override void ViewWillAppear()
		{
			ConnectToLR();
		}

		/// <summary>
		/// Fire when the socket between LrSK and the script is disconnected
		/// </summary>
		void SocketTX_Disconnected()
		{
			this.btnConnectLR.Hidden = false;
			this.lblLRConnectionStatus.Hidden = false;

			AppDelegate.SetMenuDisableLrSKMenu(true);
		}

		/// <summary>
		/// Starts a new instance of the LrSuperKeys plugin inside of Lightroom and wait until a socket connection is made between the plugin and LrSK.
		/// </summary>
		private void ConnectToLR()
        {
			NSUrl LR6Path = NSWorkspace.SharedWorkspace.UrlForApplication("com.adobe.LightroomClassicCC7");
			NSUrl LR5Path = NSWorkspace.SharedWorkspace.UrlForApplication("com.adobe.Lightroom5");
			NSUrl CCPath = NSWorkspace.SharedWorkspace.UrlForApplication("com.adobe.LightroomCC-B");

			NSUrl LrSKLRPluginFile = AppHelper.getLrSuperKeysPluginFile();
			NSUrl LrSKLRAppFile = null;

			btnConnectLR.Hidden = true;

			lblLRConnectionStatus.StringValue = "Checking if LrSuperKeys is installed inside Lightroom...";
			lblLRConnectionStatus.Hidden = false;

			if (LR6Path != null)
            {
				LrSKLRAppFile = LR6Path.Append("Contents/LrSuperKeys/LrSuperKeys.app", false);
            } else if (LR5Path != null) {
				LrSKLRAppFile = LR5Path.Append("Contents/LrSuperKeys/LrSuperKeys.app", false);
			} else if (CCPath != null)
            {
				LrSKLRAppFile = CCPath.Append("Contents/LrSuperKeys/LrSuperKeys.app", false);
			}
			else
            {
				lblLRConnectionStatus.StringValue = "No LR registered. Check to make sure LR is installed.";
				return;
            } 
			

			// The remaining checks and label updates run on the UI thread because they touch
			// AppKit controls.
			AppHelper.RunOnUIThread(() =>
			{
				// return if file not found
				NSDictionary LrSKLRAppPList = null;
				if (LrSKLRAppFile != null)
                {
					LrSKLRAppPList = NSDictionary.FromFile(LrSKLRAppFile.Append("Contents/Info.plist", false).Path);
				}
				else
                {
					return;
                }

				if (!File.Exists(LrSKLRPluginFile.Path))
				{
					lblLRConnectionStatus.StringValue = "No LrSuperKeys in LR - turn off and on LrSuperKeys plugin in Lightroom";
					btnConnectLR.Hidden = false;
				}
				else
				{
					// Compares the plug-in path with the bundle executable name; when they are
					// equal, the plug-in is treated as already loaded and only the socket is
					// reconnected.
					if (LrSKLRPluginFile.Path != LrSKLRAppPList["CFBundleExecutable"].ToString())
					{
						lblLRConnectionStatus.StringValue = "Starting new LrSK instance...";

						int lrProcId = 0;
						var appName = "";

						try
						{
							NSWorkspace.SharedWorkspace.OpenUrl(LrSKLRPluginFile);

							// The pid and name are read from the running application that the
							// plug-in file started. If the launch throws, pid stays 0 and that is
							// what gets passed to the timer.
							var lrApp = NSWorkspace.SharedWorkspace.RunningApplications.First(app => app.ExecutableUrl?.Path == LrSKLRPluginFile.Path);
							lrProcId = lrApp.ProcessIdentifier;
							appName = lrApp.LocalizedName;

							Log.Information("Plugin loaded - pid {0}", lrProcId);
						}
						catch (System.Exception e)
						{
							Log.Information(e.Message);
						}

						SetTimer(lrProcId);


						lblLRConnectionStatus.StringValue = appName + " " + lrProcId.ToString();
					}
					else
					{
						lblLRConnectionStatus.StringValue = "Restart LrSuperKeys plugin in Lightroom to reconnect.";
						Log.Information("Plugin already loaded from app store");
						MainUI.speedKeysUI.ConnectToLuaPlugin();
					}
					GC.Collect();
				}
			});
    	}

		/// <summary>
		/// Watches the plug-in process; LrTimer_Elapsed reconnects when it has exited.
		/// </summary>
		private void SetTimer(int pid)
		{
			// A launch that failed passes pid 0: there is no process to watch.
			if (pid == 0)
				return;
			lrProcess = System.Diagnostics.Process.GetProcessById(pid);
			LrTimer?.Dispose();
			LrTimer = new System.Timers.Timer(1000);
			LrTimer.Elapsed += (sender, e) => AppHelper.RunOnUIThread(() => LrTimer_Elapsed(sender, e));
			LrTimer.Start();
		}

		private void LrSocketTX_ConnectionEstablished()
        {
			MainUI.speedKeysUI.ConnectToLuaPlugin();
			// The link is back: the status menu shows the helper's own state again.
			if (SpeedKeys.Enabled)
				AppDelegate.SetMenuEnableLrSKMenu(false);
			else
				AppDelegate.SetMenuDisableLrSKMenu(false);
		}

		[Action("ExitButtonClicked:")]
		void ExitButtonClicked(NSObject sender)
        {
			NSApplication.SharedApplication.Delegate.WillTerminate(null);
        }
	}
}
