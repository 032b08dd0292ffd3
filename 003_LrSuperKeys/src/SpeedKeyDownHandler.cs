using AppKit;
using CoreGraphics;

namespace LrSuperKeys
{
    /// <summary>
    /// Receives the key pressed and where the pointer was.
    /// </summary>
    public delegate void SpeedKeyDownHandler(NSKey Key, CGPoint location);
}
