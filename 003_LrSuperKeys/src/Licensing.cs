using System;
using AppKit;
using Foundation;
using LogicNP.CryptoLicensing;

namespace LrSuperKeys
{
	internal static class Licensing
	{
		internal static DateTime build_date;

		internal static CryptoLicense theLicense;

		static readonly object licenseLock = new object();

		static void InitLicense()
		{
			theLicense = new CryptoLicense();
		}

		static bool noValidTillDateInLicense = false;

		// threads safe, can be called from lr call backs with no harm
		public static void ValidateLicense()
        {
			lock (licenseLock)
			{
				if (theLicense == null)
					InitLicense();

				// Only a current licence counts; without one the user runs on the trial while it lasts.
				bool isLicensed = theLicense.State == LicenseState.Licensed && theLicense.IsCurrent;
				Globals.LicensedTo = isLicensed ? theLicense.LicensedTo : "Unregistered User";
				Globals.lrSKInfo = new LrSKInfo
				{
					AppVersion = typeof(Licensing).Assembly.GetName().Version.ToString(),
					OS = Environment.OSVersion.VersionString,
					IsLicensed = isLicensed,
					IsTrial = !isLicensed && !AppDelegate.CheckTrialHasExpired(),
				};
			}
	    }

		// threads safe, can be called from lr call backs with no harm
		internal static void CheckCustomerEntitledForCurrentBuild()
		{
		
		}
	}
}
