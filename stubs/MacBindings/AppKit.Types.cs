// Stand-in for the macOS bindings (AppKit values: colours, fonts, images, events, enums): plain, no renderer.
using System;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public enum NSKey : ulong
	{
		A = 0, S = 1, D = 2, F = 3, H = 4, G = 5, Z = 6, X = 7, C = 8, V = 9, B = 11, Q = 12, W = 13, E = 14, R = 15,
		Y = 16, T = 17, D1 = 18, D2 = 19, D3 = 20, D4 = 21, D6 = 22, D5 = 23, Equal = 24, D9 = 25, D7 = 26, Minus = 27,
		D8 = 28, D0 = 29, RightBracket = 30, O = 31, U = 32, LeftBracket = 33, I = 34, P = 35, Return = 36, L = 37,
		J = 38, Quote = 39, K = 40, Semicolon = 41, Backslash = 42, Comma = 43, Slash = 44, N = 45, M = 46, Period = 47,
		Tab = 48, Space = 49, Grave = 50, Delete = 51, Escape = 53, Command = 55, Shift = 56, CapsLock = 57, Option = 58,
		Control = 59, RightShift = 60, RightOption = 61, RightControl = 62, Function = 63, F17 = 64, KeypadDecimal = 65,
		KeypadMultiply = 67, KeypadPlus = 69, KeypadClear = 71, VolumeUp = 72, VolumeDown = 73, Mute = 74,
		KeypadDivide = 75, KeypadEnter = 76, KeypadMinus = 78, F18 = 79, F19 = 80, KeypadEquals = 81, Keypad0 = 82,
		Keypad1 = 83, Keypad2 = 84, Keypad3 = 85, Keypad4 = 86, Keypad5 = 87, Keypad6 = 88, Keypad7 = 89, F20 = 90,
		Keypad8 = 91, Keypad9 = 92, F5 = 96, F6 = 97, F7 = 98, F3 = 99, F8 = 100, F9 = 101, F11 = 103, F13 = 105,
		F16 = 106, F14 = 107, F10 = 109, F12 = 111, F15 = 113, Help = 114, Home = 115, PageUp = 116, ForwardDelete = 117,
		F4 = 118, End = 119, F2 = 120, PageDown = 121, F1 = 122, LeftArrow = 123, RightArrow = 124, DownArrow = 125,
		UpArrow = 126,
	}

	[Flags]
	public enum NSEventModifierMask : ulong
	{
		AlphaShiftKeyMask = 0x10000, ShiftKeyMask = 0x20000, ControlKeyMask = 0x40000, AlternateKeyMask = 0x80000,
		CommandKeyMask = 0x100000, NumericPadKeyMask = 0x200000, HelpKeyMask = 0x400000, FunctionKeyMask = 0x800000,
		DeviceIndependentModifierFlagsMask = 0xffff0000,
	}

	public enum NSCellStateValue : long { Mixed = -1, Off = 0, On = 1 }
	public enum NSTextAlignment : ulong { Left = 0, Right = 2, Center = 1, Justified = 3, Natural = 4 }
	public enum NSStackViewGravity : long { Top = 1, Leading = 1, Center = 2, Bottom = 3, Trailing = 3 }
	public enum NSStackViewDistribution : long { GravityAreas = -1, Fill = 0, FillEqually, FillProportionally, EqualSpacing, EqualCentering }
	public enum NSUserInterfaceLayoutOrientation : long { Horizontal = 0, Vertical = 1 }
	public enum NSLayoutAttribute : long { NoAttribute = 0, Left = 1, Right, Top, Bottom, Leading, Trailing, Width, Height, CenterX, CenterY }
	public enum NSWindowOrderingMode : long { Below = -1, Out = 0, Above = 1 }
	public enum NSStatusItemLength { Variable = -1, Square = -2 }
	public enum NSBezelStyle : ulong { Rounded = 1, RegularSquare = 2, ShadowlessSquare = 6, SmallSquare = 10, Inline = 15, Recessed = 13 }
	public enum NSButtonType : ulong { MomentaryLightButton = 0, PushOnPushOff = 1, Toggle = 2, Switch = 3, Radio = 4, MomentaryChange = 5, OnOff = 6, MomentaryPushIn = 7 }
	public enum NSAlertStyle : ulong { Warning = 0, Informational = 1, Critical = 2 }

	[Flags]
	public enum NSViewResizingMask : ulong { NotSizable = 0, MinXMargin = 1, WidthSizable = 2, MaxXMargin = 4, MinYMargin = 8, HeightSizable = 16, MaxYMargin = 32 }

	[Flags]
	public enum NSWindowCollectionBehavior : ulong { Default = 0, CanJoinAllSpaces = 1, MoveToActiveSpace = 2, Managed = 4, Transient = 8, Stationary = 16 }

	[Flags]
	public enum NSTrackingAreaOptions : ulong
	{
		MouseEnteredAndExited = 0x01, MouseMoved = 0x02, CursorUpdate = 0x04, ActiveWhenFirstResponder = 0x10,
		ActiveInKeyWindow = 0x20, ActiveInActiveApp = 0x40, ActiveAlways = 0x80, AssumeInside = 0x100,
		InVisibleRect = 0x200, EnabledDuringMouseDrag = 0x400,
	}

	public class NSColor : NSObject
	{
		NSColor(nfloat r, nfloat g, nfloat b, nfloat a) { Red = r; Green = g; Blue = b; Alpha = a; }

		public nfloat Red { get; }
		public nfloat Green { get; }
		public nfloat Blue { get; }
		public nfloat Alpha { get; }
		public CGColor CGColor => new CGColor(Red, Green, Blue, Alpha);

		public static NSColor FromRgba(nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor(red, green, blue, alpha);
		public static NSColor FromRgba(int red, int green, int blue, int alpha) => new NSColor(red / 255f, green / 255f, blue / 255f, alpha / 255f);
		public static NSColor FromRgb(nfloat red, nfloat green, nfloat blue) => new NSColor(red, green, blue, 1);
		public static NSColor FromRgb(int red, int green, int blue) => FromRgba(red, green, blue, 255);
		public static NSColor FromCGColor(CGColor color) => new NSColor(color.Components[0], color.Components[1], color.Components[2], color.Components[3]);
		public NSColor ColorWithAlphaComponent(nfloat alpha) => new NSColor(Red, Green, Blue, alpha);

		public static NSColor Black => new NSColor(0, 0, 0, 1);
		public static NSColor White => new NSColor(1, 1, 1, 1);
		public static NSColor Clear => new NSColor(0, 0, 0, 0);
		public static NSColor DarkGray => new NSColor(1 / 3f, 1 / 3f, 1 / 3f, 1);
		public static NSColor LightGray => new NSColor(2 / 3f, 2 / 3f, 2 / 3f, 1);
		public static NSColor Highlight => new NSColor(1, 1, 1, 1);
		public static NSColor DisabledControlText => new NSColor(0, 0, 0, 0.25f);
		/// <summary>
		/// The components here are fixed. AppKit's system colours change with the appearance.
		/// </summary>
		public static NSColor SystemGreen => FromRgb(52, 199, 89);
		public static NSColor SystemTeal => FromRgb(89, 173, 196);
	}

	public class NSFont : NSObject
	{
		NSFont(string name, nfloat size) { FontName = name; PointSize = size; }
		public string FontName { get; }
		public nfloat PointSize { get; }
		public static NSFont SystemFontOfSize(nfloat fontSize) => new NSFont(".AppleSystemUIFont", fontSize);
		public static NSFont BoldSystemFontOfSize(nfloat fontSize) => new NSFont(".AppleSystemUIFontBold", fontSize);
		/// <summary>
		/// Any name gives a font in this stub. AppKit returns null for a font name it cannot find.
		/// </summary>
		public static NSFont FromFontName(string fontName, nfloat fontSize) => new NSFont(fontName, fontSize);
	}

	/// <summary>An image: its name, file and size; no pixels are decoded (no renderer).</summary>
	public class NSImage : NSObject
	{
		public NSImage() { }
		public NSImage(CGSize size) { Size = size; }
		/// <summary>
		/// Only a PNG header gives a size, and any other file gets an empty size. AppKit reads the
		/// size of each image format it supports.
		/// </summary>
		public NSImage(string fileName) { FileName = fileName; Size = PngSize(fileName); }

		public string Name { get; set; }
		public string FileName { get; }
		public CGSize Size { get; set; }
		public bool Template { get; set; }

		/// <summary>The image resource of this name beside the program (name.png etc. or Resources/name.*); null when there is none.</summary>
		public static NSImage ImageNamed(string name)
		{
			foreach (var dir in new[] { NSBundle.MainBundle.ResourcePath, Path.Combine(NSBundle.MainBundle.ResourcePath, "Resources") })
			{
				if (!Directory.Exists(dir))
					continue;
				var file = Directory.EnumerateFiles(dir).FirstOrDefault(f => Path.GetFileName(f) == name || Path.GetFileNameWithoutExtension(f) == name);
				if (file != null)
					return new NSImage(file) { Name = name };
			}
			return null;
		}

		static CGSize PngSize(string file)
		{
			var b = new byte[24];
			using (var s = File.OpenRead(file))
				if (s.Read(b, 0, 24) < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G')
					return CGSize.Empty;
			int be(int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
			return new CGSize(be(16), be(20));
		}
	}

	public class NSCursor : NSObject
	{
		NSCursor(string name) { Name = name; }
		internal string Name { get; }
		public static NSCursor CurrentCursor { get; private set; }
		public static NSCursor ArrowCursor { get; } = new NSCursor("arrow");
		public static NSCursor ClosedHandCursor { get; } = new NSCursor("closedHand");
		public static NSCursor OpenHandCursor { get; } = new NSCursor("openHand");
		public void Set() => CurrentCursor = this;
	}

	public enum NSEventType : ulong
	{
		LeftMouseDown = 1, LeftMouseUp = 2, RightMouseDown = 3, RightMouseUp = 4, MouseMoved = 5, LeftMouseDragged = 6,
		RightMouseDragged = 7, MouseEntered = 8, MouseExited = 9, KeyDown = 10, KeyUp = 11, FlagsChanged = 12,
		ScrollWheel = 22, OtherMouseDown = 25, OtherMouseUp = 26, OtherMouseDragged = 27,
	}

	/// <summary>An input event as a view receives it.</summary>
	public class NSEvent : NSObject
	{
		public NSEventType Type { get; private set; }
		public CGPoint LocationInWindow { get; private set; }
		public NSEventModifierMask ModifierFlags { get; private set; }
		public ushort KeyCode { get; private set; }
		public string Characters { get; private set; } = "";
		public string CharactersIgnoringModifiers { get; private set; } = "";
		public nint ClickCount { get; private set; }
		public nfloat DeltaX { get; private set; }
		public nfloat DeltaY { get; private set; }
		public NSWindow Window { get; private set; }
		public double Timestamp { get; private set; }

		/// <summary>Where the mouse is: the place of the last mouse event posted.</summary>
		public static CGPoint CurrentMouseLocation { get; internal set; }

		/// <summary>
		/// The window number, context and isARepeat arguments are ignored, so Window stays null.
		/// AppKit's event carries its window.
		/// </summary>
		public static NSEvent KeyEvent(NSEventType type, CGPoint location, NSEventModifierMask flags, double time, nint wNum, NSGraphicsContext context, string keys, string ukeys, bool isARepeat, ushort code)
			=> new NSEvent { Type = type, LocationInWindow = location, ModifierFlags = flags, Timestamp = time, Characters = keys, CharactersIgnoringModifiers = ukeys, KeyCode = code };

		/// <summary>
		/// The window number, event number, pressure and context are ignored, so Window stays null
		/// and DeltaX and DeltaY stay zero.
		/// </summary>
		public static NSEvent MouseEvent(NSEventType type, CGPoint location, NSEventModifierMask flags, double time, nint wNum, NSGraphicsContext context, nint eNum, nint cCount, float pressure)
			=> new NSEvent { Type = type, LocationInWindow = location, ModifierFlags = flags, Timestamp = time, ClickCount = cCount };

		/// <summary>The event a machine event is: type, place, modifiers, key code, click count and scroll deltas.</summary>
		public static NSEvent EventWithCGEvent(IntPtr cgEventPtr)
		{
			var e = new CGEvent(cgEventPtr);
			return new NSEvent { Type = (NSEventType)e.EventType, LocationInWindow = e.Location, ModifierFlags = (NSEventModifierMask)e.Flags,
				KeyCode = (ushort)e.GetLongValueField(CGEventField.KeyboardEventKeycode), ClickCount = (nint)e.GetLongValueField(CGEventField.MouseEventClickState),
				DeltaY = e.GetLongValueField(CGEventField.ScrollWheelEventDeltaAxis1), DeltaX = e.GetLongValueField(CGEventField.ScrollWheelEventDeltaAxis2) };
		}
	}

	/// <summary>No renderer: there is never a current drawing context.</summary>
	public class NSGraphicsContext : NSObject
	{
		public static NSGraphicsContext CurrentContext => null;
		public CGContext GraphicsPort => CGContext;
		public CGContext CGContext { get; } = new CGContext();
	}

	public class NSTrackingArea : NSObject
	{
		/// <summary>
		/// userInfo is dropped and cannot be read back, unlike in AppKit, where the tracking area
		/// keeps it.
		/// </summary>
		public NSTrackingArea(CGRect rect, NSTrackingAreaOptions options, NSObject owner, Foundation.NSDictionary userInfo)
		{
			Rect = rect; Options = options; Owner = owner;
		}
		public CGRect Rect { get; }
		public NSTrackingAreaOptions Options { get; }
		public NSObject Owner { get; }
	}
}
