/*
 * Callback type that receives a key and its modifier kind, and returns nothing.
 */
using AppKit;
using CoreGraphics;

namespace LrSuperKeys
{
    public delegate void ActionActivatedHandler(NSKey Key, ModifierKeyTypes modifierKey);
}
