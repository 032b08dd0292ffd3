/*
 * Describes a number's allowed range, whether it must be whole, and its decimal places.
 */
using Foundation;
using AppKit;
using CoreGraphics;


namespace LrSuperKeys
{
    public struct GetNumberInfoStruct
    {
        public decimal MinValue;
        public decimal MaxValue;
        public bool IsInteger;
        public int DecimalPlaces;
    }
}
