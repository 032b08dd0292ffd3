using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Newtonsoft.Json;
using ObjCRuntime;

namespace LrSuperKeys
{
    /// <summary>
    /// Speed-key values page loaded from a XIB. AwakeFromNib hooks up the back button, builds one
    /// row per speed key inside the scroll view, and scrolls to the top. Each row's two value boxes
    /// hand accepted numbers to the key table under the key's Param and field name. The back button
    /// raises EditSpeedKeysClicked. Outlets are stored through setters into private fields, and
    /// ReleaseDesignerOutlets disposes each one that is set.
    /// </summary>
    [Register("SpeedKeysValuesUI")]
    public class SpeedKeysValuesUI : NSView
    {
        #region Delegates

        public delegate void EditSpeedKeysClickedEventHandler();
        EditSpeedKeysClickedEventHandler _EditSpeedKeysClicked;
        
        /// <summary>
        /// Handlers are stored in a private delegate so the click handler can test and call it
        /// directly.
        /// </summary>
        public event EditSpeedKeysClickedEventHandler EditSpeedKeysClicked
        {
            add
            {
                _EditSpeedKeysClicked += value;
            }
            remove
            {
                _EditSpeedKeysClicked -= value;
            }
        }

        #endregion

        #region UI items
        NSButton _btnBackToSpeedKeys;
        NSScrollView _SKScrollView;
        NSStackView _SpeedKeysStackView;

        /// <summary>
        /// AppKit sets outlets from the XIB before AwakeFromNib, which relies on them being
        /// present.
        /// </summary>
        [Outlet]
        NSButton btnBackToSpeedKeys
        {
            set { _btnBackToSpeedKeys = value; }
        }

        [Outlet]
        NSScrollView SKScrollView
        {
            set { _SKScrollView = value; }
        }

        [Outlet]
        NSStackView SpeedKeysStackView
        {
            set { _SpeedKeysStackView = value; }
        }
        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public SpeedKeysValuesUI(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public SpeedKeysValuesUI(NSCoder coder) : base(coder)
        {
        }

        void Initialize()
        {
        }
        #endregion


        public override void AwakeFromNib()
        {
            _btnBackToSpeedKeys.Activated += BtnBackToSpeedKeys_Click;
            // The panel is built before scrolling, because scrolling uses the document view's
            // height.
            CreateSuperKeyPanel();
            ScrollToTopOfSpeedKeys();
        }

        void BtnBackToSpeedKeys_Click(object sender, EventArgs e)
        {
            // With no subscribers nothing happens.
            if (_EditSpeedKeysClicked != null)
                _EditSpeedKeysClicked();
        }

        /// <summary>
        /// One row per key of the key table: its description, then its step and its large (shift)
        /// step in value boxes.
        /// </summary>
        public void CreateSuperKeyPanel()
        {
            var keyTable = LrSuperKeysApp.sharedMenuBarManager.SpeedKeyTable();
            var rowStackView = new NSStackView()
            {
                Orientation = NSUserInterfaceLayoutOrientation.Vertical,
                Spacing = 5,
                TranslatesAutoresizingMaskIntoConstraints = false
            };

            // The index i doubles as each value box's Tag and is how ValueBox finds the key again.
            for (int i = 0; i < LrCommands.SuperKeys.Count; i++)
            {
                var key = LrCommands.SuperKeys[i];
                var row = new NSStackView() { Orientation = NSUserInterfaceLayoutOrientation.Horizontal, Identifier = key.Param };
                row.AddView(new NSTextField() { StringValue = key.Description, Editable = false, Bezeled = false, DrawsBackground = false }, NSStackViewGravity.Leading);
                row.AddView(ValueBox(keyTable, i, "DeltaChange", key.DeltaChange, key.DeltaChangeDefault), NSStackViewGravity.Leading);
                row.AddView(ValueBox(keyTable, i, "DeltaChangeLarge", key.DeltaChangeLarge, key.DeltaChangeLargeDefault), NSStackViewGravity.Leading);
                rowStackView.AddView(row, NSStackViewGravity.Top);
            }

            // Each call replaces the scroll view's whole content with a freshly built stack.
            _SKScrollView.DocumentView = rowStackView;
        }

        /// <summary>
        /// A value box for one step of a key: its number is checked against the key's range, and
        /// an accepted number goes into the key table, which saves it.
        /// </summary>
        static SKTextView ValueBox(LrCommands keyTable, int index, string field, decimal value, decimal defaultValue)
        {
            var key = LrCommands.SuperKeys[index];
            var box = new SKTextView()
            {
                Tag = index,
                Identifier = field,
                NumberInfo = new UserNumber(key.ChangeValueInfo, defaultValue) { OriginalValue = value.ToString(System.Globalization.CultureInfo.InvariantCulture) }
            };
            // The lambda captures the key and field, so entering 0.25 in a step box calls
            // UpdateField(param, "DeltaChange", "0.25").
            box.NumberValidated += sender => keyTable.UpdateField(key.Param, field, sender.Value);
            return box;
        }

        void ScrollToTopOfSpeedKeys()
        {
            // The document view's origin is at its bottom, so the top is at y = document height -
            // clip height; for 800 and 300 that is 500.
            _SKScrollView.ContentView.ScrollToPoint(new CGPoint(0, _SKScrollView.DocumentView.Frame.Height - _SKScrollView.ContentView.Bounds.Height));
            // Updates the scrollers to match the new clip position.
            _SKScrollView.ReflectScrolledClipView(_SKScrollView.ContentView);
        }

        void ReleaseDesignerOutlets()
        {
            // Each outlet is disposed and cleared only if set, so calling this twice does no harm.
            if (_btnBackToSpeedKeys != null)
            {
                _btnBackToSpeedKeys.Dispose();
                _btnBackToSpeedKeys = null;
            }

            if (_SKScrollView != null)
            {
                _SKScrollView.Dispose();
                _SKScrollView = null;
            }

            if (_SpeedKeysStackView != null)
            {
                _SpeedKeysStackView.Dispose();
                _SpeedKeysStackView = null;
            }
        }



        #region Helper Sub-routines

        void HelperSubroutine()
        {
        }

        #endregion
    }
}
