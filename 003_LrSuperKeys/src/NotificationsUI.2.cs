using System;
using AppKit;
using CoreGraphics;
using Foundation;
using WebKit;

namespace LrSuperKeys
{
	[Register("NotificationsUI")]
	public class NotificationsUI : NSPanel
    {
		public string MsgID
        {
            set
            {
				// JsonConvert.ToString quotes and escapes the value, so it is assigned to viewID
				// as a JavaScript string literal.
				webView.EvaluateJavaScript("viewID=" + Newtonsoft.Json.JsonConvert.ToString(value), null);
			}
        }

		public void ShowHTMLMessage(string ID, string title, string msg, bool yesnoPrompt, bool canHide)
		{
		}

		public override void AwakeFromNib()
		{
		}

		#region Custom Actions
		void CmdClose_Activated(object sender, EventArgs e)
		{
		}
		#endregion

		/// <summary>
		/// Each outlet is disposed and then set to null, so calling this again skips the ones
		/// already released.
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

		[Outlet]
		NSButton chkDoNotDisplayAgain { get; set; }

		[Outlet]
		NSButton cmdClose { get; set; }

		[Outlet]
		NSTextField lblTitle { get; set; }

		[Outlet]
		WKWebView webView { get; set; }
	}
}
