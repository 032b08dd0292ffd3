// Stand-in for the macOS bindings (CoreText): plain, no renderer; text is kept, nothing is drawn or measured.
using System;
using CoreGraphics;
using Foundation;

namespace CoreText
{
	public class CTFont : NSObject
	{
		public CTFont(string name, nfloat size) { FamilyName = name; Size = size; }
		public string FamilyName { get; }
		public nfloat Size { get; }
	}

	public class CTStringAttributes
	{
		public bool ForegroundColorFromContext { get; set; }
		public CTFont Font { get; set; }
	}

	public class CTLine : IDisposable
	{
		public CTLine(NSAttributedString value) { Text = value; }
		internal NSAttributedString Text { get; }
		/// <summary>No renderer lays out glyphs, so the line has no image bounds.</summary>
		public CGRect GetImageBounds(CGContext context) => CGRect.Empty;
		public void Draw(CGContext context) { }
		public void Dispose() { }
	}
}

namespace Foundation
{
	public class NSAttributedString : NSObject
	{
		public NSAttributedString(string str) { Value = str ?? ""; }
		public NSAttributedString(string str, CoreText.CTStringAttributes attributes) { Value = str ?? ""; Attributes = attributes; }
		public string Value { get; }
		internal CoreText.CTStringAttributes Attributes { get; }
		public override string Description => Value;
	}
}
