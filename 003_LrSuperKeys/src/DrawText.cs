using Foundation;
using AppKit;
using CoreGraphics;
using CoreText;

namespace LrSuperKeys
{
	public static class DrawText
	{
		private static NSColor defaultTextColor = NSColor.White;

		/// <summary>
		/// Centres the text horizontally on centerPosition.X and nudges the baseline down by a
		/// third of the font size so it sits roughly centred vertically.
		/// </summary>
		public static void CenterText(CGContext ctx, string text, CGPoint centerPosition, int fontSize, NSColor textColor)
		{
			// Create an attributed string with our text and font
			NSAttributedString attString = new NSAttributedString(text, new CTStringAttributes
			{
				ForegroundColorFromContext = true,
				Font = new CTFont("Helvetica", fontSize)
			});

			// Draw the text in the context
			using (CTLine line = new CTLine(attString))
			{
				// Measuring image bounds needs the context, so the width reflects the rendered
				// glyphs rather than the advance width.
				CGRect textRect = line.GetImageBounds(ctx);
				// ForegroundColorFromContext makes the line take this fill colour instead of a
				// colour stored in the attributed string.
				ctx.SetFillColor(textColor.CGColor);
				// Example: width 60 at X 100 starts at 70; fontSize 12 adds 4 (integer division)
				// to Y.
				ctx.TextPosition = new CGPoint((centerPosition.X - (textRect.Width / 2)), (centerPosition.Y + (fontSize / 3)));
				line.Draw(ctx);
			}
		}

		public static void LeftCenterText(CGContext ctx, string text, CGPoint position, int fontSize, NSColor textColor)
		{
			// Create an attributed string with our text and font
			NSAttributedString attString = new NSAttributedString(text, new CTStringAttributes
			{
				ForegroundColorFromContext = true,
				Font = new CTFont("Helvetica", fontSize)
			});

			// Draw the text in the context
			using (CTLine line = new CTLine(attString))
			{
				CGRect textRect = line.GetImageBounds(ctx);
				ctx.SetFillColor(textColor.CGColor);
				// The baseline is set half the glyph height below the given Y, so the text is
				// vertically centred on that Y.
				ctx.TextPosition = new CGPoint(position.X, position.Y + textRect.Height/2);
				line.Draw(ctx);
			}
		}
		public static void RightCenterText(CGContext ctx, string text, CGPoint position, int fontSize, NSColor textColor)
		{
			// Create an attributed string with our text and font
			NSAttributedString attString = new NSAttributedString(text, new CTStringAttributes
			{
				ForegroundColorFromContext = true,
				Font = new CTFont("Helvetica", fontSize)
			});

			// Draw the text in the context
			using (CTLine line = new CTLine(attString))
			{
				CGRect textRect = line.GetImageBounds(ctx);
				ctx.SetFillColor(textColor.CGColor);
				// Right-aligns by starting the text one measured width to the left of position.X.
				ctx.TextPosition = new CGPoint(position.X - textRect.Width, position.Y + textRect.Height / 2);
				line.Draw(ctx);
			}
		}
	}
}
