using System;
using System.IO;
using AppKit;
using Foundation;

namespace LrSuperKeys
{
	/// <summary>
	/// Small helpers the app delegate and the main window share.
	/// </summary>
	public static class AppHelper
	{
		/// <summary>
		/// Makes the app's data folder (Globals.rootAppDataDirectory) if it is not there yet.
		/// </summary>
		public static void CreateApplicationDirs()
		{
			Directory.CreateDirectory(Globals.rootAppDataDirectory);
		}

		/// <summary>
		/// The helper's plug-in file inside the editor: the setting LRSK_PLUGIN_FILE, else its
		/// place in the data folder.
		/// </summary>
		public static NSUrl getLrSuperKeysPluginFile()
		{
			return NSUrl.FromFilename(Environment.GetEnvironmentVariable("LRSK_PLUGIN_FILE") ?? Path.Combine(Globals.rootAppDataDirectory, "LrSuperKeys.lrplugin"));
		}

		/// <summary>
		/// Runs the action on the main (UI) thread, after the work already queued there.
		/// </summary>
		public static void RunOnUIThread(System.Action action)
		{
			NSApplication.SharedApplication.BeginInvokeOnMainThread(action);
		}

		/// <summary>
		/// Height of the menu bar: the part of the main screen its visible frame leaves out at
		/// the top.
		/// </summary>
		public static nfloat MenubarHeight()
		{
			var screen = NSScreen.MainScreen;
			return screen.Frame.GetMaxY() - screen.VisibleFrame.GetMaxY();
		}
	}
}
