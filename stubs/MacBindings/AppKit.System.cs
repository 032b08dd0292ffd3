// Stand-in for the macOS bindings (AppKit status bar, menus, workspace, screens): plain, no renderer; apps and screen size come from settings.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSMenuItem : NSObject
	{
		public NSMenuItem() { }
		public NSMenuItem(string title) { Title = title; }
		public NSMenuItem(string title, EventHandler handler) { Title = title; Activated += handler; }
		public NSMenuItem(string title, Selector selectorAction, string charCode) { Title = title; Action = selectorAction; KeyEquivalent = charCode; }

		public event EventHandler Activated;

		public virtual string Title { get; set; } = "";
		public virtual Selector Action { get; set; }
		public virtual NSObject Target { get; set; }
		public virtual string KeyEquivalent { get; set; } = "";
		public virtual NSEventModifierMask KeyEquivalentModifierMask { get; set; } = NSEventModifierMask.CommandKeyMask;
		public virtual bool Hidden { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual NSCellStateValue State { get; set; }
		public virtual nint Tag { get; set; }
		public virtual NSImage Image { get; set; }
		public virtual NSMenu Submenu { get; set; }
		public virtual NSMenu Menu { get; internal set; }
		public virtual NSObject RepresentedObject { get; set; }

		internal void SendAction() => Activated?.Invoke(this, EventArgs.Empty);
	}

	public class NSMenu : NSObject
	{
		readonly List<NSMenuItem> items = new List<NSMenuItem>();

		public NSMenu() { }
		public NSMenu(string aTitle) { Title = aTitle; }

		public virtual string Title { get; set; } = "";
		public virtual NSMenuItem[] Items { get { lock (items) return items.ToArray(); } }
		public virtual nint Count { get { lock (items) return items.Count; } }
		public virtual bool AutoEnablesItems { get; set; } = true;

		public virtual void AddItem(NSMenuItem newItem) => InsertItem(newItem, Count);

		public virtual void InsertItem(NSMenuItem newItem, nint index)
		{
			// Unlike AppKit, this stub accepts an item that already belongs to a menu, where
			// AppKit throws. RemoveItem and RemoveAllItems here also leave each item's Menu set,
			// where AppKit sets it to null.
			lock (items) items.Insert((int)index, newItem);
			newItem.Menu = this;
		}

		public virtual void RemoveItem(NSMenuItem item) { lock (items) items.Remove(item); }
		public virtual void RemoveAllItems() { lock (items) items.Clear(); }
		public virtual NSMenuItem ItemAt(nint index) { lock (items) return index >= 0 && index < items.Count ? items[(int)index] : null; }
		public virtual NSMenuItem ItemWithTitle(string title) { lock (items) return items.FirstOrDefault(i => i.Title == title); }
		public virtual nint IndexOf(NSMenuItem item) { lock (items) return items.IndexOf(item); }

		/// <summary>Sends the item's action, as choosing it does: its Activated handlers run.</summary>
		public virtual void PerformActionForItem(nint index) => ItemAt(index)?.SendAction();

		/// <summary>No renderer: the menu is not drawn, so popping it up chooses nothing.</summary>
		public static void PopUpContextMenu(NSMenu menu, NSEvent theEvent, NSView view) { }
	}

	public class NSStatusBarButton : NSButton
	{
		internal NSStatusBarButton() { }
	}

	public class NSStatusItem : NSObject
	{
		internal NSStatusItem(NSStatusBar bar, nfloat length) { StatusBar = bar; Length = length; }

		public virtual NSStatusBar StatusBar { get; private set; }
		public virtual nfloat Length { get; set; }
		public virtual NSStatusBarButton Button { get; } = new NSStatusBarButton();
		public virtual NSMenu Menu { get; set; }
		public virtual bool HighlightMode { get; set; }
		public virtual bool Visible { get; set; } = true;

		/// <summary>Releasing the item takes it out of the status bar.</summary>
		protected override void Dispose(bool disposing)
		{
			StatusBar?.RemoveStatusItem(this);
			StatusBar = null;
			base.Dispose(disposing);
		}
	}

	public class NSStatusBar : NSObject
	{
		readonly List<NSStatusItem> items = new List<NSStatusItem>();

		NSStatusBar() { }

		public static NSStatusBar SystemStatusBar { get; } = new NSStatusBar();
		public virtual NSStatusItem CreateStatusItem(nfloat length)
		{
			var item = new NSStatusItem(this, length);
			lock (items) items.Add(item);
			return item;
		}

		public virtual NSStatusItem CreateStatusItem(NSStatusItemLength length) => CreateStatusItem((nfloat)(int)length);

		public virtual void RemoveStatusItem(NSStatusItem item) { lock (items) items.Remove(item); }

		internal void Clear() { lock (items) items.Clear(); }
	}

	/// <summary>
	/// The screens as MACBINDINGS_SCREEN lists them when asked ("WIDTHxHEIGHT", several separated by
	/// ",", side by side from the left; default 1440x900); the first is the main screen. The menu bar
	/// takes 24 points at the top.
	/// </summary>
	public class NSScreen : NSObject
	{
		NSScreen(CGRect frame) { Frame = frame; }

		/// <summary>
		/// In this stub it is always the first screen. In AppKit, MainScreen is the screen holding
		/// the key window, which need not be Screens[0].
		/// </summary>
		public static NSScreen MainScreen => Screens[0];

		public static NSScreen[] Screens
		{
			get
			{
				var screens = new List<NSScreen>();
				foreach (var s in (Environment.GetEnvironmentVariable("MACBINDINGS_SCREEN") ?? "").Split(',').Select(s => s.Split('x')))
					if (s.Length == 2 && int.TryParse(s[0], out var w) && int.TryParse(s[1], out var h))
						screens.Add(new NSScreen(new CGRect(screens.Sum(o => (double)o.Frame.Width), 0, w, h)));
				return screens.Count > 0 ? screens.ToArray() : new[] { new NSScreen(new CGRect(0, 0, 1440, 900)) };
			}
		}
		public virtual CGRect Frame { get; }
		/// <summary>
		/// Only the menu bar is taken off here. AppKit's VisibleFrame also leaves out the Dock.
		/// </summary>
		public virtual CGRect VisibleFrame => new CGRect(Frame.X, Frame.Y, Frame.Width, Frame.Height - 24);
	}

	public class NSRunningApplication : NSObject
	{
		readonly Process process;

		internal NSRunningApplication(Process process, string name, string bundleId, string executable)
		{
			this.process = process;
			LocalizedName = name;
			BundleIdentifier = bundleId;
			ExecutableUrl = NSUrl.FromFilename(executable);
		}

		public static NSRunningApplication CurrentApplication { get; } = new NSRunningApplication(Process.GetCurrentProcess(),
			System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name, null, Environment.ProcessPath);

		public virtual int ProcessIdentifier => process.Id;
		public virtual string LocalizedName { get; }
		public virtual string BundleIdentifier { get; }
		public virtual NSUrl ExecutableUrl { get; }
		public virtual bool Terminated => process.HasExited;
		/// <summary>
		/// The process is killed at once and the result is always true. In AppKit, Terminate asks
		/// the application to quit and ForceTerminate kills it.
		/// </summary>
		public virtual bool Terminate() { if (!process.HasExited) process.Kill(); return true; }

		/// <summary>The running applications (NSWorkspace.RunningApplications) with this bundle identifier.</summary>
		public static NSRunningApplication[] GetRunningApplications(string bundleIdentifier)
			=> NSWorkspace.SharedWorkspace.RunningApplications.Where(a => a.BundleIdentifier == bundleIdentifier).ToArray();

		/// <summary>Brings a running application to the front (NSWorkspace.FrontmostApplication).</summary>
		public virtual bool Activate(NSApplicationActivationOptions options)
		{
			if (Terminated)
				return false;
			NSWorkspace.SharedWorkspace.FrontmostApplication = this;
			return true;
		}
	}

	[Flags]
	public enum NSApplicationActivationOptions : ulong
	{
		ActivateAllWindows = 1,
		ActivateIgnoringOtherWindows = 2,
	}

	/// <summary>
	/// Finds and opens applications and files. An application's bundle identifier resolves through
	/// MACBINDINGS_APPS ("id=/path/Name.app;id2=/path"); opening a .app bundle starts its
	/// Contents/MacOS executable (Info.plist CFBundleExecutable), opening an executable file starts
	/// it, opening a web address starts $BROWSER with it.
	/// </summary>
	public class NSWorkspace : NSObject
	{
		readonly List<NSRunningApplication> launched = new List<NSRunningApplication>();

		NSWorkspace() { }

		public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();

		/// <summary>The application in front: this one until another is activated.</summary>
		public virtual NSRunningApplication FrontmostApplication { get; internal set; } = NSRunningApplication.CurrentApplication;

		public virtual NSUrl UrlForApplication(string bundleIdentifier)
		{
			var path = (Environment.GetEnvironmentVariable("MACBINDINGS_APPS") ?? "").Split(';')
				.Select(e => e.Split('=', 2)).Where(kv => kv.Length == 2 && kv[0].Trim() == bundleIdentifier)
				.Select(kv => kv[1].Trim()).FirstOrDefault();
			return path != null && (Directory.Exists(path) || File.Exists(path)) ? NSUrl.FromFilename(path) : null;
		}

		/// <summary>The running applications in launch order: this one, then the ones this workspace started (while they run).</summary>
		public virtual NSRunningApplication[] RunningApplications
		{
			get
			{
				lock (launched)
				{
					launched.RemoveAll(a => a.Terminated);
					return launched.Prepend(NSRunningApplication.CurrentApplication).ToArray();
				}
			}
		}

		public virtual bool OpenUrl(NSUrl url)
		{
			ProcessStartInfo start;
			string name, bundleId = null;
			if (!url.IsFileUrl)
			{
				var browser = Environment.GetEnvironmentVariable("BROWSER");
				if (string.IsNullOrEmpty(browser))
					return false;
				start = new ProcessStartInfo(browser) { ArgumentList = { url.AbsoluteString } };
				name = Path.GetFileName(browser);
			}
			else
			{
				var path = url.Path.TrimEnd('/');
				if (Directory.Exists(path) && path.EndsWith(".app", StringComparison.Ordinal))
				{
					var info = NSDictionary.FromFile(Path.Combine(path, "Contents", "Info.plist"));
					var exe = info?["CFBundleExecutable"]?.ToString() ?? Path.GetFileNameWithoutExtension(path);
					name = info?["CFBundleName"]?.ToString() ?? Path.GetFileNameWithoutExtension(path);
					bundleId = info?["CFBundleIdentifier"]?.ToString();
					start = new ProcessStartInfo(Path.Combine(path, "Contents", "MacOS", exe));
				}
				else if (File.Exists(path) && !OperatingSystem.IsWindows() && (File.GetUnixFileMode(path) & UnixFileMode.UserExecute) != 0)
				{
					name = Path.GetFileNameWithoutExtension(path);
					start = new ProcessStartInfo(path);
				}
				else
					return false;
				start.WorkingDirectory = Path.GetDirectoryName(start.FileName);
			}
			start.UseShellExecute = false;
			var p = Process.Start(start);
			lock (launched) launched.Add(new NSRunningApplication(p, name, bundleId, start.FileName));
			return true;
		}
	}
}
