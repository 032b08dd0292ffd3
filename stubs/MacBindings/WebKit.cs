// Stand-in for the macOS bindings (WebKit): plain, no renderer and no script engine; loading asks the navigation delegate and reports the load finished.
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace WebKit
{
	public enum WKNavigationActionPolicy : long { Cancel = 0, Allow = 1 }

	public class WKNavigation : NSObject { }

	public class WKNavigationAction : NSObject
	{
		internal WKNavigationAction(NSUrlRequest request) { Request = request; }
		public NSUrlRequest Request { get; }
	}

	public class WKNavigationDelegate : NSObject
	{
		public virtual void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler) => decisionHandler(WKNavigationActionPolicy.Allow);
		public virtual void DidFinishNavigation(WKWebView webView, WKNavigation navigation) { }
	}

	public delegate void WKJavascriptEvaluationResult(NSObject result, NSError error);

	public class WKWebView : NSView
	{
		public WKWebView() { }
		public WKWebView(CGRect frame, WKWebViewConfiguration configuration) : base(frame) { }
		protected internal WKWebView(IntPtr handle) : base(handle) { }

		public virtual WKNavigationDelegate NavigationDelegate { get; set; }

		/// <summary>The HTML last loaded.</summary>
		public string Html { get; private set; }

		/// <summary>Loads the HTML: on the main loop the delegate decides on the navigation (to the base address, or about:blank), and an allowed load finishes.</summary>
		public virtual WKNavigation LoadHtmlString(string htmlString, NSUrl baseUrl)
		{
			var navigation = new WKNavigation();
			var request = new NSUrlRequest(baseUrl ?? new NSUrl("about:blank"));
			BeginInvokeOnMainThread(() =>
			{
				var d = NavigationDelegate;
				if (d == null) { Html = htmlString; return; }
				d.DecidePolicy(this, new WKNavigationAction(request), policy =>
				{
					if (policy != WKNavigationActionPolicy.Allow) return;
					Html = htmlString;
					d.DidFinishNavigation(this, navigation);
				});
			});
			return navigation;
		}

		/// <summary>There is no script engine: the completion handler gets an error.</summary>
		public virtual void EvaluateJavaScript(string javascript, WKJavascriptEvaluationResult completionHandler)
			=> completionHandler?.Invoke(null, new NSError("WKErrorDomain", 4));
	}

	public class WKWebViewConfiguration : NSObject { }
}

namespace Foundation
{
	public class NSData : NSObject { }

	public class NSUrlRequest : NSObject
	{
		public NSUrlRequest(NSUrl url) { Url = url; }
		public NSUrl Url { get; }
		public NSDictionary Headers { get; } = new NSDictionary();
		public NSData Body { get; }
	}

	public class NSError : NSObject
	{
		public NSError(string domain, nint code) { Domain = domain; Code = code; }
		public string Domain { get; }
		public nint Code { get; }
		public override string Description => $"Error Domain={Domain} Code={Code}";
	}
}
