/*
 * A flipped view that draws nothing itself. Each DrawRect passes the current graphics context to
 * the handlers attached to DrawView.
 */
using AppKit;
using CoreGraphics;

namespace LrSuperKeys
{
	public class ViewArea : NSView
	{
		public delegate void DrawView_Handler (CGContext ctx);
		#region Locals
		DrawView_Handler bl;
		NSTrackingArea trackingArea;
		#endregion Locals
		#region Events
		public event DrawView_Handler DrawView;
		#endregion Events

		public override bool IsFlipped => true;

		#region Constructor
		public ViewArea (CGRect frame) : base (frame)
		{
		}

		void SetupTrackingArea ()
		{
		}

		/// <summary>
		/// With no handler attached, nothing is painted. The context is disposed once the handlers
		/// return, so they must not keep it.
		/// </summary>
		public override void DrawRect (CGRect dirtyRect)
		{
			// which graphics context are we working in
			using (CGContext g = NSGraphicsContext.CurrentContext.GraphicsPort) {
				// draw all
				if (null != DrawView)
					DrawView (g);
			}
		}
		#endregion Constructor
	}
}
