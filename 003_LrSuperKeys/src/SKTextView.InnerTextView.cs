/*
 * Provides the inner text view that SKTextView hosts. It paints a black, clipped layer background,
 * and its Enabled setter toggles editing and triggers a redraw. Key events are swallowed, so typed
 * characters never reach the text. A mouse click raises OnClear with the modifier keys held at
 * that moment.
 */
using System.Runtime.CompilerServices;
using Foundation;
using AppKit;
using CoreAnimation;
using CoreGraphics;


namespace LrSuperKeys {
    /// <summary>
    /// SKTextView is a custom NSView hosting a text view to capture simulated special keypress combinations like Cntrl-Opt+Cmd+K.
    /// </summary>
    public partial class SKTextView : NSView {

        #region Inner NSTextView Class

        public class myTextView : NSTextView {

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void ViewWillDraw() {
                base.ViewWillDraw();
                // A layer is created only when none exists; an existing one is reused and restyled
                // on every draw pass.
                Layer ??= new CALayer();
                Layer.BackgroundColor = NSColor.Black.CGColor;
                Layer.MasksToBounds = true;
            }

            int _state = 0;
            public bool Enabled {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set {
                    // Only the setter exists; _state mirrors the flag as 1 or 0.
                    Editable = value;
                    _state = value ? 1 : 0;
                    NeedsDisplay = true;
                }
            }

            public delegate void OnKeyDownHandler(KeyMessageEventArgs e);
            public event OnKeyDownHandler OnKeyDown;

            public delegate void OnKeyUpHandler(KeyMessageEventArgs e);
            public event OnKeyUpHandler OnKeyUp;

            public delegate void OnGotFocusHandler(GotFocusMessageEventArgs e);
            public event OnGotFocusHandler OnGotFocus;

            public delegate void OnLostFocusHandler(LostFocusMessageEventArgs e);
            public event OnLostFocusHandler OnLostFocus;

            public event ClearSpeedKey OnClear;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void MouseDown(NSEvent theEvent) {
                // The base handling runs first, so normal text-view click behaviour still happens
                // before OnClear is raised.
                base.MouseDown(theEvent);
                KeyMessageEventArgs keyMessageEventArgs = new KeyMessageEventArgs();

                // Each flag is tested by masking ModifierFlags, so several modifiers can be
                // reported at once; Command is not included.
                keyMessageEventArgs.AltKey = (theEvent.ModifierFlags & NSEventModifierMask.AlternateKeyMask) != 0;
                keyMessageEventArgs.ShiftKey = (theEvent.ModifierFlags & NSEventModifierMask.ShiftKeyMask) != 0;
                keyMessageEventArgs.ControlKey = (theEvent.ModifierFlags & NSEventModifierMask.ControlKeyMask) != 0;
                keyMessageEventArgs.CapsLockKey = (theEvent.ModifierFlags & NSEventModifierMask.AlphaShiftKeyMask) != 0;
                // When no handler is attached, OnClear is not raised and the click has no further
                // effect here.
                OnClear?.Invoke(keyMessageEventArgs);
            }

            // Keystroke eaters

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void KeyDown(NSEvent theEvent) {
            }

            /// <summary>
            /// As with KeyDown, base is not called, so the key-up reaches neither the text view nor
            /// the responder chain.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void KeyUp(NSEvent theEvent) {
            }
        }

        #endregion
    }
}
