using System.Collections;
using AppKit;
using Foundation;
using static LrSuperKeys.ActionClass;
using LrSuperKeys;
using CoreGraphics;

namespace LrSuperKeys
{
    /// <summary>
    /// Static holder for the speed-key panel's size and its list of speed-key labels. It declares a
    /// routine that draws every panel into a given stack view and handlers for key presses and
    /// clears on the speed-key, increase and decrease labels. It also has a shared routine for
    /// updating increase and decrease shortcuts and a loader for the default keys.
    /// </summary>
    class SpeedKeyPanel
    {
        public static int PanelWidth;
        public static int PanelHeight;
        public static ArrayList SpeedKeyLabels;


        public static void DrawAllPanels(NSStackView SpeedKeysStackView)
        {
        }

        static void SuperKeyLabel_OnClearSpeedKey(object sender)
        {
        }

        static void DecreaseKeyLabel_ClearSpeedKey(object sender)
        {
        }

        static void IncreaseKeyLabel_ClearSpeedKey(object sender)
        {
        }

        static void DecreaseKeyLabel_Key_Down(object sender, NSKey keyPressed, ModifierKeyTypes modifierKey)
        {
        }

        static void IncreaseKeyLabel_Key_Down(object sender, NSKey keyPressed, ModifierKeyTypes modifierKey)
        {
        }

        static void UpdateIncreaseDecreaseShortcut(object sender, string keyPressed, bool updateIncreaseShortcut)
        {
        }

        static void SuperKeyLabel_OnKeyDown(object sender, NSKey keyPressed, ModifierKeyTypes modifierKey)
        {
        }

        public static void LoadDefaultKeys()
        {
        }
    }
}
