using System;
using System.IO;
using AppKit;
using ApplicationServices;
using LogicNP.CryptoLicensing;
using LrSuperKeys;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace LrSuperKeys
{
  /// <summary>
  /// Process-wide settings and helpers. All members are static, so every component shares one copy.
  /// </summary>
  public static class Globals
  {
    /// <summary>
    /// Readonly: it can be assigned only in the static constructor.
    /// </summary>
    public static readonly int TrialUserSettingsCount;
    public static readonly int TrayIconMessageID;
    public static int DefaultUpdateLrRate;
    public static string rootAppDataDirectory;
    public static string LightroomTaskName;
    public static string UserSettingsXMLFile;
    public static string SuperKeysXMLFile;
    public static string ShortCutsXMLFile;
    /// <summary>
    /// Shared licence and device snapshot. It is a mutable static, so any component may replace it.
    /// </summary>
    public static LrSKInfo lrSKInfo;
    public static string validationKey;
    public static string LicenseServiceURL;
    public static string trialKey;
    public static string CurrentLrModule;
    public static string CurrentLrTool;
    public static string LicensedTo;
    /// <summary>
    /// Holds one of Hue, Sat, Lum or BW. As the default enum value, Hue is selected until something
    /// assigns another option.
    /// </summary>
    public static Globals.HSLoptions HSLSelection;
    public static UserSettings userSettings;
    public static object mainUI;
    public static int PageViewWidth;
    public static int SendInterval;
    public static bool LrKC_Prefs_AllowPresetsInCatalog;
    public static bool LrKC_Prefs_RevealPanelAfterToggle;
    public static bool LrKC_Prefs_ConstrainCrop;
    /// <summary>
    /// Version strings for the news and update checks, and the addresses they ask.
    /// </summary>
    public static string LrKCControl_Rev;
    public static string LrKC_LatestVersion;
    public static string LrKC_LastBetaVersion;
    public static string LrKC_LastCompleteRelease;
    public static string UpdateVersion;
    public static string NewsURL;
    public static string UpdateURL;

    /// <summary>
    /// Compares the running version with the latest one the update check reported.
    /// </summary>
    public static int comparePluginVersion()
    {
      return 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetFocusToLr()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SendShortcutToLr(string shortCut)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void MacSendShortCut(string shortcut)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ShowHTMLMsg(int msgID, string title, string message)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ShowMsg(string title, string message)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static Globals()
    {
      // The user's application-data folder (XDG_CONFIG_HOME, else under HOME).
      rootAppDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "LrSuperKeys");
    }

    /// <summary>
    /// Underlying values run from 0 to 3 in declaration order. Reordering the members changes any
    /// stored numeric value.
    /// </summary>
    public enum HSLoptions
    {
      HIDDEN = -1,
      Hue,
      Sat,
      Lum,
      BW,
    }

    /// <summary>
    /// Static-only sizing constants grouped under a struct name; no instance state is kept.
    /// </summary>
    public readonly struct MenuButton
    {
      public static int MarkerWidth;
      public static int FontSize;
      public static int Height;

      [MethodImpl(MethodImplOptions.NoInlining)]
      static MenuButton()
      {
        MarkerWidth = 4;
        FontSize = 14;
        Height = 36;
      }
    }

    public readonly struct SpeedKeyPanel
    {
      public static int Height;
      public static int FontSize;

      [MethodImpl(MethodImplOptions.NoInlining)]
      static SpeedKeyPanel()
      {
      }
    }
  }
}
