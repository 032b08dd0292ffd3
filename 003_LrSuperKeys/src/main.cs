using System;
using AppKit;
using Foundation;
using Serilog;

namespace LrSuperKeys
{
	/// <summary>
	/// Process entry point; all work happens in the AppKit run loop started below.
	/// </summary>
	static class MainClass
	{
		static void Main(string[] args)
		{
			Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();

			// Init must run before any AppKit object is created or Main is entered.
			NSApplication.Init();
			NSApplication.Main(args);
		}
	}

	[Register("AppDelegate")]
	public partial class AppDelegate : NSApplicationDelegate
	{
		static NSStatusItem statusBarItem;

		private NSMenuItem mnuConfigLrSK;
		private NSMenuItem mnuDisableLrSK;
		private NSMenuItem mnuEnableLrSK;
		private NSMenuItem mnuRequestPermission;
		private NSMenuItem mnuQuitLrSK;

		/// <summary>
		/// The status item is built before launch completes so the menu-bar icon is there as soon
		/// as the app is up.
		/// </summary>
		public override void WillFinishLaunching(NSNotification notification)
		{
			CreateStatusBarIcon();
		}

		public override void DidFinishLaunching(NSNotification notification)
		{
			AppHelper.CreateApplicationDirs();

			// The licence (else the trial) is checked at every start; the main window names the licensee.
			Licensing.ValidateLicense();
			((MainUI)Globals.mainUI).SetRegisteredLabel = Globals.LicensedTo;
			Log.Information("LrSpeedKeys launched");

			// The main window stays down at start when the preferences say so; Configure brings it.
			if (LrSuperKeysApp.sharedMenuBarManager.Setting_MinimizeOnStart)
				((MainUI)Globals.mainUI).View.Window.OrderOut(null);

			// The automatic update check the preferences switch on; only a newer version is told.
			if (LrSuperKeysApp.sharedMenuBarManager.Setting_CheckForUpdates)
				NewsAndUpdates.CheckForUpdate(false);
		}

		void CreateStatusBarIcon()
		{
			// Create a status bar item
			statusBarItem = NSStatusBar.SystemStatusBar.CreateStatusItem(NSStatusItemLength.Square);
			statusBarItem.HighlightMode = false;

			//Set the status item's title
			statusBarItem.Button.Title = "";

			// Set the image
			statusBarItem.Button.Image = NSImage.ImageNamed("superkeyBlackCircle");
			// A template image is recoloured by the system to match light or dark menu bars.
			statusBarItem.Button.Image.Template = true;
			statusBarItem.Button.Image.Size = new CoreGraphics.CGSize(16, 16);

			NSMenu menu = new NSMenu("My LR SpeedKeys");

			mnuConfigLrSK = new NSMenuItem("Configure LrSpeedKeys");
			mnuConfigLrSK.Action = new ObjCRuntime.Selector("onConfigureLRSK:");
			// Command+Option+S opens the configuration window while the status menu is open.
			mnuConfigLrSK.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask | NSEventModifierMask.AlternateKeyMask;
			mnuConfigLrSK.KeyEquivalent = "s";
			menu.AddItem(mnuConfigLrSK);

			mnuRequestPermission = new NSMenuItem("Enable Keystrokes");
			mnuRequestPermission.Action = new ObjCRuntime.Selector("onKeystrokePermission:");
			menu.AddItem(mnuRequestPermission);

			mnuEnableLrSK = new NSMenuItem("Enable Lr SpeedKeys");
			mnuEnableLrSK.Action = new ObjCRuntime.Selector("onEnableLrSK:");
			// Starts hidden because the helper starts enabled; exactly one of Enable and Disable
			// is visible at a time.
			mnuEnableLrSK.Hidden = true;
			menu.AddItem(mnuEnableLrSK);

			mnuDisableLrSK = new NSMenuItem("Disable Lr SpeedKeys");
			mnuDisableLrSK.Action = new ObjCRuntime.Selector("onDisableLrSK:");
			menu.AddItem(mnuDisableLrSK);

			mnuQuitLrSK = new NSMenuItem("Quit");
			mnuQuitLrSK.Action = new ObjCRuntime.Selector("onQuitLrSK:");
			mnuQuitLrSK.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
			mnuQuitLrSK.KeyEquivalent = "q";
			menu.AddItem(mnuQuitLrSK);

			// Assign the menu to the menu item.
			statusBarItem.Menu = menu;

			// Wire up the events for the menu items.
			// The configuration window is reached through its controller: while the window is closed, or
			// the helper is not the active app, AppKit has no main window.
			mnuConfigLrSK.Activated += (sender, e) => { ((MainUI)Globals.mainUI).View.Window.MakeKeyAndOrderFront(null); };
			mnuRequestPermission.Activated += (sender, e) => { Accessibility.Check(); Accessibility.Request(); };
			mnuEnableLrSK.Activated += (sender, e) => { ToggleLRSKEnabled(); };
			mnuDisableLrSK.Activated += (sender, e) => { ToggleLRSKEnabled(); };
			// Quit goes through WillTerminate so the icon is removed and the Lua connection closed
			// before the process ends.
			mnuQuitLrSK.Activated += (sender, e) => { this.WillTerminate(null); };
		}

		/// <summary>
		/// Both Enable and Disable call this same toggle; the visible item is then chosen from the
		/// resulting state, not from which item was clicked.
		/// </summary>
		void ToggleLRSKEnabled()
		{
			try
			{
				// If the toggle throws a ConnectionException, the hook flag and menu items below
				// are left unchanged and the error is only logged.
				SpeedKeys.ToggleLRSKEnabled();

				//let the kHook know what we did
				KeyboardHook.Enabled = SpeedKeys.Enabled;

				if (SpeedKeys.Enabled)
				{
					//hide the enable, show the disable button
					mnuEnableLrSK.Hidden = true;
					mnuDisableLrSK.Hidden = false;
				}
				else
				{
					//show the enable, hide the disable button
					mnuEnableLrSK.Hidden = false;
					mnuDisableLrSK.Hidden = true;
				}
			}
			catch (LrSuperKeys.Exceptions.ConnectionException e)
			{
				Log.Information(e.LogEntry);
			}
		}


		/// <summary>
		/// Order matters here: icon and connection are released first, then Terminate ends the
		/// process.
		/// </summary>
		public override void WillTerminate(NSNotification notification)
		{
			// remove the status bar icon
			statusBarItem.Dispose();

			// close the LUA connection
			MainUI.speedKeysUI.CloseLuaConnection();

			// AppKit calls this again, with its notification, while Terminate runs.
			if (notification == null)
				NSApplication.SharedApplication.Terminate(this);
		}
	}
}
