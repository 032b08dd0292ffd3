// Stand-in for the macOS bindings (AppKit windows and controllers): plain, no renderer; showing a window runs the view-controller lifecycle, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Flags]
	public enum NSWindowStyle : ulong { Borderless = 0, Titled = 1, Closable = 2, Miniaturizable = 4, Resizable = 8, Utility = 16, NonactivatingPanel = 128, FullSizeContentView = 1 << 15, Hud = 1 << 13 }
	public enum NSBackingStore : ulong { Retained = 0, Nonretained = 1, Buffered = 2 }

	public class NSWindowDelegate : NSObject
	{
		public NSWindowDelegate() { }
		public virtual void DidMove(NSNotification notification) { }
		public virtual void DidResize(NSNotification notification) { }
		public virtual void WillMiniaturize(NSNotification notification) { }
		public virtual void WillClose(NSNotification notification) { }
	}

	public class NSWindow : NSResponder, INSAppearanceCustomization
	{
		static readonly List<NSWindow> visible = new List<NSWindow>();
		CGRect frame;
		NSView contentView;
		NSViewController contentViewController;
		bool appeared;

		public NSWindow() { ContentView = new NSView(); }
		public NSWindow(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation)
		{
			// The content rectangle is used as the frame as given. AppKit would add the title bar
			// and borders for the style.
			frame = contentRect;
			StyleMask = aStyle;
			ContentView = new NSView(new CGRect(CGPoint.Empty, contentRect.Size));
		}
		protected internal NSWindow(IntPtr handle) : base(handle) { ContentView = new NSView(); }
		[Export("initWithCoder:")]
		public NSWindow(NSCoder coder) : base(coder) { ContentView = new NSView(); }

		public virtual string Title { get; set; } = "";
		public virtual NSWindowStyle StyleMask { get; set; }
		public virtual nfloat AlphaValue { get; set; } = 1;
		public virtual NSColor BackgroundColor { get; set; }
		public virtual bool Opaque { get; set; } = true;
		public virtual bool HasShadow { get; set; } = true;
		public virtual bool MovableByWindowBackground { get; set; }
		public virtual nint Level { get; set; }
		public virtual NSWindowCollectionBehavior CollectionBehavior { get; set; }
		public virtual bool ReleasedWhenClosed { get; set; }
		public virtual bool AcceptsMouseMovedEvents { get; set; }
		public virtual INSAppearanceCustomization AppearanceSource { get; set; }
		public virtual NSResponder FirstResponder { get; private set; }

		/// <summary>A responder in this window (or the window, or null) becomes first responder.</summary>
		public virtual bool MakeFirstResponder(NSResponder aResponder)
		{
			// Neither the old nor the new responder is asked: unlike AppKit, this stub never calls
			// acceptsFirstResponder, resignFirstResponder or becomeFirstResponder.
			if (aResponder is NSView v && v.Window != this)
				return false;
			FirstResponder = aResponder;
			return true;
		}

		/// <summary>No renderer: there is no shadow to recompute.</summary>
		public virtual void InvalidateShadow() { }
		public virtual NSObject Delegate { get; set; }
		public virtual NSWindowController WindowController { get; set; }
		public virtual NSScreen Screen => NSScreen.MainScreen;
		public virtual CGRect Frame => frame;

		public virtual bool IsVisible { get { lock (visible) return visible.Contains(this); } }
		public virtual bool IsKeyWindow => NSApplication.SharedApplication.KeyWindow == this;

		public virtual NSView ContentView
		{
			get => contentView;
			set
			{
				if (contentView != null) contentView.window = null;
				contentView = value;
				if (value != null)
				{
					value.RemoveFromSuperview();
					value.window = this;
				}
			}
		}

		/// <summary>Setting the content controller loads its view and makes it the content view.</summary>
		public virtual NSViewController ContentViewController
		{
			get => contentViewController;
			set
			{
				contentViewController = value;
				appeared = false;
				if (value != null)
					ContentView = value.View;
				if (IsVisible)
					Appear();
			}
		}

		/// <summary>Moves or resizes the window; the delegate hears DidMove and DidResize.</summary>
		public virtual void SetFrame(CGRect frameRect, bool display)
		{
			var old = frame;
			frame = frameRect;
			if (old.Location != frameRect.Location)
				(Delegate as NSWindowDelegate)?.DidMove(new NSNotification("NSWindowDidMoveNotification", this));
			if (old.Size != frameRect.Size)
				(Delegate as NSWindowDelegate)?.DidResize(new NSNotification("NSWindowDidResizeNotification", this));
		}

		public virtual void SetFrame(CGRect frameRect, bool display, bool animate) => SetFrame(frameRect, display);
		public virtual void SetFrameOrigin(CGPoint aPoint) => SetFrame(new CGRect(aPoint, frame.Size), true);
		/// <summary>
		/// This sets the frame size. In AppKit the size sets the content area, and the frame grows
		/// by the title bar and borders.
		/// </summary>
		public virtual void SetContentSize(CGSize aSize) => SetFrame(new CGRect(frame.Location, aSize), true);

		/// <summary>Puts the window in the middle of its screen, a little above centre as AppKit does.</summary>
		public virtual void Center()
		{
			var s = Screen.VisibleFrame;
			SetFrameOrigin(new CGPoint(s.X + (s.Width - frame.Width) / 2, s.Y + (s.Height - frame.Height) * 2 / 3));
		}

		public CGRect ConvertRectToScreen(CGRect aRect) => new CGRect(aRect.X + frame.X, aRect.Y + frame.Y, aRect.Width, aRect.Height);
		public CGRect ConvertRectFromScreen(CGRect aRect) => new CGRect(aRect.X - frame.X, aRect.Y - frame.Y, aRect.Width, aRect.Height);

		public virtual void OrderFront(NSObject sender) => Show();

		public virtual void MakeKeyAndOrderFront(NSObject sender)
		{
			Show();
			NSApplication.SharedApplication.KeyWindow = this;
			NSApplication.SharedApplication.MainWindow = this;
		}

		public virtual void MakeKeyWindow() => NSApplication.SharedApplication.KeyWindow = this;

		public virtual void OrderOut(NSObject sender)
		{
			lock (visible)
				if (!visible.Remove(this))
					return;
			var app = NSApplication.SharedApplication;
			if (app.KeyWindow == this) app.KeyWindow = null;
			if (app.MainWindow == this) app.MainWindow = null;
			if (contentViewController != null && appeared)
			{
				appeared = false;
				contentViewController.ViewWillDisappear();
				contentViewController.ViewDidDisappear();
			}
		}

		public virtual void Close()
		{
			(Delegate as NSWindowDelegate)?.WillClose(new NSNotification("NSWindowWillCloseNotification", this));
			OrderOut(this);
		}

		public virtual void Miniaturize(NSObject sender)
		{
			(Delegate as NSWindowDelegate)?.WillMiniaturize(new NSNotification("NSWindowWillMiniaturizeNotification", this));
			OrderOut(sender);
		}

		/// <summary>Hands an event out: key events to the first responder (else the content view), mouse events to the view under them.</summary>
		public virtual void SendEvent(NSEvent theEvent)
		{
			var app = NSApplication.SharedApplication;
			var outer = app.CurrentEvent;
			app.CurrentEvent = theEvent;
			try { Dispatch(theEvent); }
			finally { app.CurrentEvent = outer; }
		}

		/// <summary>
		/// Only key, left-button and mouse-moved events reach a view; every other event type is
		/// dropped. Unhandled events are not passed up a responder chain as they are in AppKit.
		/// </summary>
		void Dispatch(NSEvent theEvent)
		{
			var target = theEvent.Type == NSEventType.KeyDown || theEvent.Type == NSEventType.KeyUp
				? FirstResponder ?? ContentView
				: ContentView.HitTest(theEvent.LocationInWindow) ?? ContentView;
			switch (theEvent.Type)
			{
				case NSEventType.KeyDown: target.KeyDown(theEvent); break;
				case NSEventType.KeyUp: target.KeyUp(theEvent); break;
				case NSEventType.LeftMouseDown: target.MouseDown(theEvent); break;
				case NSEventType.LeftMouseUp: target.MouseUp(theEvent); break;
				case NSEventType.LeftMouseDragged: target.MouseDragged(theEvent); break;
				case NSEventType.MouseMoved: target.MouseMoved(theEvent); break;
			}
		}

		void Show()
		{
			lock (visible)
			{
				if (visible.Contains(this))
					return;
				visible.Add(this);
			}
			Appear();
		}

		/// <summary>The content controller hears it is about to show, is laid out, and has shown.</summary>
		void Appear()
		{
			var vc = contentViewController;
			if (vc == null || appeared)
				return;
			appeared = true;
			vc.ViewWillAppear();
			vc.ViewWillLayout();
			vc.ViewDidLayout();
			vc.ViewDidAppear();
		}

		internal static NSWindow[] Visible { get { lock (visible) return visible.ToArray(); } }
	}

	public class NSPanel : NSWindow
	{
		public NSPanel() { }
		public NSPanel(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation) : base(contentRect, aStyle, bufferingType, deferCreation) { }
		protected internal NSPanel(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSPanel(NSCoder coder) : base(coder) { }
		public virtual bool FloatingPanel { get; set; }
		public virtual bool BecomesKeyOnlyIfNeeded { get; set; }
	}

	public class NSViewController : NSResponder
	{
		NSView view;

		public NSViewController() { }
		protected internal NSViewController(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSViewController(NSCoder coder) : base(coder) { }
		public NSViewController(string nibNameOrNull, NSBundle nibBundleOrNull) { NibName = nibNameOrNull; }

		public virtual string NibName { get; internal set; }
		public virtual string Title { get; set; }
		public virtual NSObject RepresentedObject { get; set; }
		public virtual NSStoryboard Storyboard { get; internal set; }
		public virtual NSViewController PresentingViewController { get; internal set; }
		internal XElement Scene;

		/// <summary>The view, loaded on first use: from the storyboard scene or the nib; then ViewDidLoad.</summary>
		public virtual NSView View
		{
			get
			{
				if (view == null)
				{
					LoadView();
					ViewDidLoad();
				}
				return view;
			}
			set => view = value;
		}

		/// <summary>Loads the scene, else the nib NibName names (with none, the one named after the registered class), as the file says.</summary>
		public virtual void LoadView()
		{
			if (Scene != null)
				Nib.Load(this, Scene, Enumerable.Empty<XElement>());
			else
				Nib.Load(this, NibName ?? GetType().GetCustomAttribute<RegisterAttribute>(false)?.Name ?? GetType().Name);
		}

		public virtual void ViewDidLoad() { }
		public virtual void ViewWillAppear() { }
		public virtual void ViewDidAppear() { }
		public virtual void ViewWillDisappear() { }
		public virtual void ViewDidDisappear() { }
		public virtual void ViewWillLayout() { }
		public virtual void ViewDidLayout() { }

		/// <summary>Shows the controller's view in a window of its own.</summary>
		public virtual void PresentViewControllerAsModalWindow(NSViewController viewController)
		{
			viewController.PresentingViewController = this;
			var size = viewController.View.Frame.Size;
			var w = new NSWindow(new CGRect(CGPoint.Empty, size), NSWindowStyle.Titled, NSBackingStore.Buffered, false);
			w.ContentViewController = viewController;
			// The window is only shown and this call returns at once. AppKit runs it modally,
			// blocking input to other windows until it is dismissed.
			w.MakeKeyAndOrderFront(this);
		}

		public virtual void DismissViewController(NSViewController viewController)
		{
			viewController.View.Window?.Close();
			viewController.PresentingViewController = null;
		}
	}

	public class NSWindowController : NSResponder
	{
		NSWindow window;
		readonly string windowNibName;

		public NSWindowController() { }
		protected internal NSWindowController(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSWindowController(NSCoder coder) : base(coder) { }
		public NSWindowController(string windowNibName) { this.windowNibName = windowNibName; }
		public NSWindowController(NSWindow window) { Window = window; }

		public virtual NSStoryboard Storyboard { get; internal set; }

		/// <summary>The window, loaded on first use from the nib (as the file connects it).</summary>
		public virtual NSWindow Window
		{
			get
			{
				if (window == null && windowNibName != null)
				{
					Nib.Load(this, windowNibName);
					WindowDidLoad();
				}
				return window;
			}
			set
			{
				window = value;
				if (value != null) value.WindowController = this;
			}
		}

		public virtual NSViewController ContentViewController
		{
			get => Window?.ContentViewController;
			set => Window.ContentViewController = value;
		}

		public virtual void WindowDidLoad() { }
		public virtual void ShowWindow(NSObject sender) => Window?.MakeKeyAndOrderFront(sender);
		public virtual void Close() => Window?.Close();
	}
}
