/*
 * Two value types for colour: RGB holds three byte channels and HSL holds an integer hue with
 * float saturation and lightness. Each is set through its constructor or its write-only
 * properties, and neither type converts to the other.
 */
using AppKit;
using static LrSuperKeys.ActionClass; 
namespace LrSuperKeys
{
	public class HSLColor
	{
        public struct RGB
        {
            byte _r, _g, _b;
            public RGB(byte r, byte g, byte b)
            {
                _r = r;
                _g = g;
                _b = b;
            }

            public byte R { set { _r = value; } }
            public byte G { set { _g = value; } }
            public byte B { set { _b = value; } }
        }
        public struct HSL
        {
            int _h;
            float _s, _l;
            public HSL(int h, float s, float l)
            {
                _h = h;
                _s = s;
                _l = l;
            }
            public int H { set { _h = value; } }
            public float S { set { _s = value; } }
            public float L { set { _l = value; } }
        }
	}
}
