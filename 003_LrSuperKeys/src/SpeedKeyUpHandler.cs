/*
 * Callback type that takes one NSKey argument and returns nothing.
 */
using AppKit;

namespace LrSuperKeys
{
    public delegate void SpeedKeyUpHandler(NSKey Key);
}
