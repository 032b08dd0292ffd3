/*
 * Four zones, numbered Top 0, Left 1, Center 2, Right 3.
 */
using Foundation;
using AppKit;
using CoreGraphics;

namespace LrSuperKeys
{
    public enum Zone
    {
        Top = 0,
        Left = 1,
        Center = 2,
        Right = 3
    }
}
