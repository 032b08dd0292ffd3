using System;
using System.Runtime.InteropServices;
using CoreGraphics;

namespace LrSuperKeys
{
	public static class CursorPositionManager
	{
		/// <summary>
		/// Declared for P/Invoke into ApplicationServices; the shown save and restore methods do
		/// not call it.
		/// </summary>
		[DllImport("/System/Library/Frameworks/ApplicationServices.framework/ApplicationServices")]
		static extern IntPtr CGMainDisplayID();

		public static void SaveCursorPosition(CGPoint ptLocat)
        {
        }

        public static void RestoreCursorPosition()
        {
		}
	}
}
