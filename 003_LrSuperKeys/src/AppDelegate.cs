using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Sockets;
using AppKit;
using Foundation;

namespace LrSuperKeys
{
	/// <summary>
	/// The app delegate's shared members: the status menu's Enable/Disable state for callers that
	/// hold no delegate, and the licence options, trial and key check the registration dialog uses.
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

		// The licence options are kept in the user's defaults.
		public static string GetLicenseOption(string key, string defaultValue)
		{
			return NSUserDefaults.StandardUserDefaults.StringForKey(key) ?? defaultValue;
		}

		public static void SetLicenseOption(string key, string value)
		{
			NSUserDefaults.StandardUserDefaults.SetString(value, key);
		}

		/// <summary>
		/// Asks the licence server (Globals.LicenseServiceURL) about the key. Index 0 of the result
		/// is the server's message, index 1 the licensed name; a server that can't be reached
		/// throws the SocketException.
		/// </summary>
		public static NSMutableArray VerifyKeyWithServer(string serialNumber, string email)
		{
			string answer;
			try
			{
				using (var http = new HttpClient())
				{
					var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "key", serialNumber }, { "email", email } });
					answer = http.PostAsync(Globals.LicenseServiceURL, form).GetAwaiter().GetResult().Content.ReadAsStringAsync().GetAwaiter().GetResult();
				}
			}
			catch (HttpRequestException e) when (e.InnerException is SocketException socketError)
			{
				throw socketError;
			}

			var lines = answer.Split('\n');
			var messages = new NSMutableArray();
			messages.Add(new NSString(lines[0].TrimEnd('\r')));
			messages.Add(new NSString(lines.Length > 1 ? lines[1].TrimEnd('\r') : ""));
			return messages;
		}

		/// <summary>
		/// Ends the trial for good once a key is registered: no later start gives trial days back.
		/// </summary>
		public static void CloseTrialExtensions()
		{
			SetLicenseOption("TrialClosed", "1");
		}

		public static bool CheckTrialHasExpired()
		{
			return TrialDaysRemaining() <= 0;
		}

		/// <summary>
		/// The trial days left, counted from the first start (recorded by the first call), kept as
		/// the "DaysRemaining" option the registration dialog shows.
		/// </summary>
		static int TrialDaysRemaining()
		{
			var firstStart = GetLicenseOption("FirstStart", null);
			if (firstStart == null)
				SetLicenseOption("FirstStart", firstStart = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture));

			int days = 0;
			// A first start in the future is no trial: a changed date gives no days back.
			if (GetLicenseOption("TrialClosed", null) == null && DateTime.TryParse(firstStart, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var start) && start <= DateTime.UtcNow)
				days = Math.Clamp(LicenseConfig.TRIAL_DAYS - (int)(DateTime.UtcNow - start).TotalDays, 0, LicenseConfig.TRIAL_DAYS);
			SetLicenseOption("DaysRemaining", days.ToString(CultureInfo.InvariantCulture));
			return days;
		}

		#endregion
	}
}
