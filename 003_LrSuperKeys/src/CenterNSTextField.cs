/*
 * A text field cell type derived from NSTextFieldCell that overrides drawing of the cell's
 * interior.
 */
using AppKit;
using CoreGraphics;

namespace LrSuperKeys
{
    public class CenterNSTextField: NSTextFieldCell
    {
        public CenterNSTextField()
        {
        }

        public override void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
        {
        }

     }
}
