using System;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using AppKit;
using CoreGraphics;
using Foundation;

namespace LrSuperKeys
{

    /// <summary>
    /// Builds the column of speed key text boxes from Globals.SpeedKey and routes their edits and
    /// key presses to the plugin.
    /// </summary>
    public class SpeedKeyValuePanel
    {
        public static int PanelWidth = 220; //probably should be static properties pointing at the NIB values
        public static int PanelHeight = 280;

        /// <summary>
        /// Rebuilds the whole stack on every call. A null stack view returns without touching
        /// anything.
        /// </summary>
        public static void DrawAllPanels(NSStackView SpeedKeysStackView)
        {
            if (SpeedKeysStackView == null)
                return;

            Debug.Print("Drawing all panels");
            //each of the Speed Key Values Panels is a pair of SKTextView NSControls
            //these are created programatically and inserted into an NSStackView (button match)
            //as the first NSView sublist in the the NSWindow Content View

            //call the stack view to update its details
            var skViewers = SpeedKeysStackView;

            //get the current subview list from the Content view as this is actaully what the NSStackView manages
            //IMPORTANT for this to be enabled - the view must have a zero-XXXX layout constraints set
            //otherwise the Stack view wont position the NSViews at all
            Debug.Print("Fetching the stack subivews and turning them off");
            // Take the arranged list before removing, so the loop walks a fixed set of views.
            var arrangedViews = skViewers.ArrangedSubviews;

            //get the panels ready for a new lot of controls (min 7 maximum of 10)

            NSTextField[] xviewsarray = new NSTextField[2];

            foreach (var view in arrangedViews)  //remove all current controls of either type
            {
                // Out of the stack's layout, and out of its subviews, which AppKit would keep.
                skViewers.RemoveArrangedSubview(view);
                view.RemoveFromSuperview();
            }
            skViewers.InvalidateIntrinsicContentSize();
            Debug.Print("removed existing subviews and added blank ones");

            // Two slots (the pair of boxes) per possible key, covering min plus max user keys.
            // Hidden or disabled keys leave their slots null.
            NSView[] AppliedSpeedKeys = new NSView[2 * (Globals.maxUserKeys + Globals.minUserKeys)];
            int SpeedKeyCount = 0;

            bool focusset = false;


            // Index i is the position in Globals.SpeedKey. It is also stored in each box's Tag.
            for (int i = 0; i < Globals.minUserKeys + Globals.maxUserKeys; i++)
            {
                //if its a value or combo SK
                //get the SK details from it and draw the panel (keep track of how many)
                //first check if we need to hide this item before we add it if so skip

                if (!Globals.SpeedKey[i].Hide) //value or superkey
                {
                    //Create the pair of new SKTextViews programmatically - the SKTextView IS derived from NSTextFIeld
                    //required as we are not using a NIB
                    SKTextView sKTextView1 = new SKTextView(new CGRect(0, 3, 100, 23));
                    // Both boxes are made before it is known whether the key is enabled. A
                    // disabled key's boxes are never added.
                    SKTextView sKTextView2 = new SKTextView(new CGRect(100, 3, 100, 23));

                    //Set the default properties (this method does not use a NIB)
                    SKCommon.SetTextViewControlDefaults(sKTextView1);
                    SKCommon.SetTextViewControlDefaults(sKTextView2);

                    sKTextView1.TranslatesAutoresizingMaskIntoConstraints = false;
                    // Autoresizing constraints are off so the stack view alone positions the
                    // boxes.
                    sKTextView2.TranslatesAutoresizingMaskIntoConstraints = false;

                    //select the pair of SKTextViews
                    xviewsarray[0] = sKTextView1;
                    xviewsarray[1] = sKTextView2;

                    //Set focus to the 1st control
                    if (!focusset)
                    {
                        // Only the first visible key's first box becomes first responder.
                        LrSuperKeys.UI.ControlPanel.window.MakeFirstResponder(xviewsarray[0]);
                        focusset = true;
                    }

                    //core parts of the control to get draw working
                    xviewsarray[0].Bordered = xviewsarray[1].Bordered = false; //no border

                    //FOR THE MO the order is to test how well this all works

                    //check and set the ReadOnly Properties 
                    if (Globals.SpeedKey[i].Enabled)
                    {
                        //assign the underlying data to the view
                        xviewsarray[0].Tag = i;
                        // The handlers read Tag to find the SpeedKey entry, so both boxes carry
                        // the same index.
                        xviewsarray[1].Tag = i;

                        Debug.Print("Drawing control " + i);

                        // Zone 2 ignores the key's own colours: centred black on white, with a 3
                        // pt border from colour index 8.
                        if (Globals.SpeedKey[i].ZoneValue == 2)  // set the colour here
                        {
                            sKTextView1.SetAlignment(NSTextAlignment.Center);
                            sKTextView2.SetAlignment(NSTextAlignment.Center);

                            sKTextView1.TextColor = NSColor.Black;
                            sKTextView2.TextColor = NSColor.Black;

                            sKTextView1.BackgroundColor = NSColor.White;
                            sKTextView2.BackgroundColor = NSColor.White;

                            sKTextView1.Layer.BorderColor = Globals.C_NSCOlors[8].CGColor;
                            sKTextView2.Layer.BorderColor = Globals.C_NSCOlors[8].CGColor;

                            sKTextView1.Layer.BorderWidth = 3.0f;
                            sKTextView2.Layer.BorderWidth = 3.0f;
                        }
                        else
                        {
                            // Zone 0 right-aligns the first box. Every other zone right-aligns the
                            // second.
                            if (Globals.SpeedKey[i].ZoneValue == 0)
                                sKTextView1.SetAlignment(NSTextAlignment.Right);
                            else
                                sKTextView2.SetAlignment(NSTextAlignment.Right);

                            // ForeColour and BackColour are indexes into Globals.C_NSCOlors and
                            // must be in range.
                            sKTextView1.TextColor = Globals.C_NSCOlors[Globals.SpeedKey[i].ForeColour];
                            sKTextView2.TextColor = Globals.C_NSCOlors[Globals.SpeedKey[i].ForeColour];

                            sKTextView1.BackgroundColor = Globals.C_NSCOlors[Globals.SpeedKey[i].BackColour];
                            sKTextView2.BackgroundColor = Globals.C_NSCOlors[Globals.SpeedKey[i].BackColour];
                        }

                        sKTextView1.Font = NSFont.SystemFontOfSize((nfloat)Globals.SpeedKey[i].DataFontSize);
                        sKTextView2.Font = NSFont.SystemFontOfSize((nfloat)Globals.SpeedKey[i].DataFontSize);

                        //3 cases
                        //number - single textbox with up down delta increment
                        //superkey - single textbox displaying the description of the key
                        //prefs list with dropdown to set the value 2 tboxes

                        if (Globals.SpeedKey[i].ValueType == ValueType.Number)  
                        {
                            // The first box handles the small step and the second box the shifted,
                            // larger step. Both push DisplayValue to the plugin.
                            sKTextView1.DeltaChange = (object sender) => { DeltaChange_OnClear(sender); };
                            sKTextView2.DeltaChangeShift = (object sender) => { DeltaChangeShift_OnClear(sender); };

                            sKTextView1.NumberValidated = (sender) => { DeltaChange_NumberValidated(sender); };
                            sKTextView2.NumberValidated = (sender) => { DeltaChangeShift_NumberValidated(sender); };
                            //only numbers can respond to Change up and Change Dowm

                            sKTextView1.SetEditable(true);
                            sKTextView2.SetEditable(true);

                            decimal min = 0;
                            decimal max = 100;
                            int decimals = 0;

                            // The first box takes its range from the parameter info. The second
                            // takes the key's own MinValue, MaxValue and DecimalPlaces. Zero
                            // decimals means integers only.
                            NumberUtilities.GetNumberInfo(Globals.SpeedKey[i].Parameter, out min, out max, out decimals);
                            sKTextView1.setMinMax(min, max, decimals == 0);


                            sKTextView2.setMinMax((decimal)Globals.SpeedKey[i].MinValue, (decimal)Globals.SpeedKey[i].MaxValue, Globals.SpeedKey[i].DecimalPlaces == 0);
                            // Dual entry only applies in the centred zone 2 layout.
                            if (Globals.SpeedKey[i].ZoneValue == 2)
                                sKTextView1.isDualEntry = true;
                            //if its a Number type field register it to sKTextView2 to handle bigger delta
                        }
                        else
                        {
                            sKTextView1.SetEditable(false);
                            sKTextView2.SetEditable(false);
                        }

                        // Both boxes start with the same display text.
                        sKTextView1.StringValue = Globals.SpeedKey[i].DisplayValue;
                        sKTextView2.StringValue = Globals.SpeedKey[i].DisplayValue;

                        SpeedKeyCount += 2;

                        // A key with a parameter, or any SuperKey, ends up read-only even if it
                        // was made editable above. Its key presses go to StartOfUserKeys.KeyDown.
                        // Example: index 2 gives SpeedKeysArrayID 50.
                        if (Globals.SpeedKey[i].Parameter != "" || Globals.SpeedKey[i].ValueType == ValueType.SuperKey)
                        {
                            sKTextView1.SpeedKeysArrayID = i + 48;  //WIll just overwrite #49 but whatever

                            sKTextView1.Editable = false;
                            sKTextView1.SpeedKeyActivated += (key, modifierKey) => { StartOfUserKeys.KeyDown(key); };
                            sKTextView2.Editable = false;
                            sKTextView2.SpeedKeyActivated += (key, modifierKey) => { StartOfUserKeys.KeyDown(key); };
                        }

                        // Store the pair at consecutive slots 2i and 2i+1.
                        AppliedSpeedKeys[2 * i] = sKTextView1;
                        AppliedSpeedKeys[2 * i + 1] = sKTextView2;

                    } //controls enabled section end
                } //ignore this control


                Debug.Print("finished all the controls let them draw");
                Debug.Print("Finished fetching the subview in bulk");

                //set up controls 
                //possibly should do the stackview checking and getting out here
                //outside the loop to prevent both sets of controls being added to the
                //swapview for no reason
            } //null or to be ignored control in original list

            // Reorders the slots by each key's Order, looked up through the box Tag.
            for (int i = 0; i < AppliedSpeedKeys.Length; i++)
            {
                if (AppliedSpeedKeys[i] != null)
                {
                    for (int j = 0; j < AppliedSpeedKeys.Length; j++)
                        if (AppliedSpeedKeys[j] != null)
                        {
                            if (Globals.SpeedKey[(int)AppliedSpeedKeys[j].Tag].Order > Globals.SpeedKey[(int)AppliedSpeedKeys[i].Tag].Order)
                            {
                                NSView temp = AppliedSpeedKeys[i];
                                AppliedSpeedKeys[i] = AppliedSpeedKeys[j];
                                AppliedSpeedKeys[j] = temp;
                            }
                        }
                }
            } //reorders the array for displa in the correct order

            for (int i = 0; i < AppliedSpeedKeys.Length; i++)
            {
                if (AppliedSpeedKeys[i] != null)
                {
                    // Null slots are skipped, so hidden and disabled keys leave no gap in the
                    // stack.
                    skViewers.AddArrangedSubview(AppliedSpeedKeys[i]);
                }
            } //adds the ordered views to the stack


            Debug.Print("All Key Panels drawn");
        }

        /// <summary>
        /// handles a change in the first box of a pair
        /// </summary>
        /// <param name="sender"></param>
        private static void DeltaChange_OnClear(object sender)
        {
            //execute this sender.StringValue change to LR
            int ctrl = (int)((NSView)sender).Tag;  //box caller

            //this is a numeric type so we need to figure out what number and assign it to the underlying value and tell LR about it
            Globals.SpeedKey[ctrl].DisplayValue = ((NSTextField)sender).StringValue;

            System.Diagnostics.Debug.Print("final display value=" + Globals.SpeedKey[ctrl].DisplayValue);

            LrCAccess.UpdateParam(ctrl);
        }

        /// <summary>
        /// Same as DeltaChange_OnClear but for the second box of the pair.
        /// </summary>
        private static void DeltaChangeShift_OnClear(object sender)   //shift box
        {
            int ctrl = (int)((NSView)sender).Tag;

            //this is a numeric type so we need to figure out what number and assign it to the underlying value and tell LR about it
            Globals.SpeedKey[ctrl].DisplayValue = ((NSTextField)sender).StringValue;

            System.Diagnostics.Debug.Print("final display value=" + Globals.SpeedKey[ctrl].DisplayValue);

            LrCAccess.UpdateParam(ctrl);
        }

        private static void DeltaChange_NumberValidated(SKTextView sender)  //this is small delta wheel event control 1 event
        {
            // Replaces the typed text with its integer value before sending.
            sender.StringValue = sender.IntValue.ToString();

            int ctrl = (int)((NSView)sender).Tag;  //box caller
            // The command is "Parameter,value", built from the parameter name and the integer.
            var cmd = Globals.SpeedKey[ctrl].Parameter + "," + sender.IntValue.ToString();
            
            //We tell Lr the new number value is and it should adjust it slightly instantly 
            LrCAccess.RunFunctionCommand(Constants.LrCAction, cmd, "");
            
            //but before this we need to tell this code its out of date
            //because we dont know what Lr will accept as valid number so
            //change back to ActionTime
            Globals.SpeedKey[ctrl].DisplayValue = Globals.strActionTime; //read this back a lo

            //add refresh my value into the next i/o received
            Globals.Update();
        }

        /// <summary>
        /// Same flow as DeltaChange_NumberValidated, for the larger step on the second box.
        /// </summary>
        private static void DeltaChangeShift_NumberValidated(SKTextView sender)  //this is big  delta wheel dragfunction control 2, 3 & shift+wheel
        {
            //force rounding and formatting to the key's decimal places
            sender.StringValue = Math.Round(sender.DoubleValue, (int)Globals.SpeedKey[(int)sender.Tag].DecimalPlaces).ToString(System.Globalization.CultureInfo.InvariantCulture);

            int ctrl = (int)((NSView)sender).Tag;  //box caller
            var cmd = Globals.SpeedKey[ctrl].Parameter + "," + sender.StringValue;
            LrCAccess.RunFunctionCommand(Constants.LrCAction, cmd, "");
         
            //We tell Lr the new number value is and it should adjust it slightly instantly 
            //but before this we need to tell this code its out of date
            //because we dont know what Lr will accept as valid number so
            //change back to ActionTime
            Globals.SpeedKey[ctrl].DisplayValue = Globals.strActionTime; //read this back a lo

            //add refresh my value into the next i/o received
            Globals.Update();
        }
    }
}
