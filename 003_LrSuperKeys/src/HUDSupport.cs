using CoreGraphics;

namespace LrSuperKeys
{
    /// <summary>
    /// Keeps the pointer and focus out of the HUD's way while it fades, and hears its opacity.
    /// </summary>
    public class DockSpeed
    {
        public static DockSpeed Instance = new DockSpeed();

        // Where the pointer was in the editor when the HUD came up.
        public CGPoint LrScreenHUDMouse;
        public float HUDFadeOutRate;

        public void MoveLrHUDMouseToLeftOfHUDPoint(float x)
        {
        }

        public void RestoreLR()
        {
        }

        public void ReportHUDOpacityLevel(nfloat opacity)
        {
        }
    }

    /// <summary>
    /// The settings side car that the HUD opens while it is dragged.
    /// </summary>
    public static class LrCPanelController
    {
        public static bool IsSettingsSideCarOpen;

        public static void ShowHideSetupSideCar(bool show)
        {
        }
    }

    /// <summary>
    /// Turns on the editor's side of the user keys.
    /// </summary>
    public static class StartOfUserKeys
    {
        public static void ShowPlugin()
        {
        }
    }
}
