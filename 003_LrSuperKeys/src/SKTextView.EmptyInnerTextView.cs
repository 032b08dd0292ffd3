/*
 * Defines a text view nested in SKTextView whose drawing, mouse and key overrides have empty
 * bodies, so those events stop here instead of reaching NSTextView's default handling, and it
 * declares public key, focus and clear events.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace LrSuperKeys
{
    /// <summary>
    /// SKTextView is a custom NSView hosting a text view to capture simulated special keypress combinations like Cntrl-Opt+Cmd+K.
    /// </summary>
    [Register("SKTextView")]
    public partial class SKTextView : NSView
    {
        #region Inner NSTextView Class

        public partial class myTextView : NSTextView
        {
            /// <summary>
            /// The setter discards its value and there is no getter.
            /// </summary>
            public bool Enabled { set { } }

            public event OnKeyDownHandler OnKeyDown;
            public event OnKeyUpHandler OnKeyUp;
            public event OnGotFocusHandler OnGotFocus;
            public event OnLostFocusHandler OnLostFocus;
            public event ClearSpeedKey OnClear;

            public override void ViewWillDraw()
            {
            }

            /// <summary>
            /// Because base is not called, a click gets no default selection or focus handling.
            /// </summary>
            public override void MouseDown(NSEvent theEvent)
            {
            }

            /// <summary>
            /// Because base is not called, key presses insert no characters into the text.
            /// </summary>
            public override void KeyDown(NSEvent theEvent)
            {
            }

            public override void KeyUp(NSEvent theEvent)
            {
            }
        }

        #endregion
    }
}
