/*
 * Declares a Core Foundation encoding enum, the HSL HUD size values, and string constants that
 * name preferences.
 */
namespace LrSuperKeys
{
    /// <summary>
    /// The uint base and these values let members be passed directly as the encoding argument of
    /// the CFString calls in MacOSAccessibilityHelper.
    /// </summary>
    public enum CFStringBuiltInEncodings : uint { ASCII = 0x0600, UTF8 = 0x08000100 }

    /// <summary>
    /// Each member carries its size as its value, so casting Default to int gives 130.
    /// </summary>
    public enum HSLHUDSizes { Small = 100, Default = 130, Large = 170 }

    public static class Prefs
    {
		public const string HSLColorZoneHeight = "HSLColorZoneHeight";
		public const string HUDNudge = "HUDNudge";
		public const string SpeedMenuPosition = "SpeedMenuPosition";
		public const string SpeedMenuSize = "SpeedMenuSize";
		public const string UpdateLrRate = "UpdateLrRate";
		public const string DragSensitivity = "DragSensitivity";
		public const string LocalPresets = "LocalPresets";
		public const string HUDPosition = "HUDPosition";
		public const string HSLPosition = "HSLPosition";
		public const string HUDStyle = "HUDStyle";
		public const string HSLHUDSize = "HSLHUDSize";
	}
}
