/*
 * Draws a three-part hue/saturation/luminance dial and turns horizontal mouse drags into nudges
 * for the selected channel. SetRadius derives the centre and radii from the current frame, and it
 * must run before drawing because the drawing code uses those cached values. RefreshHSLChart and
 * ReDrawSelection store the data to show and mark the view for redraw. OnDraw then paints a black
 * background, the inner panel with its sliders, and the three labelled dividers. Mouse handlers
 * track the last x position so that each drag step sends its horizontal delta to
 * ConnectionService, and releasing the button clears the selection.
 */
using System;
using System.Runtime.CompilerServices;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using System.Linq;

namespace LrSuperKeys
{
    public class HSLCircle : FaderPanel
    {

        /// <summary>
        /// Cached geometry, valid only after SetRadius has run for the current frame size.
        /// </summary>
        private CGPoint center;
        private int Radius;
        private double INNER_RADIUS, OUTER_RADIUS;
        private nfloat lastX;

        public enum Channel
        {
			Hue,
			Saturation,
			Luminance
        } 
        public static readonly string[] ChannelNames = { "HUE", "SATURATION", "LUMINANCE" };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRadius()
        {
            // The radius is half the shorter side, with integer division, so the dial fits either
            // orientation; a 200x150 frame gives Radius 75 and centre (100,75).
            Radius = Math.Min((int)Frame.Height, (int)Frame.Width) / 2;
            center = new CGPoint(Frame.Width / 2, Frame.Height / 2);

            // For Radius 75 this gives an inner radius of 41.25 and an outer radius of 71.25.
            INNER_RADIUS = Radius * 0.55; OUTER_RADIUS = Radius * 0.95;
        }

        int[] hslValues;
        SpeedKeyTypes hslSpeedType;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshHSLChart(SpeedKeyTypes hslSpeedKeyType, int[] values)
        {
            // Only the state is stored here; the values are drawn on the next display pass.
            hslSpeedType = hslSpeedKeyType;
            hslValues = values;
            NeedsDisplay = true;
        }

        int selectedSection = 0;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReDrawSelection(int SelectedSection)
        {
            // A value of -1 means no section, and MouseDragged sends no nudges while it holds.
            selectedSection = SelectedSection;
            NeedsDisplay = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnDraw(CGContext ctx)
        {
            // The whole frame is cleared first, so the panel and dividers drawn next sit on black;
            // dividers come last and so paint over the panel.
            ctx.SetRGBFillColor(0.0f, 0.0f, 0.0f, 1.0f);
            ctx.FillRect(new CGRect(0, 0, Frame.Width, Frame.Height));

            DrawCentralCircle(ctx, (float)INNER_RADIUS);

            DrawGuidingCircles(ctx, (float)INNER_RADIUS);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawCentralCircle(CGContext ctx, float innerRadius)
        {
            // A square of side 2*innerRadius centred on the dial, not a circle; the stroke below
            // only rounds its corners by 25 points.
            var roundRect = new CGRect(center.X - innerRadius, center.Y - innerRadius, innerRadius * 2, innerRadius * 2);

            ctx.SetFillColorWithColor(NSColor.Black.CGColor);
            ctx.FillRect(roundRect);

            ctx.SetRGBStrokeColor(0.2f, 0.2f, 0.2f, 0.7f);
            ctx.SetLineWidth(3);
            ctx.StrokeRoundedRect(roundRect, 25, 25);

            // The slider drawing receives the square and the values most recently passed to
            // RefreshHSLChart.
            SKColorSlider.DrawSliders(ctx, roundRect, hslValues);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawGuidingCircles(CGContext ctx, float innerRadius)
        {
            // With three channels each section spans 120 degrees, so dividers fall at 0, 120 and
            // 240.
            var AngleIncrement = (double)360 / Enum.GetNames(typeof(Channel)).Length; // (360 degrees total) / 3 channels

            for (var i = 0; i < Enum.GetNames(typeof(Channel)).Length; i++)
            {
                DrawSectionDivider(ctx, AngleIncrement * i, innerRadius);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawSectionDivider(CGContext ctx, double angle, float innerRadius)
        {
            // Each divider runs from half the radius out to 4 points short of it; at 0 degrees
            // with Radius 75 and centre x 100, that is from x 137 to x 171.
            var x1 = center.X + ((Radius / 2) * (float)Math.Cos(Math.PI * angle / 180));
            var y1 = center.Y + ((Radius / 2) * (float)Math.Sin(Math.PI * angle / 180));

            var x2 = center.X + ((Radius - 4) * (float)Math.Cos(Math.PI * angle / 180));
            var y2 = center.Y + ((Radius - 4) * (float)Math.Sin(Math.PI * angle / 180));

            ctx.SetStrokeColor(1.0f, 1.0f, 0.0f, 1.0f);
            ctx.SetFillColorWithColor(NSColor.Black.CGColor);
            ctx.SetLineWidth(5f);
            ctx.MoveTo(x1, y1);
            ctx.AddLineToPoint(x2, y2);
            ctx.StrokePath();

            // The angles 0, 120 and 240 map to indices 0, 1 and 2, so each divider carries the
            // name of one channel.
            var label = ChannelNames[(int)angle / 120];
            ctx.SelectFont("Arial", 10, CGTextEncoding.MacRoman);
            ctx.SetTextDrawingMode(CGTextDrawingMode.Fill);
            ctx.SetFillColor(1, 1, 0, 1);
            // The label is shifted left by about 3 points per character so that it sits roughly
            // centred over the divider's inner end.
            ctx.ShowTextAtPoint(x1 - label.Length * 3, y1 + 5, label);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseMoved(NSEvent theEvent)
        {
            CGPoint locationInWindow = theEvent.LocationInWindow;
            CGPoint locationInView = this.ConvertPointFromView(locationInWindow, null);
            highLightSegment(locationInView.X, locationInView.Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseDown(NSEvent theEvent)
        {
            CGPoint locationInWindow = theEvent.LocationInWindow;
            CGPoint locationInView = this.ConvertPointFromView(locationInWindow, null);
            highLightSegment(locationInView.X, locationInView.Y);
            // This records the drag origin, so the first MouseDragged measures its movement from
            // the press point.
            lastX = locationInView.X;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseExited(NSEvent theEvent)
        {
            ResetCursorRects();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseDragged(NSEvent theEvent)
        {
            CGPoint mouse = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            if (selectedSection > -1)
            {
                // A 25-point move to the right gives +2.5, and a move to the left gives a negative
                // amount.
                var amt = (mouse.X - lastX) / 10f;
                // The section index is turned into the enum name, for example 1 becomes
                // "Saturation".
                ConnectionService.getInstance().NudgeSlider(Enum.GetName(typeof(Channel), selectedSection), amt);
            }
            // The position is updated even when nothing was sent, so each step carries only the
            // latest movement.
            lastX = mouse.X;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseUp(NSEvent theEvent)
        {
            selectedSection = -1;
            NeedsDisplay = true;
            ResetCursorRects();
        }
    }
}
