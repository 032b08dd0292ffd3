/*
 * A clickable side-menu entry drawn as a layer-backed view. It has a coloured marker strip at its
 * left edge and a white, non-editable title to the strip's right. Hovering tints the background
 * through a tracking area. Releasing the mouse raises Clicked with the button as sender. Setting
 * Active shows or hides the marker and asks for a redraw.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace LrSuperKeys
{
    public class MenuButton : NSView
    {
        public delegate void ClickedDelegate(Object Sender);
        /// <summary>
        /// A plain delegate field, so it may be null; MouseUp checks before calling it.
        /// </summary>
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

                // The marker is visible exactly when the button is active.
                marker.Hidden = !value;
                text.TextColor = NSColor.White;
                NeedsDisplay = true;
            }
        }

        public string Value
        {
            get { return text.StringValue; }
        }

        /// <summary>
        /// The marker is a strip at the left edge; the title sits to its right.
        /// </summary>
        public MenuButton(string title, int x, int y, int width, int height, String icon)
        {
            Frame = new CGRect(x, y, width, height);
            markerWidth = Globals.MenuButton.MarkerWidth;
            fontSize = Globals.MenuButton.FontSize;
            // The layer must exist because MouseEntered and MouseExited set Layer.BackgroundColor.
            WantsLayer = true;

            marker = new NSView(new CGRect(0, 0, markerWidth, height)) { WantsLayer = true, Hidden = true };
            marker.Layer.BackgroundColor = AppColors.HighlightColor.CGColor;
            AddSubview(marker);

            // The title begins three marker widths from the left. For example, a marker width of 4
            // puts the title at x = 12 with width - 12 of room.
            text = new NSTextField(new CGRect(markerWidth * 3, 0, width - markerWidth * 3, height))
            {
                StringValue = title,
                Editable = false,
                Selectable = false,
                Bezeled = false,
                DrawsBackground = false,
                Font = NSFont.SystemFontOfSize(fontSize),
                TextColor = NSColor.White
            };
            AddSubview(text);

            // The tracking area covers the bounds as they are at construction and reports only
            // while the app's window is key; this view receives the enter and exit events.
            AddTrackingArea(new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveInKeyWindow, this, null));
        }

        public override void ViewWillDraw()
        {
        }

        public override void MouseDown(NSEvent theEvent)
        {
        }

        public override void MouseUp(NSEvent theEvent)
        {
            // The click fires on mouse up, not mouse down.
            Clicked?.Invoke(this);
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            Layer.BackgroundColor = AppColors.CGActiveButtonColor;
        }

        public override void MouseExited(NSEvent theEvent)
        {
            Layer.BackgroundColor = AppColors.CGClear;
        }
    }
}
