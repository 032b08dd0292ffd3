// Stand-in for the macOS bindings (CoreFoundation): plain, no renderer; a run-loop source ties an event tap to the main loop.
using System;
using Foundation;
using ObjCRuntime;

namespace CoreFoundation
{
	public class CFMachPort : INativeObject, IDisposable
	{
		internal CFMachPort() { Handle = Runtime.Register(this, IntPtr.Zero); }
		public IntPtr Handle { get; }
		internal bool TapEnabled = true;
		internal CFRunLoop RunLoop;
		public bool IsValid { get; private set; } = true;
		public void Invalidate() => IsValid = false;
		public CFRunLoopSource CreateRunLoopSource() => new CFRunLoopSource(this);
		public void Dispose() => Invalidate();
	}

	public class CFRunLoopSource : INativeObject, IDisposable
	{
		internal CFRunLoopSource(CFMachPort port) { Port = port; Handle = Runtime.Register(this, IntPtr.Zero); }
		public IntPtr Handle { get; }
		internal CFMachPort Port { get; }
		public void Dispose() { }
	}

	/// <summary>Only the main run loop: the one NSApplication.Main runs.</summary>
	public class CFRunLoop : INativeObject
	{
		CFRunLoop() { Handle = Runtime.Register(this, IntPtr.Zero); }
		public IntPtr Handle { get; }
		public static NSString ModeDefault { get; } = new NSString("kCFRunLoopDefaultMode");
		public static NSString ModeCommon { get; } = new NSString("kCFRunLoopCommonModes");
		public static CFRunLoop Main { get; } = new CFRunLoop();
		public void AddSource(CFRunLoopSource source, NSString mode) => source.Port.RunLoop = this;
		public void RemoveSource(CFRunLoopSource source, NSString mode) => source.Port.RunLoop = null;
	}
}
