/*
 * Holds the app's shared palette as static fields, which the static constructor fills once before
 * any of them is first read. Each NSColor is built from 0–255 channel values divided by 255.0f.
 * Where layers need Core Graphics colors, the CG field is taken from the matching NSColor. The
 * three Subtle colors exist only in CGColor form.
 */
using AppKit;
using CoreGraphics;
using ObjCRuntime;


public struct AppColors
{
	public static NSColor NormalMenuTextColor;
	public static NSColor TextColorDisabled;

	public static NSColor BackgroundColor;
	public static CGColor CGBackgroundColor;

	public static NSColor HighlightColor;

	public static NSColor ActiveButtonColor;
	public static CGColor CGActiveButtonColor;

	public static NSColor TextColor;

	public static NSColor Clear;
	public static CGColor CGClear;

	public static NSColor HeaderBackgroundColor;
	public static CGColor CGHeaderBackgroundColor;

	public static CGColor SubtleRed, SubtleGreen, SubtleYellow;

	static AppColors()
	{
		NormalMenuTextColor = NSColor.White;        // white
		// Channels are floats from 0 to 1, so 50 / 255.0f is about 0.196. The float divisor stops
		// the division from truncating to 0.
		TextColorDisabled = NSColor.FromRgba(50 / 255.0f, 50 / 255.0f, 50 / 255.0f, 1);

		BackgroundColor = NSColor.FromRgba(48 / 255.0f, 48 / 255.0f, 48 / 255.0f, 1);
		CGBackgroundColor = BackgroundColor.CGColor;

		HighlightColor = NSColor.FromRgba(0 / 255.0f, 124 / 255.0f, 196 / 255.0f, 1); // light blue

		ActiveButtonColor = NSColor.FromRgba(29 / 255.0f, 29 / 255.0f, 29 / 255.0f, 1);   // dark gray
		CGActiveButtonColor = ActiveButtonColor.CGColor;

		TextColor = NSColor.FromRgba(203 / 255.0f, 203 / 255.0f, 203 / 255.0f, 1);   // gray

		// Alpha 0 makes this color fully transparent, whatever its blue channel is.
		Clear = NSColor.FromRgba(0 / 255.0f, 0 / 255.0f, 255 / 255.0f, 0 / 255.0f);
		CGClear = Clear.CGColor;


		HeaderBackgroundColor = NSColor.FromRgba(38 / 255.0f, 38 / 255.0f, 38 / 255.0f, 1);   //dark gray
		CGHeaderBackgroundColor = HeaderBackgroundColor.CGColor;

		SubtleRed = NSColor.FromRgba(90 / 255.0f, 17 / 255.0f, 17 / 255.0f, 1).CGColor;       // red
		SubtleGreen = NSColor.FromRgba(17 / 255.0f, 90 / 255.0f, 17 / 255.0f, 1).CGColor; // green 
		SubtleYellow = NSColor.FromRgba(90 / 255.0f, 90 / 255.0f, 17 / 255.0f, 1).CGColor;   // yellow/orange
	}
}
