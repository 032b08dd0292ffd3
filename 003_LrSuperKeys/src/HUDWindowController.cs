/*
 * Gives the controller a new HUDWindow as its window as soon as it is constructed.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using CoreGraphics;

namespace LrSuperKeys
{
    public class HUDWindowController : NSWindowController
    {
        #region Constructors
        public HUDWindowController () 
        {
            Window = new HUDWindow();
        }

        #endregion
    }
}
