using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using LrSuperKeys;

namespace LrSuperKeys
{
    [Register("DragStackView")]
    public partial class DragStackView : NSStackView
    {

        /// <summary>
        /// A stack view whose subviews can be rearranged by dragging; the new order is reported
        /// through OrderChanged on mouse-up.
        /// </summary>
        private bool isEnabled;

        private NSView prevView;

        public event OrderChangedHandler OrderChanged;

        private CGColor prevBGColor;

        #region Constructors
        public DragStackView()
        {
        }

        public DragStackView(CGRect rect)
        {
            Frame = rect;
            // The drag highlight is drawn on the layer.
            WantsLayer = true;
        }

        public DragStackView(Foundation.NSCoder coder) : base(coder)
        {
        }

        public DragStackView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Highlight group to drag
        /// </summary>
        /// <param name="theEvent"></param>
        public override void MouseDown(NSEvent theEvent)
        {
            // The background is saved here so MouseUp can restore it after the drag highlight.
            prevBGColor = this.Layer.BackgroundColor;
            this.Layer.BackgroundColor = NSColor.FromRgba(0.0f, 0.0f, 1.0f, 0.5f).CGColor;
        }

        /// <summary>
        /// Reorder subviews based on relative location
        /// </summary>
        /// <param name="theEvent"></param>
        public override void MouseDragged(NSEvent theEvent)
        {
            // HitTest takes a point in the superview's coordinates.
            this.reorder(this.HitTest(this.Superview.ConvertPointFromView(theEvent.LocationInWindow, null)), theEvent);
        }

        public override void MouseUp(NSEvent theEvent)
        {
            //fire off the orderChanged event.
            this.Layer.BackgroundColor = prevBGColor;

            // get the orderedSubviews correctly - organize - update variables
            this.Organize();
            // Throws if nothing has subscribed, because the event is raised without a null check.
            OrderChanged();
        }

        /// <summary>
        /// Reorders the subviews (buttons) in the stackview as necessary.
        /// </summary>
        /// <param name="view"></param>
        /// <param name="theEvent"></param>
        private void reorder(NSView view, NSEvent theEvent)
        {
            var i = 0;
            // The pointer is outside this view: nothing to reorder.
            if (view == null)
                return;
            // The subviews' frames are in this view's coordinates.
            var location = this.ConvertPointFromView(theEvent.LocationInWindow, null);

            //check the group drag view
            //for each "row" of grouped views, ignore the stackitem itself.
            foreach (NSView aView in this.Subviews)
            {
                // This branch swaps frame origins only for plain views. Items with the "StackItem"
                // identifier are handled by the second branch.
                if ((aView.Identifier != "StackItem") && (aView.Frame.Contains(location)) && (aView != view) && (view.Identifier != "StackItem"))
                {

                    if (this.prevView != null)
                    {
                        this.prevView.SetFrameOrigin(new CGPoint(view.Frame.Location.X, view.Frame.Location.Y));
                    }

                    aView.SetFrameOrigin(new CGPoint(view.Frame.Location.X, view.Frame.Location.Y));

                    this.prevView = view;
                    break;
                }

                // The bound i < count - 1 keeps Subviews[i + 1] within range.
                if ((aView.Identifier != "StackItem") && (aView.Frame.Contains(location)) && (aView != view) && (view.Identifier == "StackItem") && (i < Subviews.GetLength(0) - 1))
                {
                    view.ReplaceSubviewWith(Subviews[i + 1], Subviews[i]);
                    if (this.prevView != null)
                    {
                        this.prevView.SetFrameOrigin(new CGPoint(view.Frame.Location.X, view.Frame.Location.Y));
                    }

                    Subviews[i].SetFrameOrigin(new CGPoint(view.Frame.Location.X, view.Frame.Location.Y));

                    this.prevView = view;
                    break;
                }

                i++;
            }
        }
        /// <summary>
        /// Puts the subviews in the order they now stand in.
        /// </summary>
        private void Organize()
        {
            // Top first: a vertical stack's first row has the greatest Y, a horizontal one's the least X.
            var ordered = ArrangedSubviews.OrderBy(v => Orientation == NSUserInterfaceLayoutOrientation.Vertical ? -v.Frame.Y : v.Frame.X).ToList();
            foreach (var view in ordered)
            {
                RemoveArrangedSubview(view);
                AddArrangedSubview(view);
            }
        }

        #endregion
    }
}
