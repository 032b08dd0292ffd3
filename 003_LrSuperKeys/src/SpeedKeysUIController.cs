using System;

using Foundation;
using AppKit;
using static LrSuperKeys.SpeedKeysUI;

namespace LrSuperKeys
{
	// Creates the Speed Menu panel inside the Preferences Window.
    [Register("SpeedKeysUIController")]
    public class SpeedKeysUIController : NSViewController
    {
        #region Constructors

        // Called when created from unmanaged code
        public SpeedKeysUIController(IntPtr handle) : base(handle)
        {
            // Every constructor runs Initialize, so setup added there applies however the
            // controller is created.
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public SpeedKeysUIController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the "SpeedKeysUI" nib from the main bundle. That name must match the interface
        /// file.
        /// </summary>
        public SpeedKeysUIController() : base("SpeedKeysUI", NSBundle.MainBundle)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {

        }

        #endregion

        /// <summary>
        /// Hides the base View with the concrete type. The cast is only valid if the nib's root
        /// view is a SpeedKeysUI.
        /// </summary>
        public new SpeedKeysUI View
        {
            get
            {
                return (SpeedKeysUI)base.View;
            }
        }
    }
}
