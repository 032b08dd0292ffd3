// Stand-in for the macOS bindings (Foundation bundles, dictionaries, arrays, defaults): plain, no renderer; property lists are read from and written to their files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Foundation
{
	/// <summary>The program's bundle: the folder the program runs from.</summary>
	public class NSBundle : NSObject
	{
		NSBundle(string path) { BundlePath = path; }
		/// <summary>
		/// The bundle is the folder holding the program's assemblies, and resources are looked up
		/// there directly. This differs from a macOS app bundle, whose resources sit under
		/// Contents/Resources.
		/// </summary>
		public static NSBundle MainBundle { get; } = new NSBundle(AppContext.BaseDirectory.TrimEnd('/'));
		public string BundlePath { get; }
		public string ResourcePath => BundlePath;
		public string PathForResource(string name, string ofType)
		{
			var p = Path.Combine(ResourcePath, string.IsNullOrEmpty(ofType) ? name : name + "." + ofType);
			return File.Exists(p) ? p : null;
		}
	}

	public class NSNumber : NSObject
	{
		readonly object value;
		internal bool IsBool => value is bool;
		public NSNumber(bool v) { value = v; }
		public NSNumber(long v) { value = v; }
		public NSNumber(double v) { value = v; }
		public bool BoolValue => Convert.ToBoolean(value);
		public double DoubleValue => Convert.ToDouble(value);
		public override string Description => value is bool b ? (b ? "1" : "0") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	public class NSArray : NSObject, IEnumerable<NSObject>
	{
		protected readonly List<NSObject> items = new List<NSObject>();
		public NSArray() { }
		internal NSArray(IEnumerable<NSObject> objects) { items.AddRange(objects); }
		public nuint Count => (nuint)items.Count;
		public IEnumerator<NSObject> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		public T GetItem<T>(nuint index) where T : NSObject => (T)items[(int)index];
	}

	public class NSMutableArray : NSArray
	{
		public NSMutableArray() { }
		public void Add(NSObject obj) => items.Add(obj);
	}

	public class NSDictionary : NSObject, IEnumerable<KeyValuePair<NSObject, NSObject>>
	{
		protected readonly Dictionary<NSObject, NSObject> items = new Dictionary<NSObject, NSObject>();

		public NSDictionary() { }

		public nuint Count => (nuint)items.Count;
		public NSObject this[NSObject key] => key != null && items.TryGetValue(key, out var v) ? v : null;
		public NSObject this[string key] => this[(NSObject)new NSString(key)];
		public NSObject[] Keys => items.Keys.ToArray();
		public bool ContainsKey(NSObject key) => items.ContainsKey(key);
		public IEnumerator<KeyValuePair<NSObject, NSObject>> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		/// <summary>Reads an XML property list whose top is a dictionary; null when the file is missing or not one.</summary>
		public static NSDictionary FromFile(string path)
		{
			if (!File.Exists(path))
				return null;
			try
			{
				var top = XDocument.Load(path).Root?.Elements().FirstOrDefault();
				return top?.Name == "dict" ? (NSDictionary)PList.Read(top) : null;
			}
			catch (System.Xml.XmlException)
			{
				return null;
			}
		}

		internal void Set(NSObject key, NSObject value) => items[key] = value;
	}

	public class NSMutableDictionary : NSDictionary
	{
		public void SetValueForKey(NSObject value, NSString key) => Set(key, value);
	}

	/// <summary>XML property lists.</summary>
	internal static class PList
	{
		internal static NSObject Read(XElement e)
		{
			switch (e.Name.LocalName)
			{
				case "dict":
					var d = new NSMutableDictionary();
					var kids = e.Elements().ToList();
					for (int i = 0; i + 1 < kids.Count; i += 2)
						d.Set(new NSString(kids[i].Value), Read(kids[i + 1]));
					return d;
				case "array": return new NSArray(e.Elements().Select(Read));
				case "true": return new NSNumber(true);
				case "false": return new NSNumber(false);
				case "integer": return new NSNumber(long.Parse(e.Value, System.Globalization.CultureInfo.InvariantCulture));
				case "real": return new NSNumber(double.Parse(e.Value, System.Globalization.CultureInfo.InvariantCulture));
				default: return new NSString(e.Value);
			}
		}

		internal static XElement Write(NSObject o)
		{
			switch (o)
			{
				case NSDictionary d:
					return new XElement("dict", d.SelectMany(kv => new[] { new XElement("key", kv.Key.ToString()), Write(kv.Value) }));
				case NSArray a: return new XElement("array", a.Select(Write));
				case NSNumber n when n.IsBool: return new XElement(n.BoolValue ? "true" : "false");
				// Every non-boolean number is written as real, so an integer stored through this
				// class would come back as a double. Property lists also have an integer type.
				case NSNumber n: return new XElement("real", n.Description);
				default: return new XElement("string", o?.ToString() ?? "");
			}
		}
	}

	/// <summary>The user's defaults, kept in a property-list file under the user's application-data folder.</summary>
	public class NSUserDefaults : NSObject
	{
		readonly string file;
		readonly NSMutableDictionary values;

		NSUserDefaults(string file)
		{
			this.file = file;
			values = NSDictionary.FromFile(file) as NSMutableDictionary ?? new NSMutableDictionary();
		}

		public static NSUserDefaults StandardUserDefaults { get; } = new NSUserDefaults(Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create),
			(System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "app") + ".defaults.plist"));

		public bool BoolForKey(string defaultName) => values[defaultName] is NSNumber n && n.BoolValue;

		public string StringForKey(string defaultName) => values[defaultName] as NSString;

		public void SetBool(bool value, string defaultName) => Store(new NSNumber(value), defaultName);

		public void SetString(string value, string defaultName) => Store(new NSString(value), defaultName);

		void Store(NSObject value, string defaultName)
		{
			lock (values)
			{
				values.Set(new NSString(defaultName), value);
				// Each set rewrites the whole XML file at once. The real NSUserDefaults keeps
				// values in the user's preferences domain and writes them later, in binary form.
				new XDocument(new XElement("plist", new XAttribute("version", "1.0"), PList.Write(values))).Save(file);
			}
		}
	}
}
