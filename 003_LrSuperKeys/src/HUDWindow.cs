using System;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using AppKit;
using CoreGraphics;
using Foundation;

namespace LrSuperKeys
{
	public partial class HUDWindow : FaderPanel
	{
        // The HUD's opacity setting, and the offsets that keep the grab point under the cursor.
        public double HUDOpcitySettingValue = 1;
        public nfloat WindowOffSet;
        public nfloat MouseOffSet;

        /// <summary>
        /// The HUD made in code: the parameter's name over its value, and the value bar below.
        /// </summary>
        public HUDWindow()
        {
            SetFrame(new CGRect(0, 0, 180, 60), false);
            ParameterLabel = new NSTextField(new CGRect(3, 34, 174, 20));
            ParamValueLabel = new NSTextField(new CGRect(3, 10, 174, 20));
            ParamValueBar = new NSView(new CGRect(3, 3, 0, 3)) { WantsLayer = true };
            ContentView.AddSubview(ParameterLabel);
            ContentView.AddSubview(ParamValueLabel);
            ContentView.AddSubview(ParamValueBar);
            // It comes up at once at full opacity, and fades out.
            MaxOpacity = (nfloat)HUDOpcitySettingValue;
            DelayFadeIN = true;
        }

        public override void MouseDown(NSEvent theEvent) //process mouse click events
        {
            if (Constants.AccId != null)
                Debug.Print(Constants.AccId.DebugDescription);

            // Only a click with exactly Control held is ignored; any other modifier combination
            // falls through.
            if (theEvent.ModifierFlags == NSEventModifierMask.ControlKeyMask)
            {
                return;

            }
            //If it is a double-click 
            if (theEvent.ClickCount == 2)
            {
                //center the window, but keep its current size.    
                CGRect visibleFrame;
                //As of version 1.5.1 clicking on the hud buttons centers the panel as it takes the screen height of the primary screen not the screen
                //where the mouse is.

                //On multiple monitors its actually quite annoying.  But there is a fix for this!
                
                var screens = NSScreen.Screens;
                // Convert the click to screen coordinates so the screen under the pointer can be
                // found.
                var location = theEvent.LocationInWindow;
                var locationInScreen = this.ConvertRectToScreen(new CGRect(location, new CGSize(1.0, 1.0)));
                
                foreach (var screen in screens)
                {
                    Debug.Print("screen : " + screen.Frame.ToString());
                    Debug.Print("screen : " + screen.Frame.Contains(locationInScreen.Location));
                    Debug.Print("locationInScreen : " + locationInScreen);
                }

                //This is superior and means the hud moves where the user wants it to move.
                var pointerScreen = screens.FirstOrDefault(s => s.Frame.Contains(locationInScreen.Location));

                //but on Main monitor
                if (pointerScreen == null)
                {
                    // Fallback when no screen contains the point.
                    visibleFrame = NSScreen.MainScreen.VisibleFrame;
                    // Pins the panel to the top-left of the visible area. Example: visible Y 0,
                    // height 1000, panel height 280 gives Y 720.
                    visibleFrame.Y += visibleFrame.Height - this.Frame.Height;

                    visibleFrame.Width = this.Frame.Width;
                    visibleFrame.Height = this.Frame.Height; //causes the hud to reposition at the lft/top of the window
                    
                    this.SetFrame(visibleFrame, true);
                    return;
                }

                System.Diagnostics.Debug.Print("Double click Frame: " + pointerScreen.VisibleFrame);
                visibleFrame = pointerScreen.VisibleFrame;
                visibleFrame.Y += visibleFrame.Height - this.Frame.Height;
                visibleFrame.Width = this.Frame.Width;
                visibleFrame.Height = this.Frame.Height;

                System.Diagnostics.Debug.Print("Double click HUD: " + visibleFrame);
                this.SetFrame(visibleFrame, true);
                
            }
            else
            {                
                // A single click is handled the same way as a drag.
                MouseDragged(theEvent);
            }
        }
        /// <summary>
        /// Places the panel at the top-left of the main screen, starts the plugin, then hides this
        /// panel.
        /// </summary>
        public override void Center()
        {
            if (Constants.AccId!=null)
                Debug.Print(Constants.AccId.DebugDescription);
            //we know the dimensions of panels in terms of width so the x position is simple
            
            var VisibleFrame = NSScreen.MainScreen.VisibleFrame;
            System.Diagnostics.Debug.Print("vf:" + VisibleFrame);

            //the Y is easy its the difference between the height of the window and the new start height (it remove the top menu bar automatically :)
            VisibleFrame.Y += VisibleFrame.Height - Frame.Height;

            VisibleFrame.Width = Frame.Width;
            VisibleFrame.Height = Frame.Height;

            SetFrame(VisibleFrame, true);

            StartOfUserKeys.ShowPlugin(); //turn on the Lightroom event Vente

            OrderOut(this); //hide the KeyboardMonitor panel which is supposed to be always hidden
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        //implemented for HUD to show and change parameter values
        public NSButton ClickMeButton { get; set; }

        //the following objects are needed to create the 'usher' in Lightroom parameter value
        //Yes/No Zoom Affects
        public NSTextField ParameterLabel { get; set; }

        //That updates the parameter value itself
        public NSTextField ParamValueLabel { get; set; }

        public NSView ParamValueBar { get; set; } //the red bit at the bottom that shows the relative value of the parameter
        
        public override void MouseDragged(NSEvent theEvent)  //process dragging operation
        {
            // As key window, a drag only opens the settings sidecar when the panel is hidden.
            // Otherwise the panel follows the mouse.
            if (IsKeyWindow)  //we haven't started or currently moving panel
            {
                //all we do is display the sidecar showing the 3 main setting values that are defined by panel width. 12'th January
                if (!IsVisible)
                {
                    LrCPanelController.IsSettingsSideCarOpen = true;
                    LrCPanelController.ShowHideSetupSideCar(LrCPanelController.IsSettingsSideCarOpen);

                    AlphaValue = (float)HUDOpcitySettingValue;
                }
            }
            else
            {
                CGPoint newLocation = NSEvent.CurrentMouseLocation;
                // Offsets keep the grab point under the cursor while moving.
                newLocation.Y += WindowOffSet;
                newLocation.X += MouseOffSet;
                System.Diagnostics.Debug.Print("dragging window initiated");
                SetFrameOrigin(newLocation);
            }
        }

        public override void MouseUp(NSEvent theEvent) //process mouse up 
        {
            System.Diagnostics.Debug.Print("end of mouse dragging process");

            //clears all internal states we are working on
            
            //the only thing that matters here is that if we invoked the settings panel we hide it again
            //whether the settings panel was open or not
            LrCPanelController.IsSettingsSideCarOpen = false;
                        
            //then we refresh the side cars to make sure the layout is correct
            LrCPanelController.ShowHideSetupSideCar(LrCPanelController.IsSettingsSideCarOpen);
            // Restores the configured opacity when visible, or full opacity when hidden.
            AlphaValue = IsVisible ? (float)HUDOpcitySettingValue : 1;
        }


        /// <summary>
        /// Comes up at its place moved by the saved nudges; when it follows the active screen, at
        /// that place on the screen with the pointer.
        /// </summary>
        public void ShowAtPlace(CGPoint pointer)
        {
            var place = LrSuperKeysApp.sharedMenuBarManager.HUDLocation;
            var nudge = LrSuperKeysApp.sharedMenuBarManager.HUDNudge();
            var home = NSScreen.Screens.FirstOrDefault(s => s.Frame.Contains(place)) ?? NSScreen.MainScreen;
            var screen = LrSuperKeysApp.sharedMenuBarManager.Setting_HUDFollowActiveScreen ? NSScreen.Screens.FirstOrDefault(s => s.Frame.Contains(pointer)) ?? home : home;
            SetFrameOrigin(new CGPoint(place.X + nudge.X + screen.Frame.X - home.Frame.X, place.Y + nudge.Y + screen.Frame.Y - home.Frame.Y));
            FadeIn();
        }

        public void UpdateHUD (string LrParam, string LrParamDescription, string LrValue, CGColor HUDcolor, decimal minValue, int maxValue)
        {
            ParamValueLabel.StringValue = LrValue;  //0 and 5 are special values of Rating and Colour label
            //this would be good to extend to support Flag information as well(more values just like stars)
            //with moder UI the colour travels down the panel from the BOTTOM so we need to set at least a 2 pixels colour just in case we have a number = 0
            ParamValueBar.Frame = new CGRect(3,
                3, //always use XX space at the bottom of the window frame for the protruding colour bar
                (nfloat)(174 * ((decimal.Parse(LrValue, System.Globalization.CultureInfo.InvariantCulture) - minValue) / (maxValue - minValue))),
                3);//will need to recalculate the rest of the value every time window panel resizes


            ParamValueBar.Layer.BackgroundColor = HUDcolor;
            ParameterLabel.StringValue = LrParam;
        }

        
    }
}
