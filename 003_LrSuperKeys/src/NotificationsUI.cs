/*
 * Shows an HTML message in a panel. ShowHTMLMessage stores the message id, sets the title, enables
 * the do-not-display-again checkbox only when a yes/no prompt is asked for, and loads the HTML
 * into the web view. AwakeFromNib must run first, because it installs the MyWebViewRenderer
 * navigation delegate. That delegate brings the panel to the front on each navigation decision and
 * when loading finishes, and hands any address containing "http" to the system instead of loading
 * it in the panel. The close button only hides the panel.
 */
using System;
using Foundation;
using AppKit;
using WebKit;

namespace LrSuperKeys
{
    /// <summary>
    /// Panel that shows an HTML notification message
    /// </summary>
    [Register("NotificationsUI")]
    public partial class NotificationsUI : NSPanel
    {
        public int MsgID { get; set; }

        [Outlet]
        NSButtonCell chkDoNotDisplayAgain { get; set; }

        [Outlet]
        NSButton cmdClose { get; set; }

        [Outlet]
        NSTextField lblTitle { get; set; }

        [Outlet]
        WKWebView webView { get; set; }

        public void ShowHTMLMessage(int ID, string title, string msg, bool yesnoPrompt)
        {
            MsgID = ID;
            lblTitle.StringValue = title;
            chkDoNotDisplayAgain.Enabled = yesnoPrompt;

            //the panel is brought to the front once the page has loaded
            webView.LoadHtmlString(msg, null);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            webView.NavigationDelegate = new MyWebViewRenderer(this);
            cmdClose.Activated += CmdClose_Activated;
        }

        private void CmdClose_Activated(object sender, EventArgs e)
        {
            OrderOut(this);
        }

        /// <summary>
        /// Each outlet is disposed and then set to null, so a second call skips the outlets already
        /// released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (chkDoNotDisplayAgain != null)
            {
                chkDoNotDisplayAgain.Dispose();
                chkDoNotDisplayAgain = null;
            }

            if (cmdClose != null)
            {
                cmdClose.Dispose();
                cmdClose = null;
            }

            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }

            if (webView != null)
            {
                webView.Dispose();
                webView = null;
            }
        }
    }
}
