// Stand-in for the macOS bindings (AppKit views and controls): plain, no renderer; properties keep what is set, drawing does nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSResponder : NSObject
	{
		public NSResponder() { }
		protected internal NSResponder(IntPtr handle) : base(handle) { }
		protected NSResponder(NSCoder coder) { }

		public virtual void MouseDown(NSEvent theEvent) { }
		public virtual void MouseUp(NSEvent theEvent) { }
		public virtual void MouseDragged(NSEvent theEvent) { }
		public virtual void MouseMoved(NSEvent theEvent) { }
		public virtual void MouseEntered(NSEvent theEvent) { }
		public virtual void MouseExited(NSEvent theEvent) { }
		public virtual void KeyDown(NSEvent theEvent) { }
		public virtual void KeyUp(NSEvent theEvent) { }
	}

	/// <summary>What a window takes its appearance from.</summary>
	public interface INSAppearanceCustomization : ObjCRuntime.INativeObject { }

	public class NSView : NSResponder, INSAppearanceCustomization
	{
		readonly List<NSView> subviews = new List<NSView>();
		readonly List<NSTrackingArea> trackingAreas = new List<NSTrackingArea>();
		CGRect frame;
		CGRect? bounds;
		bool wantsLayer;
		internal NSWindow window;

		public NSView() { }
		public NSView(CGRect frameRect) { frame = frameRect; }
		protected internal NSView(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSView(NSCoder coder) : base(coder) { }

		public virtual CGRect Frame
		{
			get => frame;
			set => frame = value;
		}

		public virtual CGRect Bounds
		{
			get => bounds ?? new CGRect(CGPoint.Empty, frame.Size);
			set => bounds = value;
		}

		public virtual bool Hidden { get; set; }
		public virtual bool IsFlipped => false;
		public virtual string Identifier { get; set; }
		public virtual nint Tag { get; set; }
		public virtual string ToolTip { get; set; }
		public virtual bool NeedsDisplay { get; set; }
		public virtual nfloat AlphaValue { get; set; } = 1;
		public virtual NSViewResizingMask AutoresizingMask { get; set; }
		public virtual bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;

		public virtual bool WantsLayer
		{
			get => wantsLayer;
			set { wantsLayer = value; if (value && Layer == null) Layer = new CALayer(); }
		}

		public virtual CALayer Layer { get; set; }

		public virtual NSView[] Subviews
		{
			get { lock (subviews) return subviews.ToArray(); }
			set
			{
				foreach (var v in Subviews) v.RemoveFromSuperview();
				foreach (var v in value) AddSubview(v);
			}
		}

		public virtual NSView Superview { get; private set; }

		/// <summary>The window whose content holds this view.</summary>
		public virtual NSWindow Window
		{
			get
			{
				var v = this;
				while (v.Superview != null) v = v.Superview;
				return v.window;
			}
		}

		public virtual void AddSubview(NSView aView)
		{
			AddSubview(aView, NSWindowOrderingMode.Above, null);
		}

		/// <summary>Adds the view above or below its new siblings (or the one named).</summary>
		public virtual void AddSubview(NSView aView, NSWindowOrderingMode place, NSView otherView)
		{
			bool moved = aView.Superview != this;
			if (moved)
				aView.RemoveFromSuperview();
			lock (subviews)
			{
				subviews.Remove(aView);
				int i = otherView != null ? subviews.IndexOf(otherView) : -1;
				if (place == NSWindowOrderingMode.Above)
					subviews.Insert(i < 0 ? subviews.Count : i + 1, aView);
				else
					subviews.Insert(i < 0 ? 0 : i, aView);
			}
			if (!moved)
				return;
			aView.Superview = this;
			aView.ViewDidMoveToSuperview();
		}

		public virtual void RemoveFromSuperview()
		{
			var sv = Superview;
			if (sv == null)
				return;
			lock (sv.subviews) sv.subviews.Remove(this);
			Superview = null;
			sv.DidRemoveSubview(this);
			ViewDidMoveToSuperview();
		}

		internal virtual void DidRemoveSubview(NSView view) { }

		/// <summary>Puts newView where oldView (a subview) was.</summary>
		public virtual void ReplaceSubviewWith(NSView oldView, NSView newView)
		{
			if (oldView == newView || oldView.Superview != this)
				return;
			newView.RemoveFromSuperview();
			lock (subviews) subviews[subviews.IndexOf(oldView)] = newView;
			oldView.Superview = null;
			DidRemoveSubview(oldView);
			oldView.ViewDidMoveToSuperview();
			newView.Superview = this;
			newView.ViewDidMoveToSuperview();
		}

		/// <summary>The deepest shown view under the point (given in the superview's coordinates), or null.</summary>
		public virtual NSView HitTest(CGPoint aPoint)
		{
			if (Hidden || !Frame.Contains(aPoint))
				return null;
			var local = new CGPoint(aPoint.X - Frame.X + Bounds.X, aPoint.Y - Frame.Y + Bounds.Y);
			foreach (var v in Subviews.Reverse())
				if (v.HitTest(local) is NSView hit)
					return hit;
			return this;
		}

		readonly List<NSGestureRecognizer> gestureRecognizers = new List<NSGestureRecognizer>();
		public virtual NSGestureRecognizer[] GestureRecognizers { get { lock (gestureRecognizers) return gestureRecognizers.ToArray(); } }
		public virtual void AddGestureRecognizer(NSGestureRecognizer gestureRecognizer)
		{
			lock (gestureRecognizers) gestureRecognizers.Add(gestureRecognizer);
			gestureRecognizer.View = this;
		}

		public virtual void ViewDidMoveToSuperview() { }
		public virtual void ViewWillDraw() { }
		public virtual void DrawRect(CGRect dirtyRect) { }
		public virtual void UpdateTrackingAreas() { }

		public virtual void SetFrameOrigin(CGPoint newOrigin) => Frame = new CGRect(newOrigin, Frame.Size);
		public virtual void SetFrameSize(CGSize newSize) => Frame = new CGRect(Frame.Location, newSize);

		/// <summary>
		/// Tracking areas are only stored; unlike AppKit, they never produce MouseEntered,
		/// MouseExited or MouseMoved calls, and UpdateTrackingAreas is never called.
		/// </summary>
		public void AddTrackingArea(NSTrackingArea trackingArea) { lock (trackingAreas) trackingAreas.Add(trackingArea); }
		public void RemoveTrackingArea(NSTrackingArea trackingArea) { lock (trackingAreas) trackingAreas.Remove(trackingArea); }

		/// <summary>The origin of this view in its window's content, adding up the frames of its superviews.</summary>
		CGPoint OriginInWindow()
		{
			nfloat x = 0, y = 0;
			for (var v = this; v != null; v = v.Superview)
			{
				x += v.Frame.X - v.Bounds.X;
				y += v.Frame.Y - v.Bounds.Y;
			}
			return new CGPoint(x, y);
		}

		/// <summary>Turns a rectangle in this view into one in the other view (null: the window).</summary>
		public CGRect ConvertRectToView(CGRect aRect, NSView aView)
		{
			// Only the origins in the window are added and subtracted. IsFlipped, bounds scaling
			// and rotation are ignored, unlike AppKit's conversion, which takes them into account.
			// ConvertPointFromView works the same way.
			var from = OriginInWindow();
			var to = aView?.OriginInWindow() ?? CGPoint.Empty;
			return new CGRect(aRect.X + from.X - to.X, aRect.Y + from.Y - to.Y, aRect.Width, aRect.Height);
		}

		public CGPoint ConvertPointFromView(CGPoint aPoint, NSView aView)
		{
			var from = aView?.OriginInWindow() ?? CGPoint.Empty;
			var to = OriginInWindow();
			return new CGPoint(aPoint.X + from.X - to.X, aPoint.Y + from.Y - to.Y);
		}
	}

	public class NSControl : NSView
	{
		object objectValue;

		public NSControl() { }
		public NSControl(CGRect frameRect) : base(frameRect) { }
		protected internal NSControl(IntPtr handle) : base(handle) { }
		public NSControl(NSCoder coder) : base(coder) { }

		public event EventHandler Activated;

		public virtual bool Enabled { get; set; } = true;
		public virtual NSFont Font { get; set; } = NSFont.SystemFontOfSize(13);
		public virtual NSTextAlignment Alignment { get; set; }
		public virtual Selector Action { get; set; }
		public virtual NSObject Target { get; set; }

		/// <summary>The control's one value; the typed properties read and write it.</summary>
		protected internal virtual object ObjectValue { get => objectValue; set => objectValue = value; }

		public virtual string StringValue
		{
			get => Convert.ToString(ObjectValue, System.Globalization.CultureInfo.InvariantCulture) ?? "";
			set => ObjectValue = value ?? "";
		}

		public virtual int IntValue
		{
			get => (int)Math.Truncate(DoubleValue);
			set => ObjectValue = value;
		}

		public virtual double DoubleValue
		{
			get => ObjectValue is string s ? LeadingNumber(s) : Convert.ToDouble(ObjectValue ?? 0.0, System.Globalization.CultureInfo.InvariantCulture);
			set => ObjectValue = value;
		}

		static double LeadingNumber(string s)
		{
			s = s.Trim();
			int n = 0;
			while (n < s.Length && (char.IsDigit(s[n]) || (n == 0 && (s[n] == '-' || s[n] == '+')) || s[n] == '.')) n++;
			return double.TryParse(s.Substring(0, n), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : 0;
		}

		/// <summary>Acts as a click: a disabled control does nothing, otherwise it sends its action.</summary>
		public virtual void PerformClick(NSObject sender)
		{
			if (!Enabled)
				return;
			OnClicked();
			SendAction();
		}

		internal virtual void OnClicked() { }

		/// <summary>
		/// Only the Activated event is raised, and Target and Action are never read. AppKit, by
		/// contrast, sends Action to Target, or up the responder chain when there is no target.
		/// </summary>
		internal void SendAction() => Activated?.Invoke(this, EventArgs.Empty);
	}

	public class NSCell : NSObject
	{
		public NSCell() { }
		protected internal NSCell(IntPtr handle) : base(handle) { }
		public virtual bool Enabled { get; set; } = true;
		public virtual NSCellStateValue State { get; set; }
		public virtual string Title { get; set; } = "";
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSFont Font { get; set; }
		public virtual void DrawInteriorWithFrame(CGRect cellFrame, NSView inView) { }
	}

	public class NSButtonCell : NSCell
	{
		public NSButtonCell() { }
		protected internal NSButtonCell(IntPtr handle) : base(handle) { }
	}

	public class NSTextFieldCell : NSCell
	{
		public NSTextFieldCell() { }
		protected internal NSTextFieldCell(IntPtr handle) : base(handle) { }
		public NSTextFieldCell(string aString) { Title = aString; }
	}

	public class NSButton : NSControl
	{
		NSButtonType type;

		public NSButton() { }
		public NSButton(CGRect frameRect) : base(frameRect) { }
		protected internal NSButton(IntPtr handle) : base(handle) { }
		public NSButton(NSCoder coder) : base(coder) { }

		public virtual string Title { get; set; } = "";
		public virtual string AlternateTitle { get; set; } = "";
		public virtual NSImage Image { get; set; }
		public virtual NSImage AlternateImage { get; set; }
		public virtual bool Bordered { get; set; } = true;
		public virtual NSBezelStyle BezelStyle { get; set; }
		public virtual NSCell Cell { get; set; } = new NSButtonCell();

		public virtual NSCellStateValue State
		{
			get => Cell.State;
			set => Cell.State = value;
		}

		public override bool Enabled
		{
			get => Cell.Enabled;
			set => Cell.Enabled = value;
		}

		public virtual void SetButtonType(NSButtonType aType) => type = aType;

		/// <summary>A check box or toggle button flips its state when clicked.</summary>
		internal override void OnClicked()
		{
			if (type == NSButtonType.Switch || type == NSButtonType.Radio || type == NSButtonType.PushOnPushOff || type == NSButtonType.Toggle || type == NSButtonType.OnOff)
				State = type == NSButtonType.Radio || State != NSCellStateValue.On ? NSCellStateValue.On : NSCellStateValue.Off;
		}
	}

	public class NSTextField : NSControl
	{
		public NSTextField() { }
		public NSTextField(CGRect frameRect) : base(frameRect) { }
		protected internal NSTextField(IntPtr handle) : base(handle) { }
		public NSTextField(NSCoder coder) : base(coder) { }

		public virtual bool Editable { get; set; } = true;
		public virtual bool Selectable { get; set; } = true;
		public virtual bool Bordered { get; set; } = true;
		public virtual bool Bezeled { get; set; } = true;
		public virtual bool DrawsBackground { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSColor TextColor { get; set; }
		public virtual string PlaceholderString { get; set; }
		public virtual NSCell Cell { get; set; } = new NSTextFieldCell();

		/// <summary>Makes the field its window's first responder (its text selected).</summary>
		public virtual void SelectText(NSObject sender) => Window?.MakeFirstResponder(this);
	}

	public class NSSlider : NSControl
	{
		public NSSlider() { }
		protected internal NSSlider(IntPtr handle) : base(handle) { }
		public virtual double MinValue { get; set; }
		public virtual double MaxValue { get; set; } = 1;

		/// <summary>A slider's value stays between its minimum and maximum.</summary>
		protected internal override object ObjectValue
		{
			get => base.ObjectValue ?? 0.0;
			set => base.ObjectValue = Math.Min(MaxValue, Math.Max(MinValue, Convert.ToDouble(value is string s ? (double.TryParse(s, out var d) ? d : 0) : value, System.Globalization.CultureInfo.InvariantCulture)));
		}
	}

	public class NSStepper : NSControl
	{
		public NSStepper() { }
		protected internal NSStepper(IntPtr handle) : base(handle) { }
		public virtual double MinValue { get; set; }
		public virtual double MaxValue { get; set; } = 59;
		public virtual double Increment { get; set; } = 1;
	}

	public class NSImageView : NSControl
	{
		public NSImageView() { }
		protected internal NSImageView(IntPtr handle) : base(handle) { }
		public virtual NSImage Image { get; set; }
	}

	public class NSBox : NSView
	{
		public NSBox() { }
		protected internal NSBox(IntPtr handle) : base(handle) { }
		public virtual string Title { get; set; } = "";
	}

	public class NSClipView : NSView
	{
		public NSClipView() { }
		public NSClipView(CGRect frameRect) : base(frameRect) { }
		protected internal NSClipView(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSClipView(NSCoder coder) : base(coder) { }

		NSView documentView;

		/// <summary>The document view is the clip view's subview, as in AppKit.</summary>
		public virtual NSView DocumentView
		{
			get => documentView;
			set { documentView?.RemoveFromSuperview(); documentView = value; if (value != null) AddSubview(value); }
		}

		/// <summary>Scrolling moves the clip view's bounds origin.</summary>
		public virtual void ScrollToPoint(CGPoint newOrigin) => Bounds = new CGRect(newOrigin, Bounds.Size);
	}

	public class NSScrollView : NSView
	{
		NSClipView contentView;

		public NSScrollView() { }
		public NSScrollView(CGRect frameRect) : base(frameRect) { }
		protected internal NSScrollView(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSScrollView(NSCoder coder) : base(coder) { }

		/// <summary>The clip view is the scroll view's subview, as in AppKit.</summary>
		public virtual NSClipView ContentView
		{
			get { if (contentView == null) { contentView = new NSClipView(); AddSubview(contentView); } return contentView; }
			set { contentView?.RemoveFromSuperview(); contentView = value; if (value != null) AddSubview(value); }
		}

		public virtual NSView DocumentView
		{
			get => ContentView.DocumentView;
			set => ContentView.DocumentView = value;
		}

		/// <summary>No scrollers are drawn, so there is nothing to bring in line with the clip view.</summary>
		public virtual void ReflectScrolledClipView(NSClipView cView) { }

		public virtual bool HasVerticalScroller { get; set; }
		public virtual bool HasHorizontalScroller { get; set; }
	}

	/// <summary>A stack view: its arranged views, gravity areas and spacing are kept; there is no layout engine.</summary>
	public class NSStackView : NSView
	{
		readonly List<NSView> arranged = new List<NSView>();
		readonly Dictionary<NSView, NSStackViewGravity> gravity = new Dictionary<NSView, NSStackViewGravity>();
		readonly Dictionary<NSView, nfloat> customSpacing = new Dictionary<NSView, nfloat>();

		public NSStackView() { }
		public NSStackView(CGRect frameRect) : base(frameRect) { }
		protected internal NSStackView(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSStackView(NSCoder coder) : base(coder) { }

		public virtual NSUserInterfaceLayoutOrientation Orientation { get; set; }
		public virtual NSLayoutAttribute Alignment { get; set; }
		public virtual NSStackViewDistribution Distribution { get; set; } = NSStackViewDistribution.GravityAreas;
		public virtual nfloat Spacing { get; set; } = 8;

		public virtual NSView[] ArrangedSubviews { get { lock (arranged) return arranged.ToArray(); } }

		/// <summary>The views in the gravity areas, top (leading) first.</summary>
		public virtual NSView[] Views { get { lock (arranged) return arranged.Where(gravity.ContainsKey).OrderBy(v => gravity[v]).ToArray(); } }

		public virtual void AddArrangedSubview(NSView view)
		{
			lock (arranged) arranged.Add(view);
			AddSubview(view);
		}

		public virtual void InsertArrangedSubview(NSView view, nint index)
		{
			lock (arranged) arranged.Insert((int)index, view);
			AddSubview(view);
		}

		public virtual void RemoveArrangedSubview(NSView view)
		{
			lock (arranged) arranged.Remove(view);
		}

		public virtual void AddView(NSView view, NSStackViewGravity inGravity)
		{
			lock (arranged) gravity[view] = inGravity;
			AddArrangedSubview(view);
		}

		public virtual void RemoveView(NSView view) => view.RemoveFromSuperview();

		public virtual void SetCustomSpacing(nfloat spacing, NSView afterView) { lock (arranged) customSpacing[afterView] = spacing; }
		/// <summary>
		/// With no custom value this returns Spacing. AppKit returns its use-default marker value
		/// instead.
		/// </summary>
		public virtual nfloat CustomSpacingAfterView(NSView aView) { lock (arranged) return customSpacing.TryGetValue(aView, out var s) ? s : Spacing; }

		internal override void DidRemoveSubview(NSView view)
		{
			lock (arranged)
			{
				arranged.Remove(view);
				gravity.Remove(view);
				customSpacing.Remove(view);
			}
		}
	}

	public class NSTextView : NSView
	{
		public NSTextView() { }
		public NSTextView(CGRect frameRect) : base(frameRect) { }
		protected internal NSTextView(IntPtr handle) : base(handle) { }
		public virtual string Value { get; set; } = "";
		public virtual bool Editable { get; set; } = true;
		public virtual bool Selectable { get; set; } = true;
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSColor TextColor { get; set; }
		public virtual NSFont Font { get; set; }
	}

	public class NSComboBox : NSTextField
	{
		readonly List<NSObject> items = new List<NSObject>();
		nint selected = -1;

		public NSComboBox() { }
		protected internal NSComboBox(IntPtr handle) : base(handle) { }

		public event EventHandler SelectionChanged;
		public event EventHandler WillDismiss;

		public virtual nint Count => items.Count;
		public virtual NSObject[] Values => items.ToArray();
		public virtual nint SelectedIndex => selected;
		public virtual NSObject SelectedValue => selected >= 0 ? items[(int)selected] : null;

		public virtual void Add(NSObject value) => items.Add(value);
		public virtual void RemoveAll() { items.Clear(); selected = -1; }
		public virtual void Remove(NSObject value)
		{
			var i = items.IndexOf(value);
			if (i < 0) return;
			items.RemoveAt(i);
			if (selected == i) selected = -1; else if (selected > i) selected--;
		}

		/// <summary>The list is not drawn, so there is nothing to reload.</summary>
		public virtual void ReloadData() { }

		/// <summary>Choosing an item shows its text and raises SelectionChanged.</summary>
		public virtual void SelectItem(nint index)
		{
			selected = index;
			if (index >= 0)
				StringValue = items[(int)index].ToString();
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}

namespace AppKit
{
	public enum NSGestureRecognizerState : long { Possible = 0, Began = 1, Changed = 2, Ended = 3, Cancelled = 4, Failed = 5, Recognized = 3 }

	public class NSGestureRecognizer : NSObject
	{
		readonly Action action;
		NSGestureRecognizerState state;

		public NSGestureRecognizer() { }
		public NSGestureRecognizer(Action action) { this.action = action; }

		public virtual NSView View { get; internal set; }
		public virtual bool Enabled { get; set; } = true;

		/// <summary>Reaching Recognized (Ended) sends the action, as a recognizer does when it sees its gesture.</summary>
		public virtual NSGestureRecognizerState State
		{
			get => state;
			set
			{
				state = value;
				// Windows here never pass mouse events to recognizers, so the action runs only
				// when code sets State to Recognized. In AppKit, recognizers see the view's events
				// and recognize gestures themselves.
				if (value == NSGestureRecognizerState.Recognized && Enabled)
					action?.Invoke();
			}
		}
	}

	public class NSClickGestureRecognizer : NSGestureRecognizer
	{
		public NSClickGestureRecognizer() { }
		public NSClickGestureRecognizer(Action action) : base(action) { }
		public virtual nint NumberOfClicksRequired { get; set; } = 1;
	}
}
