/*
 * Shows the program's licence state: who it is licensed to, the serial, and the trial days left.
 * The trial and purchase controls are hidden once the licence is current. OK validates again and
 * refreshes the page, Register opens the registration dialog from the main window's storyboard,
 * and the purchase button opens the store page.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using LogicNP.CryptoLicensing;

namespace LrSuperKeys
{
    [Register("LicenseUI")]
    public class LicenseUI : NSView
    {
        /// <summary>
        /// The program's licence, taken when the page loads.
        /// </summary>
        CryptoLicense lic;

		[Outlet]
		private NSButton btnOk { get; set; }
		[Outlet]
		private NSButton btnRegisterLicense { get; set; }
		[Outlet]
		private NSTextField lblDaysRemaining { get; set; }
		[Outlet]
		private NSTextField lblEmail { get; set; }
		[Outlet]
		private NSButton lblPurchase { get; set; }
		[Outlet]
		private NSTextField txtLicensedTo { get; set; }
		[Outlet]
		private NSTextField txtSerial { get; set; }

        /// <summary>
        /// Neither constructor does any setup; it all waits for AwakeFromNib, when the outlets are
        /// connected.
        /// </summary>
        [Export("initWithCoder:")]
        public LicenseUI(NSCoder coder) : base(coder)
        {
        }

        public LicenseUI(IntPtr handle) : base(handle)
        {
        }

        void Initialize()
        {
        }

        // Shared initialization code
        public override void AwakeFromNib()
        {
            // Handlers are attached before the first load so the page works as soon as it is
            // filled.
            btnOk.Activated += BtnRefreshLicense_Activated;
            btnRegisterLicense.Activated += BtnRegisterLicense_Click;
            lblPurchase.Activated += lblPurchase_Click;
            LicenseUI_Load(this, EventArgs.Empty);
        }

        #region Custom Actions

        private void LicenseUI_Load(object sender, EventArgs e)
        {
            // The licence is checked again, so the page shows the trial as it stands now.
            Licensing.ValidateLicense();
            this.lic = Licensing.theLicense;
            this.txtLicensedTo.StringValue = Globals.LicensedTo;
            this.txtSerial.StringValue = this.lic.SerialNumber;
            // The days come from the app's licence options, with "0" as the default, so a missing
            // option shows "0 days".
            this.lblDaysRemaining.StringValue = AppDelegate.GetLicenseOption("DaysRemaining", "0") + " days";
            // SetUIforLicense hides the email, days and purchase controls when given true.
            this.SetUIforLicense(this.lic.IsCurrent);
        }

        private void BtnRefreshLicense_Activated(object sender, EventArgs e)
        {
            LicenseUI_Load(sender, e);
        }

        private void BtnRegisterLicense_Click(object sender, EventArgs e)
        {
            // A key is registered through the registration dialog, as from the main window.
            var mainUI = (MainUI)Globals.mainUI;
            mainUI.PresentViewControllerAsModalWindow((NSViewController)mainUI.Storyboard.InstantiateControllerWithIdentifier("RegisterView"));
        }

        private void SetUIforLicense(bool isLicensed)
        {
            lblEmail.Hidden = isLicensed;
            lblDaysRemaining.Hidden = isLicensed;
            lblPurchase.Hidden = isLicensed;
        }
        /// <summary>
        /// The hidden flags set from State are overwritten by SetUIforLicense on the last line, so
        /// IsCurrent decides what stays visible.
        /// </summary>
        private void btnRemoveLicense_Click(object sender, EventArgs e)
        {
            this.lic.DeactivateLicense();
            this.txtLicensedTo.StringValue = this.lic.LicensedTo;
            this.txtSerial.StringValue = this.lic.SerialNumber;
            this.lblDaysRemaining.StringValue = this.lic.DaysRemaining.ToString() + " days";
            this.lblDaysRemaining.Hidden = this.lic.State == LicenseState.Licensed;
            this.lblEmail.Hidden = this.lblDaysRemaining.Hidden;
            this.lblPurchase.Hidden = this.lblDaysRemaining.Hidden;
            this.SetUIforLicense(this.lic.IsCurrent);

        }
        private void frmRegister_Deactivate(object sender, EventArgs e)
        {
            // Closing the registration form deactivates the licence held in lic.
            this.lic.DeactivateLicense();
        }

        private void lblPurchase_Click(object sender, EventArgs e)
        {
            // Opens the store page in the user's browser.
            NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(LicenseConfig.WEBPAGE_PURCHASE));
        }

        #endregion

        private void ReleaseDesignerOutlets()
        {
            btnOk              = null;
            btnRegisterLicense = null;
            lblDaysRemaining   = null;
            lblEmail           = null;
            lblPurchase        = null;
            txtLicensedTo      = null;
            txtSerial          = null;
        }

    }
}
