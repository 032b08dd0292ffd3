using System;
using Foundation;
using AppKit;
using CoreGraphics;
using System.Linq;

namespace LrSuperKeys
{
    /// <summary>
    /// View controller for the SpeedKeysValuesUI view
    /// </summary>
    [Register("SpeedKeysValuesUIController")]
    public class SpeedKeysValuesUIController : NSViewController
    {
        #region Constructors

        /// <summary>
        /// Handles the constructor when an instance is returned from unmanged code
        /// </summary>
        public SpeedKeysValuesUIController(IntPtr handle) : base(handle)
        {
            // Debug trace only; the shared setup is in Initialize.
            System.Diagnostics.Debug.Print("SpeedKeysValuesUIController created");
            Initialize();
        }

        /// <summary>
        /// Constructor called when created from unmanaged code
        /// </summary>
        [Export("initWithCoder:")]
        public SpeedKeysValuesUIController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Constructor called when created directly from a parent window in code
        /// </summary>
        public SpeedKeysValuesUIController() : base("SpeedKeysValuesUI", NSBundle.MainBundle)
        {
            Initialize();
        }

        /// <summary>
        /// Shared by all three constructors, so any setup added here runs however the controller is
        /// created.
        /// </summary>
        void Initialize()
        {
            //do nothing
        }

        #endregion
        //strongly typed view accessor
        public new SpeedKeysValuesUI View
        {
            get
            {
                // Cast throws InvalidCastException if the loaded view is not a SpeedKeysValuesUI.
                return (SpeedKeysValuesUI)base.View;
            }
        }

        /// <summary>
        /// Shows the key table's values again (they may have been reset meanwhile).
        /// </summary>
        public void UpateUI()
        {
            View.CreateSuperKeyPanel();
        }

    }
}
