/*
 * Draws a HUD layout from a rectangle fixed at construction. Each Draw call stores the values,
 * then paints an info background, a bar background and the bar, in that order, so the bar ends up
 * on top.
 */
using AppKit;
using CoreGraphics;
using CoreText;

namespace LrSuperKeys
{
	public class HUDStyle3
	{
		private CGRect Frame;
		private HUDValues _hudValues;

		private int _valueRectHeight;

		public HUDStyle3(CGRect frame)
		{
			Frame = frame;
		}
		public void Draw(CGContext ctx, HUDValues hudValues)
		{
			_hudValues = hudValues;
			// The info panel's radius is two points larger than the bar layers', so a padding of 0
			// gives 4 against 2.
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

        private void DrawCenterMarker(CGContext ctx, NSColor color)
        {
        }

        private void DrawValueBarEndMarker(CGContext ctx, NSColor color)
        {
        }
	}
}
