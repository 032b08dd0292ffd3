// Stand-in for the macOS bindings (CoreGraphics): plain, no renderer; drawing calls do nothing, events go to the taps the program created.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreFoundation;
using Foundation;
using ObjCRuntime;

namespace CoreGraphics
{
	public struct CGPoint
	{
		public nfloat X;
		public nfloat Y;
		public CGPoint(nfloat x, nfloat y) { X = x; Y = y; }
		public CGPoint(double x, double y) { X = (nfloat)x; Y = (nfloat)y; }
		public CGPoint(float x, float y) { X = x; Y = y; }
		public static readonly CGPoint Empty;
		public static bool operator ==(CGPoint a, CGPoint b) => a.X == b.X && a.Y == b.Y;
		public static bool operator !=(CGPoint a, CGPoint b) => !(a == b);
		public override bool Equals(object obj) => obj is CGPoint p && p == this;
		public override int GetHashCode() => HashCode.Combine(X, Y);
		public override string ToString() => $"{{X={X}, Y={Y}}}";
	}

	public struct CGSize
	{
		public nfloat Width;
		public nfloat Height;
		public CGSize(nfloat width, nfloat height) { Width = width; Height = height; }
		public CGSize(double width, double height) { Width = (nfloat)width; Height = (nfloat)height; }
		public CGSize(float width, float height) { Width = width; Height = height; }
		public static readonly CGSize Empty;
		public static bool operator ==(CGSize a, CGSize b) => a.Width == b.Width && a.Height == b.Height;
		public static bool operator !=(CGSize a, CGSize b) => !(a == b);
		public override bool Equals(object obj) => obj is CGSize s && s == this;
		public override int GetHashCode() => HashCode.Combine(Width, Height);
		public override string ToString() => $"{{Width={Width}, Height={Height}}}";
	}

	public struct CGRect
	{
		public CGPoint Location;
		public CGSize Size;
		public CGRect(nfloat x, nfloat y, nfloat width, nfloat height) { Location = new CGPoint(x, y); Size = new CGSize(width, height); }
		public CGRect(double x, double y, double width, double height) { Location = new CGPoint(x, y); Size = new CGSize(width, height); }
		public CGRect(float x, float y, float width, float height) { Location = new CGPoint(x, y); Size = new CGSize(width, height); }
		public CGRect(CGPoint location, CGSize size) { Location = location; Size = size; }
		public static readonly CGRect Empty;
		public nfloat X { get => Location.X; set => Location.X = value; }
		public nfloat Y { get => Location.Y; set => Location.Y = value; }
		public nfloat Width { get => Size.Width; set => Size.Width = value; }
		public nfloat Height { get => Size.Height; set => Size.Height = value; }
		public nfloat Left => X;
		public nfloat Top => Y;
		public nfloat Right => X + Width;
		public nfloat Bottom => Y + Height;
		public nfloat GetMinX() => X;
		public nfloat GetMinY() => Y;
		public nfloat GetMidX() => X + Width / 2;
		public nfloat GetMidY() => Y + Height / 2;
		public nfloat GetMaxX() => X + Width;
		public nfloat GetMaxY() => Y + Height;
		public bool Contains(CGPoint p) => p.X >= X && p.X < X + Width && p.Y >= Y && p.Y < Y + Height;
		public static bool operator ==(CGRect a, CGRect b) => a.Location == b.Location && a.Size == b.Size;
		public static bool operator !=(CGRect a, CGRect b) => !(a == b);
		public override bool Equals(object obj) => obj is CGRect r && r == this;
		public override int GetHashCode() => HashCode.Combine(Location, Size);
		public override string ToString() => $"{{X={X},Y={Y},Width={Width},Height={Height}}}";
	}

	public class CGColor : INativeObject
	{
		public CGColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) { Components = new[] { red, green, blue, alpha }; Handle = Runtime.Register(this, IntPtr.Zero); }
		public CGColor(nfloat red, nfloat green, nfloat blue) : this(red, green, blue, 1) { }
		public IntPtr Handle { get; }
		public nfloat[] Components { get; }
		public nfloat Alpha => Components[3];
	}

	public enum CGTextEncoding { FontSpecific = 0, MacRoman = 1 }

	public enum CGTextDrawingMode { Fill, Stroke, FillStroke, Invisible, FillClip, StrokeClip, FillStrokeClip, Clip }

	/// <summary>A drawing context: no renderer, so drawing calls do nothing; the text position is kept.</summary>
	public class CGContext : INativeObject, IDisposable
	{
		public CGContext() { Handle = Runtime.Register(this, IntPtr.Zero); }
		public IntPtr Handle { get; }
		public CGPoint TextPosition { get; set; }

		/// <summary>
		/// Every drawing call in this stub has an empty body, so nothing is painted and no color,
		/// font, line or path state is kept. In CoreGraphics these calls change the context's state
		/// or draw into it.
		/// </summary>
		public void SetFillColor(CGColor color) { }
		public void SetFillColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) { }
		public void SetStrokeColor(CGColor color) { }
		public void SetRGBFillColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) { }
		public void SetRGBStrokeColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) { }
		public void SetLineWidth(nfloat w) { }
		public void SetTextDrawingMode(CGTextDrawingMode mode) { }
		public void SelectFont(string name, nfloat size, CGTextEncoding textEncoding) { }
		public void MoveTo(nfloat x, nfloat y) { }
		public void AddLineToPoint(nfloat x, nfloat y) { }
		public void StrokePath() { }
		public void FillRect(CGRect rect) { }
		public void ShowTextAtPoint(nfloat x, nfloat y, string str) { }
		public void Dispose() { }
	}

	public enum CGEventTapLocation : uint { HID = 0, Session = 1, AnnotatedSession = 2 }
	public enum CGEventTapPlacement : uint { HeadInsert = 0, TailAppend = 1 }
	public enum CGEventTapOptions : uint { Default = 0, ListenOnly = 1 }

	public enum CGEventType : uint
	{
		Null = 0, LeftMouseDown = 1, LeftMouseUp = 2, RightMouseDown = 3, RightMouseUp = 4, MouseMoved = 5,
		LeftMouseDragged = 6, RightMouseDragged = 7, KeyDown = 10, KeyUp = 11, FlagsChanged = 12,
		ScrollWheel = 22, TabletPointer = 23, TabletProximity = 24, OtherMouseDown = 25, OtherMouseUp = 26,
		OtherMouseDragged = 27, TapDisabledByTimeout = 0xFFFFFFFE, TapDisabledByUserInput = 0xFFFFFFFF,
	}

	[Flags]
	public enum CGEventMask : ulong
	{
		Null = 0, LeftMouseDown = 1 << 1, LeftMouseUp = 1 << 2, RightMouseDown = 1 << 3, RightMouseUp = 1 << 4,
		MouseMoved = 1 << 5, LeftMouseDragged = 1 << 6, RightMouseDragged = 1 << 7, KeyDown = 1 << 10, KeyUp = 1 << 11,
		FlagsChanged = 1 << 12, ScrollWheel = 1 << 22, TabletPointer = 1 << 23, TabletProximity = 1 << 24,
		OtherMouseDown = 1 << 25, OtherMouseUp = 1 << 26, OtherMouseDragged = 1 << 27,
	}

	[Flags]
	public enum CGEventFlags : ulong
	{
		NonCoalesced = 0x100, AlphaShift = 0x10000, Shift = 0x20000, Control = 0x40000, Alternate = 0x80000,
		Command = 0x100000, NumericPad = 0x200000, Help = 0x400000, SecondaryFn = 0x800000,
	}

	public enum CGEventField
	{
		MouseEventNumber = 0, MouseEventClickState = 1, MouseEventPressure = 2, MouseEventButtonNumber = 3,
		MouseEventDeltaX = 4, MouseEventDeltaY = 5, MouseEventInstantMouser = 6, MouseEventSubtype = 7,
		KeyboardEventAutorepeat = 8, KeyboardEventKeycode = 9, KeyboardEventKeyboardType = 10,
		ScrollWheelEventDeltaAxis1 = 11, ScrollWheelEventDeltaAxis2 = 12, ScrollWheelEventDeltaAxis3 = 13,
		ScrollWheelEventFixedPtDeltaAxis1 = 93, ScrollWheelEventFixedPtDeltaAxis2 = 94,
		ScrollWheelEventPointDeltaAxis1 = 96, ScrollWheelEventPointDeltaAxis2 = 97,
		ScrollWheelEventIsContinuous = 88, EventSourceUserData = 42,
	}

	public enum CGMouseButton : uint { Left = 0, Right = 1, Center = 2 }

	/// <summary>
	/// A machine event. Handles map back to the same event, so a tap callback's event reference
	/// reads the fields of the event that was posted.
	/// </summary>
	public class CGEvent : INativeObject, IDisposable
	{
		public delegate IntPtr CGEventTapCallback(IntPtr tapProxyEvent, CGEventType eventType, IntPtr eventRef, IntPtr userInfo);

		sealed class Data
		{
			public CGEventType Type;
			public CGEventFlags Flags;
			public CGPoint Location;
			public readonly Dictionary<CGEventField, long> Fields = new Dictionary<CGEventField, long>();
			public IntPtr Handle;
		}

		sealed class Tap
		{
			public CGEventTapLocation Location;
			public CGEventTapOptions Options;
			public CGEventMask Mask;
			public CGEventTapCallback Callback;
			public IntPtr UserInfo;
			public CFMachPort Port;
		}

		static readonly List<Tap> taps = new List<Tap>();

		readonly Data data;

		CGEvent(Data d) { data = d; }

		/// <summary>The event behind a handle, e.g. the event reference a tap callback receives.</summary>
		public CGEvent(IntPtr handle)
		{
			data = Runtime.Lookup(handle) as Data ?? throw new ArgumentException("No event has this handle.", nameof(handle));
		}

		/// <summary>A key event for a virtual key code.</summary>
		public CGEvent(CGEventSource source, ushort virtualKey, bool keyDown)
		{
			// The source argument is never read here, so the event starts with no flags and with
			// no fields beyond its key code. In CoreGraphics the new event takes its state from
			// the source.
			data = New(keyDown ? CGEventType.KeyDown : CGEventType.KeyUp);
			data.Fields[CGEventField.KeyboardEventKeycode] = virtualKey;
			// As on the Mac, a key event carries where the mouse is.
			data.Location = AppKit.NSEvent.CurrentMouseLocation;
		}

		/// <summary>A mouse event at a location.</summary>
		public CGEvent(CGEventSource source, CGEventType mouseType, CGPoint mouseCursorPosition, CGMouseButton mouseButton)
		{
			data = New(mouseType);
			data.Location = mouseCursorPosition;
			data.Fields[CGEventField.MouseEventButtonNumber] = (long)mouseButton;
		}

		static Data New(CGEventType type)
		{
			var d = new Data { Type = type };
			d.Handle = Runtime.Register(d, IntPtr.Zero);
			return d;
		}

		public IntPtr Handle => data.Handle;
		public CGEventType EventType => data.Type;
		public CGEventFlags Flags { get => data.Flags; set => data.Flags = value; }
		public CGPoint Location { get => data.Location; set => data.Location = value; }

		public long GetLongValueField(CGEventField field) => data.Fields.TryGetValue(field, out var v) ? v : 0;
		public void SetLongValueField(CGEventField field, long value) => data.Fields[field] = value;

		/// <summary>
		/// Dispose does nothing in this stub, so the event's handle stays registered. In the
		/// bindings, disposing releases the native event.
		/// </summary>
		public void Dispose() { }

		/// <summary>
		/// Makes an event tap. It is enabled, and it sees events once its run-loop source is added
		/// to the main run loop.
		/// </summary>
		public static CFMachPort CreateTap(CGEventTapLocation location, CGEventTapPlacement place, CGEventTapOptions options, CGEventMask mask, CGEventTapCallback cback, IntPtr data)
		{
			// Taps here only see events that this program posts through Post, filtered and ordered
			// by location and placement. On macOS a tap sees the session's or the system's events
			// from any source.
			var tap = new Tap { Location = location, Options = options, Mask = mask, Callback = cback, UserInfo = data, Port = new CFMachPort() };
			lock (taps)
			{
				if (place == CGEventTapPlacement.HeadInsert)
					taps.Insert(0, tap);
				else
					taps.Add(tap);
			}
			return tap.Port;
		}

		internal static void RemoveAllTaps()
		{
			lock (taps)
			{
				foreach (var t in taps) t.Port.Invalidate();
				taps.Clear();
			}
		}

		public static void TapEnable(CFMachPort machPort) => machPort.TapEnabled = true;
		public static void TapDisable(CFMachPort machPort) => machPort.TapEnabled = false;
		public static bool IsTapEnabled(CFMachPort machPort) => machPort.TapEnabled;

		/// <summary>
		/// Posts the event: it goes, on the main run loop, through each enabled tap at or after the
		/// posting location whose mask has its type; a tap that is not listen-only passes on what
		/// its callback returns, and a zero return swallows the event.
		/// </summary>
		public static void Post(CGEvent evt, CGEventTapLocation location)
		{
			// A posted mouse event moves the mouse there.
			if (evt.data.Type is >= CGEventType.LeftMouseDown and <= CGEventType.RightMouseDragged or >= CGEventType.OtherMouseDown and <= CGEventType.OtherMouseDragged)
				AppKit.NSEvent.CurrentMouseLocation = evt.data.Location;
			// Delivery is queued on MainLoop, so a tap sees nothing until the main loop runs and
			// nothing once it has stopped.
			MainLoop.Post(() =>
			{
				Tap[] chain;
				lock (taps)
					chain = taps.Where(t => t.Location >= location && t.Port.RunLoop != null).ToArray();
				var current = evt.data;
				foreach (var tap in chain)
				{
					// This stub never disables a tap by itself, so callbacks never receive
					// TapDisabledByTimeout or TapDisabledByUserInput, which macOS sends when it
					// turns a tap off.
					if (!tap.Port.TapEnabled || !tap.Port.IsValid || ((ulong)tap.Mask & (1UL << (int)current.Type)) == 0)
						continue;
					// The proxy argument is always zero in this stub, where CoreGraphics passes
					// the tap's proxy.
					var result = tap.Callback(IntPtr.Zero, current.Type, current.Handle, tap.UserInfo);
					if (tap.Options == CGEventTapOptions.ListenOnly)
						continue;
					if (result == IntPtr.Zero)
						return;
					// A returned handle that names no registered event keeps the current event.
					// CoreGraphics passes on whatever event the callback returned.
					current = Runtime.Lookup(result) as Data ?? current;
				}
			});
		}
	}

	public enum CGEventSourceStateID : int { Private = -1, CombinedSession = 0, HidSystem = 1 }

	public class CGEventSource : INativeObject
	{
		public CGEventSource(CGEventSourceStateID stateID) { StateID = stateID; Handle = Runtime.Register(this, IntPtr.Zero); }
		public IntPtr Handle { get; }
		public CGEventSourceStateID StateID { get; }
	}
}
