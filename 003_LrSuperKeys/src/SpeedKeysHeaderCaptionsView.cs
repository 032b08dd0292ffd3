/*
 * Paints the column captions for the speed key rows, plus two separator lines along the bottom
 * edge. The view is flipped, so y counts down from the top.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;


namespace LrSuperKeys
{
	public partial class SpeedKeysHeaderCaptionsView : NSView
	{
		/// <summary>
		/// Defaults to false; only when it is true is the right-aligned Keys caption drawn.
		/// </summary>
		bool _showHotKeyCaptions;

		public override bool IsFlipped => true;

		public SpeedKeysHeaderCaptionsView(LrCommands.SuperKey sKey)
		{
		}

		public override void ViewDidMoveToSuperview()
		{
			base.ViewDidMoveToSuperview();
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			// Captions sit at x 40, 180 and 320, and Keys is right-aligned 8 points in from the
			// right edge. The font is one point under LabelFontPointSize but never below 9, so 12
			// gives 11 and 8 gives 9.
			using (CGContext ctx = NSGraphicsContext.CurrentContext.GraphicsPort)
			{
				// draw caption header
				// LR commands
				DrawText.LeftCenterText(ctx, "LR commands", new CGPoint(40, (SingleRowHeight / 2)), Math.Max(LabelFontPointSize - 1, 9), localTextColor);
				// key values
				DrawText.LeftCenterText(ctx, "Key Values", new CGPoint(180, (SingleRowHeight / 2)), Math.Max(LabelFontPointSize - 1, 9), localTextColor);
				// description
				DrawText.LeftCenterText(ctx, "Comments", new CGPoint(320, (SingleRowHeight / 2)), Math.Max(LabelFontPointSize - 1, 9), localTextColor);
				// hot keys
				if (_showHotKeyCaptions)
					DrawText.RightCenterText(ctx, "Keys", new CGPoint(Bounds.Right - 8, (SingleRowHeight / 2)), Math.Max(LabelFontPointSize - 1, 9), localTextColor);
				// draw line under header
				ctx.SetFillColor(NSColor.LightGray.CGColor);
				// Because the view is flipped, GetMaxY is the bottom edge: in a 24-high view this
				// light line fills y 23 and the dark one starts at y 24.
				ctx.FillRect(new CGRect(0, Bounds.GetMaxY() - 1, Bounds.Right, 1));
				// draw line at bottom of header
				ctx.SetFillColor(NSColor.DarkGray.CGColor);
				ctx.FillRect(new CGRect(0, Bounds.GetMaxY() - 0, Bounds.Right, 1));
			}
		}
	}
}
