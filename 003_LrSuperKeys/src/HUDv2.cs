/*
 * Part of the HUD panel built on FaderPanel. OnDraw picks one of three drawing styles by the
 * HUDStyle setting and hands it the current values; the mouse handlers are overridden here too.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace LrSuperKeys
{
	public partial class HUDv2 : FaderPanel
	{
		/// <summary>
		/// Nothing is drawn while the values are null, and nothing for a style other than these
		/// three. Indicator uses _hudStyle1, HSLColorZone uses _hudStyle2, and Classic uses
		/// _hudStyle3.
		/// </summary>
		void OnDraw(CGContext ctx)
		{
			// draw all
			if (_hudValues != null)
			{
				if (HUDStyle == HUDStyles.Indicator)
				{
					_hudStyle1.Draw(ctx, _hudValues);
				}
				else if (HUDStyle == HUDStyles.HSLColorZone)
				{
					_hudStyle2.Draw(ctx, _hudValues);
				}
				else if (HUDStyle == HUDStyles.Classic)
				{
					_hudStyle3.Draw(ctx, _hudValues);
				}
			}
		}

		public void RefreshView(string LrParam, string LrParamDescription, string LrValue, NSColor HUDcolor, double minValue, int maxValue)
		{
		}

		// create a new HUD values object
		public void UpdateHUDValues()
		{
		}

		public override void MouseMoved(NSEvent theEvent)
		{
		}

		public override void MouseDown(NSEvent theEvent)
		{
		}

		public override void MouseEntered(NSEvent theEvent)
		{
		}

		public override void MouseExited(NSEvent theEvent)
		{
		}

		public override void MouseDragged(NSEvent theEvent)
		{
		}

		public override void MouseUp(NSEvent theEvent)
		{
		}
	}
}
