// Stand-in for the macOS bindings (ObjCRuntime): plain, no renderer; handles are numbers kept in a table.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace ObjCRuntime
{
	public interface INativeObject
	{
		IntPtr Handle { get; }
	}

	/// <summary>An Objective-C selector: only its name.</summary>
	public class Selector
	{
		public Selector(string name) { Name = name; }
		public string Name { get; }
		public override string ToString() => Name;
	}

	/// <summary>Handles of the stand-in objects: each object gets a number, the table maps it back.</summary>
	public static class Runtime
	{
		static long next = 0x10000;
		static readonly ConcurrentDictionary<IntPtr, WeakReference<object>> table = new ConcurrentDictionary<IntPtr, WeakReference<object>>();

		internal static IntPtr NewHandle() => new IntPtr(Interlocked.Add(ref next, 16));

		internal static IntPtr Register(object obj, IntPtr handle)
		{
			if (handle == IntPtr.Zero)
				handle = NewHandle();
			table[handle] = new WeakReference<object>(obj);
			return handle;
		}

		internal static void Unregister(IntPtr handle) => table.TryRemove(handle, out _);

		internal static object Lookup(IntPtr handle)
			=> handle != IntPtr.Zero && table.TryGetValue(handle, out var w) && w.TryGetTarget(out var o) ? o : null;
	}
}
