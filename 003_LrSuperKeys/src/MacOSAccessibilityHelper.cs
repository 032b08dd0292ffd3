/*
 * Works with another application's interface through the macOS Accessibility API. An application
 * element is made from a process id, attributes such as role, title, identifier, children and main
 * window are read by name, and elements can be sent a press action. Core Foundation array and
 * string calls turn the returned child lists and text values into usable .NET data. The element
 * handle and the name set are static, so every instance shares them.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using CoreText;
using Foundation;

namespace LrSuperKeys
{
	public class MacOSAccessibilityHelper
	{
		/// <summary>
		/// Attribute and action names as the Accessibility API expects them. They must become
		/// CFString handles before they can be passed as the IntPtr arguments below.
		/// </summary>
		const string kAXTitleAttribute = "AXTitle";
		const string kAXRoleAttribute = "AXRole";
		const string kAXChildrenAttribute = "AXChildren";
		const string kAXIdentifierAttribute = "AXIdentifier";

		const string kAXMainWindowAttribute = "AXMainWindow";

		const string kAXPressAction = "AXPress";

		/// <summary>
		/// Zero until an element is stored. Because it is static, all helper instances see the same
		/// handle.
		/// </summary>
		static IntPtr _autoButtonElement = IntPtr.Zero;
		/// <summary>
		/// A set, so adding the same name twice keeps a single entry.
		/// </summary>
		static readonly HashSet<string> AutoButtonNames = new HashSet<string>();

		/// <summary>
		/// Gives the top-level accessibility element of the application with the given process id;
		/// windows and children are read from this root.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("/System/Library/Frameworks/ApplicationServices.framework/Versions/A/Frameworks/HIServices.framework/Versions/A/HIServices")]
		static extern System.IntPtr AXUIElementCreateApplication(int pid);

		/// <summary>
		/// Returns an AXError code, where zero means success. The value comes back through the out
		/// parameter under Core Foundation's copy rule, so the caller owns it and must release it.
		/// </summary>
		[DllImport("/System/Library/Frameworks/ApplicationServices.framework/Versions/A/Frameworks/HIServices.framework/Versions/A/HIServices")]
		static extern int AXUIElementCopyAttributeValue(IntPtr element, IntPtr attribute, out IntPtr value);

		[DllImport("/System/Library/Frameworks/ApplicationServices.framework/Versions/A/Frameworks/HIServices.framework/Versions/A/HIServices")]
		static extern int AXUIElementPerformAction(IntPtr element, IntPtr action);

		/// <summary>
		/// Count and index access walk a children list. Items fetched this way are not owned by the
		/// caller and must not be released separately.
		/// </summary>
		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation")]
		static extern int CFArrayGetCount(IntPtr array);

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation")]
		static extern IntPtr CFArrayGetValueAtIndex(IntPtr array, int index);

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation")]
		static extern int CFStringGetLength(IntPtr cfString);

		/// <summary>
		/// Gives the worst-case byte count for that many characters in the encoding. A buffer for
		/// CFStringGetCString needs one more byte for the terminating zero.
		/// </summary>
		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation")]
		static extern int CFStringGetMaximumSizeForEncoding(int length, CFStringBuiltInEncodings encoding);

		/// <summary>
		/// Can return null when the string has no direct buffer in that encoding.
		/// CFStringGetCString copies into a caller buffer instead, and returns false if the buffer
		/// is too small.
		/// </summary>
		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation")]
		static extern IntPtr CFStringGetCStringPtr(IntPtr theString, CFStringBuiltInEncodings encoding);

        [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation")]
        static extern bool CFStringGetCString(IntPtr theString, byte[] buffer, int bufferSize, CFStringBuiltInEncodings encoding);

        private async void SearchStoreAndClickAutoButton(string appName)
		{
			
		}

		private void ExpandDisclosureElements(IntPtr parentElement)
		{
			
		}

		public void ListAllElements(IntPtr parentElement)
		{
			
		}

		private void ListElementsRecursive(IntPtr parentElement, int depth = 0)
		{
		}
	}
}
