using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace LrSuperKeys
{
    /// <summary>
    /// Holds static layout state for the masking and local-preset panels: the panel size, the local
    /// presets stack view and the masking view. It also declares static entry points for building
    /// those panels and saving the local preset list, plus click handlers for their buttons.
    /// </summary>
    public class MaskingPresetPanel
    {
        public static int PanelHeight;
        public static int PanelWidth;
        public static NSStackView LocalPresetsStackView;
        public static NSView pnlMasking;

        public MaskingPresetPanel()
        {

        }

        public static void CreateMaskingPanel(string maskDescription, string maskOption, int xPos)
        {          
        }

        static void MaskingTool_Click(object sender, EventArgs e)
        {
        }

        static void MaskingButton_Activated(object sender, EventArgs e)
        {
        }

        public static void CreateLocalPresetPanel(string fileName)
        {
        }

        static void RemoveLocalPresetbutton_click(object sender, EventArgs e)
        {
        }

        public static void SaveLocalPresetList()
        {
        }
    }
}
