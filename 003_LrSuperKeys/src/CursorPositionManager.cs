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

		static CGPoint savedPosition;

		public static void SaveCursorPosition(CGPoint ptLocat)
        {
			savedPosition = ptLocat;
        }

		/// <summary>
		/// A mouse move to the saved place puts the cursor back.
		/// </summary>
        public static void RestoreCursorPosition()
        {
			CGEvent.Post(new CGEvent(null, CGEventType.MouseMoved, savedPosition, CGMouseButton.Left), CGEventTapLocation.HID);
		}
	}
}
