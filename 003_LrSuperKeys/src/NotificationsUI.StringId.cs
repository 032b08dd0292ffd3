using System;
using AppKit;
using CoreGraphics;
using Foundation;
using WebKit;

namespace LrSuperKeys
{
	public partial class NotificationsUI
    {
		/// <summary>
		/// A message whose ID is a string: the ID goes to the page's viewID.
		/// </summary>
		public void ShowHTMLMessage(string ID, string title, string msg, bool yesnoPrompt, bool canHide)
		{
			ShowHTMLMessage(0, title, msg, yesnoPrompt);
			// JsonConvert.ToString quotes and escapes the value, so it is assigned to viewID
			// as a JavaScript string literal.
			webView.EvaluateJavaScript("viewID=" + Newtonsoft.Json.JsonConvert.ToString(ID), null);
		}
	}
}
