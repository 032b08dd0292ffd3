// Stand-in for the macOS bindings (Foundation): plain, no renderer; objects keep what is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObjCRuntime;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute() { }
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, bool isWrapper) { Name = name; IsWrapper = isWrapper; }
		public string Name { get; set; }
		public bool IsWrapper { get; set; }
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute() { }
		public ExportAttribute(string selector) { Selector = selector; }
		public string Selector { get; set; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class OutletAttribute : ExportAttribute
	{
		public OutletAttribute() { }
		public OutletAttribute(string name) : base(name) { }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ActionAttribute : ExportAttribute
	{
		public ActionAttribute() { }
		public ActionAttribute(string selector) : base(selector) { }
	}

	public class NSObject : INativeObject, IDisposable
	{
		IntPtr handle;

		public NSObject() { handle = Runtime.Register(this, IntPtr.Zero); }

		/// <summary>The handle an object was created with (a nib load gives a new one).</summary>
		protected internal NSObject(IntPtr handle) { this.handle = Runtime.Register(this, handle); }

		public IntPtr Handle => handle;

		/// <summary>
		/// Description gives only the type name here. The Objective-C description also shows the
		/// object's address.
		/// </summary>
		public virtual string Description => GetType().Name;
		public virtual string DebugDescription => Description;
		public override string ToString() => Description;

		/// <summary>Called once a nib or storyboard has made the object and set its outlets.</summary>
		public virtual void AwakeFromNib() { }

		public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);
		public void InvokeOnMainThread(Action action) => MainLoop.Send(action);

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (handle != IntPtr.Zero)
				Runtime.Unregister(handle);
			handle = IntPtr.Zero;
		}
	}

	public class NSCoder : NSObject
	{
	}

	public class NSNotification : NSObject
	{
		public NSNotification(string name, NSObject obj) { Name = name; Object = obj; }
		public string Name { get; }
		public NSObject Object { get; }
	}

	public class NSString : NSObject
	{
		readonly string value;
		public NSString(string value) { this.value = value ?? ""; }
		public override string Description => value;
		public static implicit operator string(NSString s) => s?.value;
		public static explicit operator NSString(string s) => s == null ? null : new NSString(s);
		public override bool Equals(object obj) => obj is NSString o && o.value == value;
		public override int GetHashCode() => value.GetHashCode();
	}

	/// <summary>A file or web address.</summary>
	public class NSUrl : NSObject
	{
		readonly Uri uri;

		public NSUrl(string urlString) { uri = new Uri(urlString, UriKind.RelativeOrAbsolute); }

		public static NSUrl FromFilename(string path) => new NSUrl(new Uri(System.IO.Path.GetFullPath(path)).AbsoluteUri);

		public string AbsoluteString => uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.OriginalString;
		public bool IsFileUrl => uri.IsAbsoluteUri && uri.IsFile;
		public string Path => uri.IsAbsoluteUri ? (uri.IsFile ? uri.LocalPath : uri.AbsolutePath) : uri.OriginalString;

		public NSUrl Append(string pathComponent, bool isDirectory)
		{
			var p = System.IO.Path.Combine(Path, pathComponent);
			if (isDirectory && !p.EndsWith("/")) p += "/";
			return IsFileUrl ? FromFilename(p) : new NSUrl(new Uri(uri, p).AbsoluteUri);
		}

		public override string Description => AbsoluteString;
	}
}
