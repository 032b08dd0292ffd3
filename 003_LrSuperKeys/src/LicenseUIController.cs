using System;

using Foundation;
using AppKit;

namespace LrSuperKeys
{
	//Used to Create the Licence panel inside of the Preferences Window.
    [Register("LicenseUIController")]
    public class LicenseUIController : NSViewController
    {
        #region Constructors

        // Called when created from unmanaged code
        public LicenseUIController(IntPtr handle) : base(handle)
        {
            // The NSCoder constructor below does not call Initialize, unlike the other two
            // constructors.
            Initialize();
        }
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public LicenseUIController(NSCoder coder) : base(coder)
        {
        }
        /// <summary>
        /// Loads the "LicenseUI" nib from the main bundle.
        /// </summary>
        public LicenseUIController() : base("LicenseUI", NSBundle.MainBundle)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }

        #endregion

        /// <summary>
        /// The cast only works if the nib's root view is a LicenseUI.
        /// </summary>
        public new LicenseUI View
        {
            get
            {
                return (LicenseUI)base.View;
            }
        }
    }
}
