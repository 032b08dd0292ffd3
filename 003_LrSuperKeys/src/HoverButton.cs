/*
 * A button that changes its button type as the pointer enters and leaves it, using a tracking area
 * that it rebuilds whenever AppKit updates tracking areas. The constructors set its size,
 * alternate title, alternate image and tooltip. The preset and tool setters only store their
 * values.
 */
using System;
using AppKit;
using CoreGraphics;

namespace LrSuperKeys
{
    public class HoverButton : NSButton
    {
        public NSView ParentView;
        public NSStackView GroupView;

        private string _fullPresetPath;
        private string _toolName;
        private string _subToolName;
        private string _maskingOption;
        public Action anAction;

        public string FullPresetPath
        {
            set
            {
                _fullPresetPath = value;
            }
        }

        public string ToolName
        {
            set
            {
                _toolName = value;
            }
        }

        public string SubToolName
        {
            set
            {
                _subToolName = value;
            }
        }

        public string MaskingOption
        {
            set
            {
                _maskingOption = value;
            }
        }


        #region Constructors
        public HoverButton()
        {
        }

        public HoverButton(int width, int height, string fileName, string toolTip, string imageFileName)
        {
            base.SetFrameSize(new CGSize(width, height));
            base.AlternateTitle = fileName;
            base.AlternateImage = NSImage.ImageNamed(imageFileName);

			// Flexible margins plus sizable width and height let the button stretch and move with
			// its superview when that resizes. Only the size-based constructor sets this.
			this.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxXMargin;
			this.AutoresizingMask |= NSViewResizingMask.MinYMargin | NSViewResizingMask.MaxYMargin;
			this.AutoresizingMask |= NSViewResizingMask.WidthSizable;
			this.AutoresizingMask |= NSViewResizingMask.HeightSizable;

			base.ToolTip = toolTip;
        }

        public HoverButton(CGRect rect, string fileName, string toolTip, string imageFileName)
        {
            base.Frame = rect;
            base.AlternateTitle = fileName;
            // NSImage.ImageNamed returns null when no image of that name is found, and the button
            // is then left with no alternate image.
            base.AlternateImage = NSImage.ImageNamed(imageFileName);
            base.ToolTip = toolTip;
        }

        #endregion

        NSTrackingArea trackingArea;

        public override void UpdateTrackingAreas()
        {
            base.UpdateTrackingAreas();

            // The area added on the previous update is replaced, so only one is ever tracked.
            if (trackingArea != null)
                this.RemoveTrackingArea(trackingArea);
            // InVisibleRect makes the area follow the visible part of the button, so the Bounds
            // passed here are not relied on. ActiveInKeyWindow limits the enter and exit events to
            // times when the button's window is key.
            trackingArea = new NSTrackingArea(this.Bounds, (NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveInKeyWindow | NSTrackingAreaOptions.InVisibleRect), this, null);
            this.AddTrackingArea(trackingArea);

        }

        public override void MouseEntered(NSEvent theEvent)
        {
            // With MomentaryChange the button shows its alternate title and image while it is held
            // down. Leaving the button sets it back to Switch.
            base.SetButtonType(NSButtonType.MomentaryChange);
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.SetButtonType(NSButtonType.Switch);
        }
    }
}
