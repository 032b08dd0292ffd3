using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace LrSuperKeys
{
    [Register("SKTextView")]
    public partial class SKTextView : NSView
    {
        /// <summary>
        /// A key-capture field. It shows its value through a UserNumber object and fires
        /// NumberValidated once a key or number is accepted.
        /// </summary>
        public event KeyDownHandler Key_Down;

        #region Define a custom event to fire if the clear button is pressed
        public event ClearSpeedKey OnClear;
        #endregion

        #region Define a custom event to fire when we have validated the number
        public delegate void NumberValidatedEventHandler(SKTextView sender);
        public event NumberValidatedEventHandler NumberValidated;
        #endregion

        private HoverButton clearKey;
        private UserNumber userNumber;
        public ValueType _ValueType;
        public HoverButton ClearButton;
        private bool _Enabled;
        private bool _HideClearButton;
        private bool _ActionKeyDown;

        /// <summary>
        /// Shared across all instances to track which field last had focus, so only one field is
        /// highlighted at a time.
        /// </summary>
        private static SKTextView PrevTextView;

        #region Controls the pages use
        public delegate void ActionHandler(object sender, string key, ModifierKeyTypes modifierKey);
        /// <summary>
        /// Raised with the row and its key when the row is acted on.
        /// </summary>
        public event ActionHandler Action;

        public NSTextField TextField { get; set; }
        public NSTextField SelectableTextField { get; set; }
        public NSImageView SKButton { get; set; }
        public NSButton SuperKeyArea { get; private set; }
        public KeyCapsArea ModifierKeyArea { get; private set; }
        public NSTextField ShortCutLabel { get; private set; }
        public NSButton ToggleButton { get; private set; }
        public ModifierKeyTypes flags;
        /// <summary>
        /// 1 marks the active row.
        /// </summary>
        public int State { get; set; }
        public new nint Tag { get; set; }

        /// <summary>
        /// Shows the modifier keys of a shortcut as key caps.
        /// </summary>
        public class KeyCapsArea : NSTextField
        {
            public string AddKeyCaps
            {
                set { StringValue = value; }
            }
        }

        private void CommonInit()
        {
            WantsLayer = true;
            clearKey = new HoverButton { Title = "x", Hidden = true };
            ClearButton = clearKey;
            ClearButton.Activated += (sender, e) => clearKeyDown(this);
            TextField = new NSTextField();
            SuperKeyArea = new NSButton();
            ModifierKeyArea = new KeyCapsArea { Hidden = true };
            ShortCutLabel = new NSTextField();
            ToggleButton = new NSButton { Hidden = true };
        }

        public void OpenMenu(NSMenu menu, NSEvent theEvent, NSView view, ModifierKeyTypes modifierKey)
        {
            flags = modifierKey;
            NSMenu.PopUpContextMenu(menu, theEvent, view);
        }

        public void UpdateControls()
        {
        }

        public void OffState()
        {
            State = 0;
        }

        public void SelectText(NSObject sender)
        {
            TextField.SelectText(sender);
        }
        #endregion

        #region Constructors
        public SKTextView()
        {
            CommonInit();
        }

        public SKTextView(int x, int y, int width, int height, bool hideClearButton, string defaultValue)
        {
            CommonInit();
            Frame = new CGRect(x, y, width, height);
            _HideClearButton = hideClearButton;

            this.Value = defaultValue;
        }

        [Export("initWithCoder:")]
        public SKTextView(NSCoder coder) : base(coder)
        {
            CommonInit();
        }
        #endregion

        #region Events

        /// <summary>
        /// When the insertion point leaves the text view.
        /// </summary>
        private void OnLostFocus()
        {
            // A focus change caused by an action key is ignored once, so that key is not recorded
            // in the field it left.
            if (_ActionKeyDown)
            {
                // do not print the action key we went to
                // we got here by an action key being pressed which
                // shifted the menu
                _ActionKeyDown = false;
                return;
            }

            if (!this._HideClearButton)
                this.ClearButton.Hidden = true;

            this.ToolTip = "Left click to set this keystroke\nRight click to clear this keystroke";

            // A field that loses focus but was the last focused one is re-enabled instead of
            // losing its highlight.
            if (PrevTextView != this)
            {
                this.BackgroundColor = AppColors.BackgroundColor;
                NeedsDisplay = true;
            }
            else
            {
                this.Enabled = true;
            }

        }

        /// <summary>
        /// When the insertion point enters the text view.
        /// </summary>
        private void OnGotFocus()
        {
            // https://developer.apple.com/library/mac/documentation/Cocoa/Conceptual/EventOverview/EventArchitecture/EventArchitecture.html#//apple_ref/doc/uid/10000060i-CH3-SW1

            PrevTextView = this;                        //update who has focus

            if (!this._HideClearButton)
                this.ClearButton.Hidden = false;

            this.ToolTip = "hit any key";

            this.BackgroundColor = AppColors.HighlightColor;
            NeedsDisplay = true;
        }

        private bool ActionKeyDown
        {
            set
            {
                // required for doing a shift key and removing the
                // shift key automatically
                _ActionKeyDown = value;
            }
        }

        /// <summary>
        ///  Process key events
        /// </summary>
        /// <param name="theEvent"></param>
        private void OnKeyDown(NSEvent theEvent)
        {
            //send the key press up the chain
            if (this.Key_Down != null)
            {
                //handle any keys we intercept
                this.Key_Down(this, (NSKey)theEvent.KeyCode, flags);
            }

            // The key reaches Key_Down listeners even when disabled; only an enabled field stores
            // it.
            if (this._Enabled)
            {
                //only call the act of setting a key if the text box has focus
                this.userNumber.SetUserNumber((ushort)theEvent.KeyCode, theEvent.ModifierFlags);
            }
        }

        private void OnKeyUp(NSEvent theEvent)
        {
            // Releasing a key disables the field, so each press records at most one key.
            this.Enabled = false;
            if (this.Key_Down != null)
            {
                //handle any keys we intercept
                this.Key_Down(this, (NSKey)theEvent.KeyCode, flags);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Sets the value as saved in the plist
        /// </summary>
        public ValueType ValueType
        {
            set
            {
                _ValueType = value;

                // Percent creates no UserNumber, so the subscription below then uses whatever
                // userNumber held before, or null.
                switch (value)
                {
                    case ValueType.SuperKey:
                        userNumber = new UserKeySK(Tag);
                        break;

                    case ValueType.Number:
                        userNumber = new UserNumberSK(Tag);
                        break;

                    case ValueType.Percent:
                        break;
                }

                // The handler is added on each assignment, so setting ValueType again on the same
                // field adds another subscription.
                userNumber.NumberValidated += UserNumber_NumberValidated;
            }
        }

        /// <summary>
        /// Enables the ClearButton (X --> ) on the right hand side of SKTextView
        /// </summary>
        public bool Enabled
        {
            set
            {
                _Enabled = value;

                if (!this._HideClearButton)
                    ClearButton.Hidden = !value || this.Hidden;

                if (value)
                {
                    this.BackgroundColor = AppColors.HighlightColor;
                    this.NeedsDisplay = true;
                    this.SelectText(this);
                }
                else
                {
                    // A field that still has first-responder status keeps its highlight when
                    // disabled.
                    if (Window?.FirstResponder == this)
                    {
                        BackgroundColor = AppColors.HighlightColor;
                    }
                    this.NeedsDisplay = true;
                }
            }
        }

        /// <summary>
        /// Sets the value of a user number object.
        /// </summary>
        public UserNumber NumberInfo
        {
            set
            {
                userNumber = value;
                userNumber.NumberValidated += UserNumber_NumberValidated;
                TextField.StringValue = value.Value ?? "";
                // Return in the box sends its text through the number's checks; the box then
                // shows the accepted number, or the old one when the number was refused.
                TextField.Activated += (sender, e) =>
                {
                    userNumber.Value = TextField.StringValue;
                    userNumber.SetUserNumber((ushort)NSKey.Return, 0);
                    TextField.StringValue = userNumber.Value;
                };
            }
        }

        public string Value
        {
            get
            {
                return this.userNumber.Value;
            }
            set
            {
                // Only the first UTF-16 unit of the string is used as the value; "" gives 0.
                this.userNumber.NumberToValidate = (uint)value.ToUnicodeArray().FirstOrDefault();
                this.Enabled = false;
            }
        }

        public NSFont Font
        {
            set
            {
                switch (_ValueType)
                {
                    case ValueType.SuperKey:
                        // no clue on why the 20 and 10 are off
                        this.ClearButton.Frame = new CGRect(this.Frame.Width - 20, 8, 10, this.Frame.Height - 16);

                        //set the font
                        this.clearKey.Alignment = NSTextAlignment.Center;
                        this.clearKey.Cell.BackgroundColor = NSColor.FromRgba(0, 0, 255, 0);
                        this.clearKey.AlphaValue = (nfloat)0.7;
                        this.clearKey.Font = NSFont.SystemFontOfSize(10);

                        //add it to the control
                        AddSubview(this.ClearButton);
                        break;

                    case ValueType.Percent:
                        break;

                    case ValueType.Number:
                        // no clue on why the 20 and 10 are off
                        this.ClearButton.Frame = new CGRect(this.Frame.Width - 20, 8, 10, this.Frame.Height - 16);

                        //set the font
                        this.clearKey.Alignment = NSTextAlignment.Center;
                        this.clearKey.Cell.BackgroundColor = NSColor.FromRgba(0, 0, 255, 0);
                        this.clearKey.AlphaValue = (nfloat)0.7;
                        this.clearKey.Font = NSFont.SystemFontOfSize(10);

                        //add it to the control
                        if (!this._HideClearButton)
                            this.AddSubview(this.ClearButton);
                        break;
                }
            }
        }

        public NSColor BackgroundColor
        {
            set
            {
                // Requires the view to be layer-backed; Layer is used here without any null check.
                this.Layer.BackgroundColor = value.CGColor;
            }
        }

        /// <summary>
        /// Determines if the Clear Button is shown on the display
        /// </summary>
        public bool HideClearButton
        {
            set
            {
                this._HideClearButton = value;

                if (value)
                {
                    this.ClearButton.Hidden = true;
                }
            }
        }
        #endregion

        #region Overrides
        public override void ViewWillDraw()
        {
            base.ViewWillDraw();
        }

        /// <summary>
        /// A click acts on the field: the Action handlers get its key.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            this.Action?.Invoke(this, SuperKeyArea.StringValue, flags);
        }

        /// <summary>
        /// A key pressed while the field has focus, with the modifier held (the first of
        /// command, option, control, shift).
        /// </summary>
        public override void KeyDown(NSEvent theEvent)
        {
            var mask = theEvent.ModifierFlags;
            flags = (mask & NSEventModifierMask.CommandKeyMask) != 0 ? ModifierKeyTypes.Command
                : (mask & NSEventModifierMask.AlternateKeyMask) != 0 ? ModifierKeyTypes.Option
                : (mask & NSEventModifierMask.ControlKeyMask) != 0 ? ModifierKeyTypes.Control
                : (mask & NSEventModifierMask.ShiftKeyMask) != 0 ? ModifierKeyTypes.Shift : ModifierKeyTypes.None;
            OnKeyDown(theEvent);
        }
        #endregion

        #region Action Callbacks
        /// <summary>
        /// Runs when the UserNumber class is done validated the number. Is passed the value returned
        /// by the UserNumber class.
        /// </summary>
        /// <param name="sender">UserNumber object calling the method.</param>
        /// <param name="value">Value returns from the validation steps to display to TextView</param>
        private void UserNumber_NumberValidated(UserNumber sender, string value)
        {
            //set the new value
            this.Value = value;

            //fire off the handler we defined
            NumberValidated?.Invoke(this);
        }
        #endregion

        private void clearKeyDown(object sender)
        {
            this.Value = "";
            this.OnClear?.Invoke(sender);
        }
        private void SKTextView_OnLostFocus(object sender, EventArgs e)
        {
            this.OnLostFocus();
        }
    }
}
