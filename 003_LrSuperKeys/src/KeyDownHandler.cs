/*
 * Callback type that receives the sender, a key and that key's modifier kind.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace LrSuperKeys
{
    public delegate void KeyDownHandler(object sender, NSKey Key, ModifierKeyTypes modifierKey);
}
