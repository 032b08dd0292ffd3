using System;
using AppKit;
using Foundation;
using LogicNP.CryptoLicensing;

namespace LrSuperKeys
{
	internal static class Licensing
	{
		internal static DateTime build_date;

		static CryptoLicense theLicense;

		static void InitLicense()
		{
			
		}

		static bool noValidTillDateInLicense = false;

		// threads safe, can be called from lr call backs with no harm
		public static void ValidateLicense()
        {
	    }

		// threads safe, can be called from lr call backs with no harm
		internal static void CheckCustomerEntitledForCurrentBuild()
		{
		
		}
	}
}
