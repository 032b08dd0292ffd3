using System;
using Foundation;
using AppKit;

namespace LrSuperKeys
{
	#region NotificationsUIController
    //this class is instantiated and overrides the base NSWindowController class
    //for the actual NSWindow class set up in the Storyboard.


    /// <summary>
    /// Window controller for the notifications panel
    /// </summary>
    [Register("NotificationsUIController")]
    public class NotificationsUIController : NSWindowController
	{

		#region Constructors
		// Called when created from unmanaged code
		public NotificationsUIController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public NotificationsUIController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Called when created directly in code
		public NotificationsUIController () : base ("NotificationsUI")
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

        #endregion

        #region subscribed and user Panel events

        /// <summary>
        /// Runs once the nib outlets are connected. The content becomes layer-backed, and dragging
        /// anywhere on the background moves the window.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            //Tweak the window control behaviours and ux behaviours after everything else in initialised.
            Window.ContentView.WantsLayer = true;
            Window.MovableByWindowBackground = true;
        }

        #endregion

    }
    #endregion
}
