// Stand-in for the macOS bindings (AppKit application, storyboard and nib loading, alerts): plain, no renderer; NSApplication.Main runs the main-thread loop until Terminate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSApplicationDelegate : NSObject
	{
		public NSApplicationDelegate() { }
		protected internal NSApplicationDelegate(IntPtr handle) : base(handle) { }
		public virtual void WillFinishLaunching(NSNotification notification) { }
		public virtual void DidFinishLaunching(NSNotification notification) { }
		public virtual void WillTerminate(NSNotification notification) { }
	}

	public class NSApplication : NSResponder, INSAppearanceCustomization
	{
		static readonly object initLock = new object();
		static readonly HashSet<Assembly> resolved = new HashSet<Assembly>();
		volatile bool terminating;
		bool modalStopped;
		nint modalCode;

		NSApplication() { }

		public static NSApplication SharedApplication { get; private set; }

		public virtual NSApplicationDelegate Delegate { get; set; }
		public virtual NSWindow MainWindow { get; internal set; }
		public virtual NSWindow KeyWindow { get; internal set; }
		public virtual NSWindow ModalWindow { get; private set; }
		/// <summary>The event being handed out (NSWindow.SendEvent), else null.</summary>
		public virtual NSEvent CurrentEvent { get; internal set; }
		public virtual NSWindow[] Windows => NSWindow.Visible;

		/// <summary>
		/// Makes the shared application and points the calling program's imports of macOS
		/// frameworks (/System/Library/...) at the stand-in native library libmacnative.so.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Init()
		{
			var caller = Assembly.GetCallingAssembly();
			lock (initLock)
			{
				SharedApplication ??= new NSApplication();
				if (resolved.Add(caller))
					NativeLibrary.SetDllImportResolver(caller, ResolveFramework);
			}
		}

		static IntPtr ResolveFramework(string libraryName, Assembly assembly, DllImportSearchPath? searchPath)
		{
			if (!libraryName.StartsWith("/System/Library/", StringComparison.Ordinal))
				return IntPtr.Zero;
			return NativeLibrary.Load(Path.Combine(Path.GetDirectoryName(typeof(NSApplication).Assembly.Location), "libmacnative.so"));
		}

		/// <summary>
		/// Runs the application on the calling thread, which becomes the main thread: makes the
		/// app delegate the main storyboard names, calls WillFinishLaunching, shows the
		/// storyboard's initial window, calls DidFinishLaunching, then runs queued main-thread
		/// work until Terminate, and returns. It can run again in the same process: what the run
		/// made (windows shown, status items, event taps, the delegate) ends with it.
		/// </summary>
		public static void Main(string[] args)
		{
			var app = SharedApplication ?? throw new InvalidOperationException("Call NSApplication.Init() first.");
			app.terminating = false;
			MainLoop.Begin();
			var storyboard = NSBundle.MainBundle.PathForResource("Main", "storyboard") != null ? NSStoryboard.FromName("Main", null) : null;
			app.Delegate = storyboard?.InstantiateApplicationDelegate();

			app.Delegate?.WillFinishLaunching(new NSNotification("NSApplicationWillFinishLaunchingNotification", app));
			if (!app.terminating)
			{
				switch (storyboard?.InstantiateInitialController())
				{
					case NSWindowController wc:
						wc.ShowWindow(app);
						break;
					case NSViewController vc:
						var w = new NSWindow(new CGRect(CGPoint.Empty, vc.View.Frame.Size), NSWindowStyle.Titled, NSBackingStore.Buffered, false);
						w.ContentViewController = vc;
						w.MakeKeyAndOrderFront(app);
						break;
				}
			}
			if (!app.terminating)
				app.Delegate?.DidFinishLaunching(new NSNotification("NSApplicationDidFinishLaunchingNotification", app));
			try
			{
				if (!app.terminating)
					MainLoop.Run();
			}
			finally
			{
				// As when the process ends: windows, status items and event taps go, the delegate is released.
				foreach (var w in NSWindow.Visible) w.OrderOut(app);
				NSStatusBar.SystemStatusBar.Clear();
				CGEvent.RemoveAllTaps();
				app.Delegate = null;
				app.MainWindow = app.KeyWindow = null;
			}
		}

		/// <summary>
		/// Tells the delegate WillTerminate (once: a Terminate while terminating does nothing more)
		/// and ends the run loop, so Main returns.
		/// </summary>
		public virtual void Terminate(NSObject sender)
		{
			if (terminating)
				return;
			terminating = true;
			MainLoop.Send(() => Delegate?.WillTerminate(new NSNotification("NSApplicationWillTerminateNotification", this)));
			MainLoop.Stop();
		}

		public virtual void ActivateIgnoringOtherApps(bool flag) { }

		/// <summary>Shows the window and runs main-thread work until StopModal or StopModalWithCode.</summary>
		public virtual nint RunModalForWindow(NSWindow theWindow)
		{
			var outer = ModalWindow;
			modalStopped = false;
			ModalWindow = theWindow;
			theWindow.MakeKeyAndOrderFront(this);
			try
			{
				MainLoop.RunUntil(() => modalStopped || terminating);
			}
			finally
			{
				theWindow.OrderOut(this);
				ModalWindow = outer;
				modalStopped = false;
			}
			return modalCode;
		}

		public virtual void StopModal() => StopModalWithCode(-1000);
		public virtual void AbortModal() => StopModalWithCode(-1001);

		public virtual void StopModalWithCode(nint returnCode)
		{
			modalCode = returnCode;
			modalStopped = true;
		}
	}

	/// <summary>
	/// An alert: RunModal shows its panel (message, informative text, accessory view, buttons in
	/// its content view) and waits until one of its buttons is clicked; the first button answers 1000.
	/// </summary>
	public class NSAlert : NSObject
	{
		readonly List<NSButton> buttons = new List<NSButton>();

		public NSAlertStyle AlertStyle { get; set; }
		public string MessageText { get; set; } = "";
		public string InformativeText { get; set; } = "";
		public NSView AccessoryView { get; set; }
		public NSButton[] Buttons => buttons.ToArray();
		public NSPanel Window { get; } = new NSPanel(new CGRect(0, 0, 420, 150), NSWindowStyle.Titled, NSBackingStore.Buffered, false);

		public NSButton AddButton(string title)
		{
			var b = new NSButton { Title = title };
			var code = 1000 + buttons.Count;
			b.Activated += (s, e) => NSApplication.SharedApplication.StopModalWithCode(code);
			buttons.Add(b);
			return b;
		}

		public nint RunModal()
		{
			if (buttons.Count == 0)
				AddButton("OK");
			var content = Window.ContentView;
			foreach (var v in content.Subviews) v.RemoveFromSuperview();
			content.AddSubview(new NSTextField { StringValue = MessageText, Editable = false });
			content.AddSubview(new NSTextField { StringValue = InformativeText, Editable = false });
			if (AccessoryView != null)
				content.AddSubview(AccessoryView);
			foreach (var b in buttons)
				content.AddSubview(b);
			return NSApplication.SharedApplication.RunModalForWindow(Window);
		}
	}

	/// <summary>A storyboard read from its XML file: scenes make the classes registered under their custom class names; a view controller loads its scene's views (Nib) when its view is first used.</summary>
	public class NSStoryboard : NSObject
	{
		readonly XDocument doc;

		NSStoryboard(XDocument doc) { this.doc = doc; }

		public static NSStoryboard FromName(string name, NSBundle storyboardBundleOrNil)
		{
			var path = (storyboardBundleOrNil ?? NSBundle.MainBundle).PathForResource(name, "storyboard")
				?? throw new ArgumentException($"Could not find a storyboard named '{name}'.");
			return new NSStoryboard(XDocument.Load(path));
		}

		public NSObject InstantiateInitialController()
		{
			var id = (string)doc.Root.Attribute("initialViewController");
			return id == null ? null : Instantiate(Scene(e => (string)e.Attribute("id") == id));
		}

		public NSObject InstantiateControllerWithIdentifier(string identifier)
			=> Instantiate(Scene(e => (string)e.Attribute("storyboardIdentifier") == identifier)
				?? throw new ArgumentException($"Storyboard doesn't contain a controller with identifier '{identifier}'."));

		/// <summary>The object the application scene connects as the application's delegate.</summary>
		internal NSApplicationDelegate InstantiateApplicationDelegate()
		{
			var app = doc.Descendants("application").FirstOrDefault();
			var id = (string)app?.Element("connections")?.Elements("outlet").FirstOrDefault(o => (string)o.Attribute("property") == "delegate")?.Attribute("destination");
			var obj = doc.Descendants("customObject").FirstOrDefault(o => (string)o.Attribute("id") == id);
			var type = Nib.FindType((string)obj?.Attribute("customClass"));
			return type == null ? null : (NSApplicationDelegate)Nib.Create(type);
		}

		XElement Scene(Func<XElement, bool> match)
			=> doc.Descendants("scene").SelectMany(s => s.Element("objects")?.Elements() ?? Enumerable.Empty<XElement>())
				.FirstOrDefault(e => (e.Name == "windowController" || e.Name == "viewController") && match(e));

		internal static CGRect Rect(XElement e, string key)
		{
			var r = e?.Elements("rect").FirstOrDefault(x => (string)x.Attribute("key") == key);
			double v(string a) => double.Parse((string)r?.Attribute(a) ?? "0", System.Globalization.CultureInfo.InvariantCulture);
			return new CGRect(v("x"), v("y"), v("width"), v("height"));
		}

		NSObject Instantiate(XElement scene)
		{
			if (scene == null)
				return null;
			var type = Nib.FindType((string)scene.Attribute("customClass"));
			if (scene.Name == "windowController")
			{
				var wc = (NSWindowController)Nib.Create(type ?? typeof(NSWindowController));
				wc.Storyboard = this;
				var we = scene.Element("window");
				var w = (NSWindow)Nib.Create(Nib.FindType((string)we?.Attribute("customClass")) ?? typeof(NSWindow));
				w.Title = (string)we?.Attribute("title") ?? "";
				w.SetFrame(Rect(we, "contentRect"), false);
				wc.Window = w;
				w.AwakeFromNib();
				wc.AwakeFromNib();
				wc.WindowDidLoad();
				var content = scene.Element("connections")?.Elements("segue")
					.FirstOrDefault(s => (string)s.Attribute("relationship") == "window.shadowedContentViewController");
				if (content != null)
				{
					var dest = (string)content.Attribute("destination");
					w.ContentViewController = (NSViewController)Instantiate(Scene(e => (string)e.Attribute("id") == dest));
				}
				return wc;
			}
			var vc = (NSViewController)Nib.Create(type ?? typeof(NSViewController));
			vc.Storyboard = this;
			vc.Scene = scene;
			return vc;
		}
	}

	/// <summary>
	/// Loading a nib (name.xib beside the program) or a storyboard scene: each object its XML
	/// declares is made (a customClass picks the registered class, else the element's AppKit class,
	/// through its initWithCoder: or IntPtr constructor as AppKit does); a keyed child becomes its
	/// parent's property of that name (a controller's view, a window's contentView, a button's cell)
	/// and a view under subviews its parent's subview; a check box cell makes its button a switch and
	/// a cell's minValue/maxValue give the control's range. Then the outlets are connected as the
	/// file says (an outlet no file declares stays null) and everything made, then the owner, gets
	/// AwakeFromNib.
	/// </summary>
	internal static class Nib
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly Dictionary<string, Type> kinds = new Dictionary<string, Type>
		{
			["view"] = typeof(NSView), ["customView"] = typeof(NSView), ["button"] = typeof(NSButton), ["buttonCell"] = typeof(NSButtonCell),
			["textField"] = typeof(NSTextField), ["slider"] = typeof(NSSlider), ["stepper"] = typeof(NSStepper), ["comboBox"] = typeof(NSComboBox),
			["stackView"] = typeof(NSStackView), ["scrollView"] = typeof(NSScrollView), ["imageView"] = typeof(NSImageView), ["box"] = typeof(NSBox),
			["window"] = typeof(NSWindow), ["panel"] = typeof(NSPanel), ["wkWebView"] = typeof(WebKit.WKWebView),
		};

		/// <summary>Loads the nib of that name for its owner (the file's owner, placeholder -2).</summary>
		internal static void Load(NSObject owner, string nibName)
		{
			var path = NSBundle.MainBundle.PathForResource(nibName, "xib") ?? throw new InvalidOperationException($"Could not load the nib '{nibName}'.");
			var objects = XDocument.Load(path).Root.Element("objects").Elements().ToList();
			Load(owner, objects.First(e => (string)e.Attribute("id") == "-2"), objects.Where(e => !((string)e.Attribute("id")).StartsWith("-")));
		}

		/// <summary>Makes the owner element's children and the top-level objects, connects the outlets, wakes them.</summary>
		internal static void Load(NSObject owner, XElement ownerElement, IEnumerable<XElement> objects)
		{
			var ids = new Dictionary<string, NSObject> { [(string)ownerElement.Attribute("id")] = owner };
			var made = new List<NSObject>();
			foreach (var e in ownerElement.Elements().Concat(objects))
				Make(e, owner, ids, made);
			foreach (var outlet in objects.Prepend(ownerElement).DescendantsAndSelf().Elements("connections").Elements("outlet"))
				Set(ids[(string)outlet.Parent.Parent.Attribute("id")], (string)outlet.Attribute("property"), ids[(string)outlet.Attribute("destination")]);
			foreach (var o in made)
				o.AwakeFromNib();
			owner.AwakeFromNib();
		}

		static void Make(XElement e, NSObject parent, Dictionary<string, NSObject> ids, List<NSObject> made)
		{
			var type = FindType((string)e.Attribute("customClass")) ?? kinds.GetValueOrDefault(e.Name.LocalName);
			var o = type == null ? parent : Create(type);
			if (o != parent)
			{
				ids[(string)e.Attribute("id")] = o;
				made.Add(o);
				if (o is NSView v && e.Elements("rect").Any())
					v.Frame = NSStoryboard.Rect(e, "frame");
				var cell = e.Elements().FirstOrDefault(c => (string)c.Attribute("key") == "cell");
				if ((string)cell?.Attribute("type") == "check")
					((NSButton)o).SetButtonType(NSButtonType.Switch);
				foreach (var range in cell?.Attributes().Where(a => a.Name == "minValue" || a.Name == "maxValue") ?? Enumerable.Empty<XAttribute>())
					Set(o, range.Name.LocalName, (double)range);
			}
			foreach (var child in e.Elements())
				Make(child, o, ids, made);
			if (o == parent)
				return;
			if (e.Attribute("key") is XAttribute key)
				Set(parent, key.Value, o);
			else if (e.Parent.Name == "subviews")
				((NSView)parent).AddSubview((NSView)o);
		}

		/// <summary>Sets the object's property of that name (case aside, as an outlet or key names it).</summary>
		static void Set(object target, string name, object value)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = target.GetType(); t != null; t = t.BaseType)
				if (t.GetProperties(all).FirstOrDefault(p => p.CanWrite && string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) is PropertyInfo p)
				{
					p.SetValue(target, value);
					return;
				}
			throw new InvalidOperationException($"{target.GetType().Name} has no outlet '{name}'.");
		}

		internal static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			lock (types)
			{
				if (types.TryGetValue(name, out var t))
					return t;
				var bindings = typeof(NSObject).Assembly;
				var candidates = AppDomain.CurrentDomain.GetAssemblies()
					.Where(a => a == bindings || a.GetReferencedAssemblies().Any(r => r.Name == bindings.GetName().Name))
					.SelectMany(Types)
					.Where(x => typeof(NSObject).IsAssignableFrom(x) && !x.IsAbstract)
					.ToList();
				t = candidates.FirstOrDefault(x => (x.GetCustomAttribute<RegisterAttribute>(false)?.Name ?? x.Name) == name && x.Assembly != bindings)
					?? candidates.FirstOrDefault(x => x.Name == name);
				if (t != null)
					types[name] = t;
				return t;
			}
		}

		static IEnumerable<Type> Types(Assembly a)
		{
			try { return a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); }
		}

		internal static NSObject Create(Type type)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			var coder = type.GetConstructor(all, null, new[] { typeof(NSCoder) }, null);
			if (coder != null && coder.DeclaringType == type && coder.GetCustomAttribute<ExportAttribute>()?.Selector == "initWithCoder:")
				return (NSObject)Invoke(coder, new NSCoder());
			var handle = type.GetConstructor(all, null, new[] { typeof(IntPtr) }, null);
			if (handle != null)
				return (NSObject)Invoke(handle, ObjCRuntime.Runtime.NewHandle());
			return (NSObject)Activator.CreateInstance(type, true);
		}

		static object Invoke(ConstructorInfo c, object arg)
		{
			try { return c.Invoke(new[] { arg }); }
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}
	}
}
