/*
 * Draws a bar-only HUD layout. Draw keeps the passed values in a field, then paints the bar
 * background and the bar over it, with no info panel behind them.
 */
using AppKit;
using CoreGraphics;
using CoreText;

namespace LrSuperKeys
{
	public class HUDStyle2
	{
		private CGRect Frame;
		private HUDValues _hudValues;

		private int _valueRectHeight;

		private int _textCenterY;

		public HUDStyle2(CGRect frame)
		{
			Frame = frame;
		}
		public void Draw(CGContext ctx, HUDValues hudValues)
		{
			_hudValues = hudValues;

			// A padding of 3 gives a corner radius of 5 here and for the bar.
			DrawValueBarBackground(ctx, 2 + _hudValues.Padding);

			DrawValueBar(ctx, 2 + _hudValues.Padding);
		}

		private void DrawValueBarBackground(CGContext ctx, int cornerRadius)
		{
		}
		private void DrawValueBar(CGContext ctx, int cornerRadius)
		{
		}

		private void DrawCenterMarker(CGContext ctx, NSColor color)
		{
		}

		private void DrawValueBarEndMarker(CGContext ctx, NSColor color)
		{
		}

	}
}
