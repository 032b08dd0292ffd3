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
        /// Setting MoveToActiveSpace first makes the window follow the active space before it is
        /// minimized.
        /// </summary>
        public override void WillMiniaturize (NSNotification notification)
        {
            // Move the window back to the space it opened on
            NSApplication.SharedApplication.MainWindow.CollectionBehavior = NSWindowCollectionBehavior.MoveToActiveSpace;
            // Minimize the window to the dock
            NSApplication.SharedApplication.MainWindow.Miniaturize(this.mainWindow);

        }

        public override void DidMove (NSNotification notification)
        {
            var menuBarHeight = AppHelper.MenubarHeight();

            // wait till we have all info.
            if (SpeedKeysValueCell.hudMenu_item_id != null)
            {
                //move the HUD
                SpeedKeysValueCell.hudMenu_item_id.HUDMenuMove(this.mainWindow.ConvertRectFromScreen(this.mainWindow.Frame), menuBarHeight);
            }
        }
    }
}
