using Foundation;
using AppKit;
using ObjCRuntime;

namespace LrSuperKeys
{
    public class MainWindowDelegate : NSWindowDelegate 
    {
        private NSWindow mainWindow;

        public NSWindow Window
        {
            set
            {
                mainWindow = value;
            }
        }

        public MainWindowDelegate (NSWindow window)
        {
            this.Window = window;
        }

        /// <summary>
        /// Setting MoveToActiveSpace as the window is minimized makes it follow the active space.
        /// </summary>
        public override void WillMiniaturize (NSNotification notification)
        {
            // Move the window back to the space it opened on
            this.mainWindow.CollectionBehavior = NSWindowCollectionBehavior.MoveToActiveSpace;

        }

        public override void DidMove (NSNotification notification)
        {
            var menuBarHeight = AppHelper.MenubarHeight();

            // wait till we have all info.
            if (SpeedKeysValueCell.hudMenu_item_id != null)
            {
                //move the HUD
                SpeedKeysValueCell.hudMenu_item_id.HUDMenuMove(this.mainWindow.Frame, menuBarHeight);
            }
        }
    }
}
