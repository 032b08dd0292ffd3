using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace LrSuperKeys
{
	[Register("ClipViewFlipped")]
	public class ClipViewFlipped : NSClipView
	{
		public ClipViewFlipped(CGRect rect) : base(rect)
		{
		}

		/// <summary>
		/// Needed when the view is created from a NIB or storyboard archive.
		/// </summary>
		public ClipViewFlipped(NSCoder coder) : base(coder)
		{
		}

		// If implementing Initialize and InitWithCoder requires that your
		// view have an associated NIB then an NSCoder must be exposed in
		// the constructor.
		public ClipViewFlipped(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Flipped so content laid out in this clip view starts at the top rather than the bottom.
		/// </summary>
		public override bool IsFlipped => true;
	}
}
