using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace LrSuperKeys
{
    /// <summary>
    /// Panel menu entry with a marker that shows the active state; Clicked is raised for the owner.
    /// </summary>
    public class MenuButton : NSView
    {
        public delegate void ClickedDelegate(Object Sender);
        public ClickedDelegate Clicked;

        private NSView marker;
        private int markerWidth;
        private NSTextField text;
        private int fontSize;

        private Boolean _Active;
        public Boolean Active
        {
            set
            {
                _Active = value;

                // The marker shows only while active; the text colour is the same in both states.
                marker.Hidden = (value == false);
                text.TextColor = NSColor.White;
                // Asks for a redraw so the marker change appears.
                NeedsDisplay = true;
            }
        }

        public string Value
        {
            get { return text.StringValue; }
        }

        public MenuButton(string title, int x, int y, int width, int height, String icon)
        {
        }

        public override void ViewWillDraw()
        {
        }

        public override void MouseDown(NSEvent theEvent)
        {
        }

        public override void MouseUp(NSEvent theEvent)
        {
        }

        public override void MouseEntered(NSEvent theEvent)
        {
        }

        public override void MouseExited(NSEvent theEvent)
        {
        }
    }
}
