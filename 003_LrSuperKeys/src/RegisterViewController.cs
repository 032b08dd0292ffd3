/*
 * Lets the user register a serial number. When the view appears, its fields are filled from stored
 * licence options. The register button rejects an empty serial, strips whitespace and verifies the
 * key through AppDelegate.VerifyKeyWithServer. Only when the reply says the name is locked does it
 * store the licence options, post the key, dismiss the view and thank the user. OK dismisses the
 * view and warns if the trial has expired.
 */
using System;
using System.Diagnostics;
using System.Net;
using AppKit;
using CoreGraphics;
using Foundation;

using LogicNP.CryptoLicensing;

namespace LrSuperKeys
{
    public partial class RegisterViewController : NSViewController
    {
        private CryptoLicense lic;

        #region Constructors
        // Called when created from unmanaged code
        public RegisterViewController(IntPtr handle) : base(handle)
        {
        }
        #endregion

        /// <summary>
        /// Runs when the XIB file is loaded.
        /// </summary>
        public override void ViewDidLoad()
        {
            //proper xamarin inits
            base.ViewDidLoad();

            lblPurchase.Activated += LblPurchase_Click;

            btnRegisterLicense.Activated += BtnRegisterLicense_Click;

            // setup the clickable labels
            btnOk.Activated += bntOk_Click;
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            var licensedEmail = AppDelegate.GetLicenseOption("LicensedEmail", "");
            // An empty stored email is shown as "Unregistered User", and the register button later
            // reads this label back as the email.
            this.lblEmail.StringValue = (licensedEmail == "" ? "Unregistered User": licensedEmail);

            var licensedName = AppDelegate.GetLicenseOption("LicensedName", "");
            this.txtLicensedTo.StringValue = (licensedName == "" ? "" : licensedName);

            // With no stored count the label reads "? day(s) remaining"; a stored "14" gives "14
            // day(s) remaining".
            this.lblDaysRemaining.StringValue = AppDelegate.GetLicenseOption("DaysRemaining", "?") + " day(s) remaining";

            //populate the field with serial number data
            var serialNumber = AppDelegate.GetLicenseOption("SerialNumber", "");
            this.txtSerial.StringValue = (serialNumber == "" ? "" : serialNumber);
        }


        /// <summary>
        ///  Show a license message to the user
        /// </summary>
        public void MessageBox(string message, string title)
        {
            // The message is shown under a fixed heading, whatever title is passed, and RunModal
            // blocks until the user closes the alert.
            var errorAlert = new NSAlert();
            errorAlert.AlertStyle = NSAlertStyle.Critical;
            errorAlert.MessageText = "LR SpeedKeys License";
            errorAlert.InformativeText = message;
            errorAlert.RunModal();
            return;

        }
        #region Event Handling

        #region Buttons
        /// <summary>
        /// Handle clicking the check license/update license button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRegisterLicense_Click(object sender, EventArgs e)
        {
            string serialNumber = this.txtSerial.StringValue;
            string email = this.lblEmail.StringValue;

            // empty fields check
            if (!(serialNumber.Length > 0))
            {
                this.MessageBox(LicenseConfig.SERIAL_ERR_MSG, LicenseConfig.SERIAL_ERR_TITLE);
                return;
            }

            // sanitize the data
            string serialNumberSanitized = serialNumber.Replace("\n", "");
            // Line breaks and spaces are removed anywhere in the serial, so " AB12 CD" followed by
            // a line break becomes "AB12CD". The email loses only its line breaks.
            serialNumberSanitized = serialNumberSanitized.Replace("\r", "");
            serialNumberSanitized = serialNumberSanitized.Replace(" ", "");
            string emailSanitized = email.Replace("\n", "");
            emailSanitized = emailSanitized.Replace("\r", "");

            var nsCompletes = "";
            var nsMessages = "";
            NSMutableArray arrMessages = null;

            //verify a serial number first
            try
            {
                // The reply must hold at least two items: item 0 is the status message checked
                // below, and item 1 is stored as the licensed name. A SocketException shows the
                // network error and stops before anything is stored.
                arrMessages = AppDelegate.VerifyKeyWithServer(serialNumberSanitized, email);
                nsCompletes = arrMessages.GetItem<NSString>(1);
                nsMessages = arrMessages.GetItem<NSString>(0);
            }
            catch (System.Net.Sockets.SocketException socketException)
            {
                this.MessageBox(LicenseConfig.NETWORK_ERR_MSG, LicenseConfig.NETWORK_ERR_TITLE);
                return;
            }

            // Only a reply that contains "Name locked" goes on. A reply with "Invalid key" gets
            // the fixed invalid-key message, and any other reply is shown to the user as it is.
            if (nsMessages.Contains("Invalid key"))
            {
                this.MessageBox(LicenseConfig.INVALID_ERR_MSG, LicenseConfig.INVALID_ERR_TITLE);
                return;
            } 
            else if (!nsMessages.Contains("Name locked"))
            {
                this.MessageBox(nsMessages, nsMessages);
                return;
            }

            // From here the key counts as accepted: the remaining days are set to 0 and
            // AppDelegate.CloseTrialExtensions runs before the key is posted.
            AppDelegate.SetLicenseOption("DaysRemaining", "0");
            AppDelegate.CloseTrialExtensions();

            var setKeyURL = "https://license.example/register/setKey.php";
            var keyValue = serialNumberSanitized;

            WebClient webClient = new WebClient();
            var reqparm = new System.Collections.Specialized.NameValueCollection();
            reqparm.Add("key", keyValue);
            // UploadValues sends the key as a form-encoded POST and blocks until the reply
            // arrives. If it throws, the options set above stay in place.
            var responsebytes = webClient.UploadValues(setKeyURL, "POST", reqparm);


            //initialize the activation attempts to 0.
            AppDelegate.SetLicenseOption("ActivationAttempts", "0");

            //set the data
            AppDelegate.SetLicenseOption("LicensedName", nsCompletes);
            AppDelegate.SetLicenseOption("LicensedEmail", emailSanitized);

            //dismiss the window as we're clearly done
            this.DismissViewController(this);

            this.MessageBox(LicenseConfig.THANKS_MSG_SERIAL, LicenseConfig.THANKS_MSG_TITLE);
        }

        /// <summary>
        /// Take the user to the purchase web page in a new window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LblPurchase_Click(object sender, EventArgs e)
        {
            NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(LicenseConfig.WEBPAGE_PURCHASE));
        }

        void bntOk_Click(object sender, EventArgs e)
        {
            this.DismissViewController(this);

            // The expired-key alert shows only when AppDelegate.CheckTrialHasExpired returns true;
            // otherwise OK just closes the view.
            if (AppDelegate.CheckTrialHasExpired())
            {
                this.MessageBox(LicenseConfig.KEY_EXPIRED_MSG, LicenseConfig.KEY_EXPIRED_TITLE);
            }
        }
        #endregion
        #endregion
    }
}
