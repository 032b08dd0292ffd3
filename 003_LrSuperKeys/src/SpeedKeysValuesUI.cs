using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Newtonsoft.Json;
using ObjCRuntime;

namespace LrSuperKeys
{
    /// <summary>
    /// Registered with this name so the XIB can create the view.
    /// </summary>
    [Register("SpeedKeysValuesUI")]
    public class SpeedKeysValuesUI : NSView
    {
        #region Delegates

        public delegate void EditSpeedKeysClickedEventHandler();
        EditSpeedKeysClickedEventHandler _EditSpeedKeysClicked;
        
        /// <summary>
        /// Explicit accessors over the private delegate, which the view itself can invoke.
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


        /// <summary>
        /// Outlets are set by the time AwakeFromNib runs, so scrolling to the top is safe here and
        /// not in the constructors.
        /// </summary>
        public override void AwakeFromNib()
        {
            ScrollToTopOfSpeedKeys();
        }

        void BtnBackToSpeedKeys_Click(object sender, EventArgs e)
        {
        }

        public void CreateSuperKeyPanel()
        {
        }


        void ScrollToTopOfSpeedKeys()
        {
        }

        /// <summary>
        /// Each outlet is disposed once and nulled, so a repeat call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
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
