using System;
using System.Net.Sockets;
using AppKit;
using Foundation;

namespace LrSuperKeys
{
	/// <summary>
	/// The app delegate's shared members: the status menu's Enable/Disable state for callers that
	/// hold no delegate, and the licence options the registration dialog reads and writes.
	/// </summary>
	public partial class AppDelegate
	{
		// HSL selector panel whose subviews carry the Identifiers "1".."4".
		public static NSView pnlHSLSelector;

		public string VersionStatus;

		/// <summary>
		/// Shows the menu in its enabled state (Disable visible). Callers off the UI thread pass
		/// true.
		/// </summary>
		public static void SetMenuEnableLrSKMenu(bool offUIThread)
		{
			ShowLrSKMenuState(true, offUIThread);
		}

		/// <summary>
		/// Shows the menu in its disabled state (Enable visible). Callers off the UI thread pass
		/// true.
		/// </summary>
		public static void SetMenuDisableLrSKMenu(bool offUIThread)
		{
			ShowLrSKMenuState(false, offUIThread);
		}

		static void ShowLrSKMenuState(bool enabled, bool offUIThread)
		{
			var appDelegate = (AppDelegate)NSApplication.SharedApplication.Delegate;
			System.Action show = () =>
			{
				appDelegate.mnuEnableLrSK.Hidden = enabled;
				appDelegate.mnuDisableLrSK.Hidden = !enabled;
			};

			if (offUIThread)
				AppHelper.RunOnUIThread(show);
			else
				show();
		}

		#region Licence options

		public static string GetLicenseOption(string key, string defaultValue)
		{
			return defaultValue;
		}

		public static void SetLicenseOption(string key, string value)
		{
		}

		/// <summary>
		/// Index 0 of the result is the server's message, index 1 the licensed name.
		/// </summary>
		public static NSMutableArray VerifyKeyWithServer(string serialNumber, string email)
		{
			// No licence server is configured yet, so the request is refused.
			throw new SocketException((int)SocketError.ConnectionRefused);
		}

		public static void CloseTrialExtensions()
		{
		}

		public static bool CheckTrialHasExpired()
		{
			// No trial is recorded yet, so there is no trial time left.
			return true;
		}

		#endregion
	}
}
