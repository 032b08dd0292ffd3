/*
 * Gives display names to eight special keys by their macOS virtual key code, for example 123 is
 * Left; the static constructor fills the table before its first use.
 */
using Foundation;
using AppKit;
using CoreGraphics;
using System.Collections.Generic;

namespace LrSuperKeys
{
    public static class SpecialCharacters
    {
        /// <summary>
        /// Adding a code that is already present throws.
        /// </summary>
        public static Dictionary<int, string> _specialKeys = new Dictionary<int, string>();
        static SpecialCharacters ()
		{
            _specialKeys.Add(49, "Space");
            _specialKeys.Add(123, "Left");
            _specialKeys.Add(124, "Right");
            _specialKeys.Add(125, "Down");
            _specialKeys.Add(126, "Up");
            _specialKeys.Add(36, "Enter");
            _specialKeys.Add(53, "ESC");
            _specialKeys.Add(51, "Delete");
        }
    }
}
