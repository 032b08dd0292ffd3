/*
 * A scroll view subclass holding a stack view and a document view, with a nested clip view that
 * reports itself flipped so its content is laid out from the top down.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace LrSuperKeys
{
	public class FlippedScrollView : NSScrollView
	{
		public NSStackView stackView;
		public NSView documentView;

		public FlippedScrollView(CGPoint topLeftPosition, CGPoint positionFromBottomRight)
		{
		}

		public class FlippedClipView : NSClipView
		{
			public override bool IsFlipped => true;

			public FlippedClipView() { }
		}

		private void Initialize()
		{
		}

		public override void ViewDidMoveToSuperview()
		{
			base.ViewDidMoveToSuperview();
			// Base runs first, so the view already sits in its new superview when the content size
			// is updated.
			UpdateContentSize();
		}

		public void UpdateContentSize()
		{
		}

		public void AddItem(NSView item)
		{
		}
		public void ScrollToTop()
		{
		}
	}
}
