/*
 * A FaderPanel subclass for the HUD. It takes its controls through write-only properties and
 * overrides the mouse handlers. Fading and the timer come from FaderPanel.
 */
using System.Data.Common;
using AppKit;
using CoreGraphics;

namespace LrSuperKeys
{
	public class HUDWindow : FaderPanel
	{
		public NSButton ClickMeButton
		{
			set
			{
                // Each assignment adds another handler, so setting the same button twice attaches
                // it twice.
                value.Activated += (sender, e) =>
                {
                };
            }
		}

        public NSTextField ParameterLabel
        {
            set
            {
            }
        }

        public NSTextField ParamValueLabel
        {
			set
			{
			}
		}

		public NSView ParamValueBar
		{
			set
			{
			}
		}

		public override void MouseDown(NSEvent theEvent)
		{
			// Keeps FaderPanel's MouseDown, which writes each sibling of the content view to the
			// console.
			base.MouseDown(theEvent);
		}

		public override void Center()
		{
		}


		public override void AwakeFromNib()
		{
		}



        public void UpdateHUD(string LrParam, string LrParamDescription, string LrValue, CGColor HUDcolor, decimal minValue, int maxValue)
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
