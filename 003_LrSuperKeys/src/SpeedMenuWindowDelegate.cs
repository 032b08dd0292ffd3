using AppKit;
using Foundation;

namespace LrSuperKeys
{
	// Stores the SpeedMenu window location in the settings whenever the window is moved.
    public class SpeedMenuWindowDelegate : NSWindowDelegate
    {
        /// <summary>
        /// The window this delegate watches. It can be swapped through the write-only Window
        /// property.
        /// </summary>
        private NSWindow speedMenuWindow;
        public NSWindow Window
        {
            set { speedMenuWindow = value; }
        }
        public SpeedMenuWindowDelegate(NSWindow window)
        {
            speedMenuWindow = window;
        }
        /// <summary>
        /// Resizing saves nothing here. Only a move updates the stored settings.
        /// </summary>
        public override void DidResize(NSNotification notification)
        {
        }
        // Respond to a change in the windows position
        public override void DidMove(NSNotification notification)
        {
            // Changed location; update settings
            LrSuperKeysApp.sharedMenuBarManager.UpdateSettingsSpeedMenuSize(false);
        }
    }
}
