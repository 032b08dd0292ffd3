/*
 * Four scroll-wheel directions, numbered 0 to 3 in the order declared.
 */
using Foundation;
using AppKit;
using CoreGraphics;

namespace LrSuperKeys
{
    public enum Wheel_Direction
    {
        WheelUp,
        WheelDown,
        WheelLeft,
        WheelRight
    }
}
