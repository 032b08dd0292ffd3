using Foundation;
using System.CodeDom.Compiler;

namespace LrSuperKeys
{
	[Register ("ViewController")]
	partial class MainUI
	{
		[Outlet]
		AppKit.NSButton btnConnectLR { get; set; }

		[Outlet]
		AppKit.NSButton btnRegistration { get; set; }

		[Outlet]
		AppKit.NSTextField lblLRConnectionStatus { get; set; }

		[Outlet]
		AppKit.NSTextField lblPage { get; set; }

		[Outlet]
		AppKit.NSTextField lblVersion { get; set; }

		[Outlet]
		AppKit.NSStackView MenuStackView { get; set; }

		[Outlet]
		AppKit.NSView PageView { get; set; }

		[Outlet]
		AppKit.NSTextField RegisterdLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnConnectLR != null) {
				btnConnectLR.Dispose ();
				btnConnectLR = null;
			}

			if (btnRegistration != null) {
				btnRegistration.Dispose ();
				btnRegistration = null;
			}

			if (lblLRConnectionStatus != null) {
				lblLRConnectionStatus.Dispose ();
				lblLRConnectionStatus = null;
			}

			if (lblPage != null) {
				lblPage.Dispose ();
				lblPage = null;
			}

			if (lblVersion != null) {
				lblVersion.Dispose ();
				lblVersion = null;
			}

			if (MenuStackView != null) {
				MenuStackView.Dispose ();
				MenuStackView = null;
			}

			if (PageView != null) {
				PageView.Dispose ();
				PageView = null;
			}

			if (RegisterdLabel != null) {
				RegisterdLabel.Dispose ();
				RegisterdLabel = null;
			}
		}
	}
}
