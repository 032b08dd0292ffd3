using System;

using Foundation;
using AppKit;

namespace LrSuperKeys
{
    // Creates the Preferences panel inside the Preferences Window.
    [Register("PreferencesUIController")]
    public class PreferencesUIController : NSViewController
    {       
        #region Constructors

        // Called when created from unmanaged code
        public PreferencesUIController(IntPtr handle) : base (handle)
        {
            Initialize();
        }
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public PreferencesUIController (NSCoder coder) : base (coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the "PreferencesUI" nib from the main bundle. That name must match the interface
        /// file.
        /// </summary>
        public PreferencesUIController() : base("PreferencesUI", NSBundle.MainBundle)
        {
            Initialize ();
        }


        // Shared initialization code
        void Initialize ()
        {
        }

        #endregion

        /// <summary>
        /// The cast only works if the nib's root view is a PreferencesUI.
        /// </summary>
        public new PreferencesUI View {
            get {
                return (PreferencesUI)base.View;
            }
        }

        void ReleaseDesignerOutlets ()
        {
        }
    }
}
