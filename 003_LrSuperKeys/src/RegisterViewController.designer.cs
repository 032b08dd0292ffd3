using System.CodeDom.Compiler;
using AppKit;
using Foundation;

namespace LrSuperKeys
{
	[Register ("RegisterViewController")]
	partial class RegisterViewController
	{
		[Outlet]
		NSButton btnOk { get; set; }

		[Outlet]
		NSButton btnRegisterLicense { get; set; }

		[Outlet]
		NSTextField lblDaysRemaining { get; set; }

		[Outlet]
		NSTextField lblEmail { get; set; }

		[Outlet]
		NSButton lblPurchase { get; set; }

		[Outlet]
		NSTextField txtLicensedTo { get; set; }

		[Outlet]
		NSTextField txtSerial { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnOk != null) {
				btnOk.Dispose ();
				btnOk = null;
			}

			if (btnRegisterLicense != null) {
				btnRegisterLicense.Dispose ();
				btnRegisterLicense = null;
			}

			if (lblDaysRemaining != null) {
				lblDaysRemaining.Dispose ();
				lblDaysRemaining = null;
			}

			if (lblEmail != null) {
				lblEmail.Dispose ();
				lblEmail = null;
			}

			if (lblPurchase != null) {
				lblPurchase.Dispose ();
				lblPurchase = null;
			}

			if (txtLicensedTo != null) {
				txtLicensedTo.Dispose ();
				txtLicensedTo = null;
			}

			if (txtSerial != null) {
				txtSerial.Dispose ();
				txtSerial = null;
			}
		}
	}
}
