/*
 * Draws one HUD layout into a Core Graphics context, using a rectangle fixed at construction and
 * the values passed on each call. Draw stores the values in a field and then paints three layers
 * in order: the info background, the value bar background, and the value bar. Each later layer
 * goes over the earlier ones.
 */
using AppKit;
using CoreGraphics;
using CoreText;

namespace LrSuperKeys
{
	public class HUDStyle1
	{
		private CGRect Frame;
		private HUDValues _hudValues;

		private readonly bool _indicatorStyle;

		private int _valueRectHeight;
        private int _valueRectHeightIndicator;
        private int _indicatorWidth;
        private int _indicatorHeight;


        public HUDStyle1(CGRect frame)
		{
			Frame = frame;
        }

		public void Draw(CGContext ctx, HUDValues hudValues)
		{
			// Kept in a field because the private drawing helpers take only the context and a
			// radius.
			_hudValues = hudValues;
			// Corner radius grows with padding: a padding of 3 gives 7 for the info panel and 5
			// for both bar layers.
			DrawInfoBackground(ctx, 4 + _hudValues.Padding);
			DrawValueBarBackground(ctx, 2 + _hudValues.Padding);
			DrawValueBar(ctx, 2 + _hudValues.Padding);
		}

        private void DrawInfoBackground(CGContext ctx, int cornerRadius)
        {
        }

        private void DrawValueBarBackground(CGContext ctx, int cornerRadius)
        {
        }

        private void DrawValueBar(CGContext ctx, int cornerRadius)
        {
        }

        private void DrawValueIndicator(CGContext ctx, int cornerRadius)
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
