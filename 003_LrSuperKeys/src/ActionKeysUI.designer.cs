using Foundation;
using System.CodeDom.Compiler;

namespace LrSuperKeys
{
	[Register ("ActionKeysUI")]
	partial class ActionKeysUI
	{
		[Outlet]
		AppKit.NSStackView SK1Grp { get; set; }


		[Outlet]
		AppKit.NSStackView SK2Grp { get; set; }


		[Outlet]
		AppKit.NSStackView SK3Grp { get; set; }


		[Outlet]
		AppKit.NSStackView SK4Grp { get; set; }


		[Outlet]
		AppKit.NSStackView SKStackView { get; set; }


		[Outlet]
		AppKit.NSButton SpaceBarCheckBox { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (SK1Grp != null) {
				SK1Grp.Dispose ();
				SK1Grp = null;
			}

			if (SK2Grp != null) {
				SK2Grp.Dispose ();
				SK2Grp = null;
			}

			if (SK3Grp != null) {
				SK3Grp.Dispose ();
				SK3Grp = null;
			}

			if (SK4Grp != null) {
				SK4Grp.Dispose ();
				SK4Grp = null;
			}

			if (SKStackView != null) {
				SKStackView.Dispose ();
				SKStackView = null;
			}

			if (SpaceBarCheckBox != null) {
				SpaceBarCheckBox.Dispose ();
				SpaceBarCheckBox = null;
			}
		}
	}
}
