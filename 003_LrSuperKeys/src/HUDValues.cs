/*
 * Plain data carrier for one HUD update: parameter, description, value text, colour, range and
 * layout sizes.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace LrSuperKeys
{
	public class HUDValues
	{
		public string LrParam;
		public string LrParamDescription;
		public string LrValue;
		public NSColor HUDcolor;
		public double minValue;
		public int maxValue;
		public int Padding;
		public int ValueRectWidth;
    }
}
