using System;
using System.IO;
using AppKit;
using ApplicationServices;
using CoreGraphics;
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
    /// Holds one of Hue, Sat, Lum or BW; HIDDEN, the default enum value, until something assigns
    /// an option.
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
      // Both as "major minor" (the running one from LrKCControl_Rev, as FormatVersionString makes it).
      var running = LrKCControl_Rev.Split(' ', '.');
      return new Version(UpdateVersion.Replace(' ', '.')).CompareTo(new Version(running[1] + "." + running[2]));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetFocusToLr()
    {
      // The editor's running application (the ids MainUI.ConnectToLR looks for) comes to the front.
      foreach (var bundleId in new[] { "com.adobe.LightroomClassicCC7", "com.adobe.Lightroom5", "com.adobe.LightroomCC-B" })
        foreach (var app in NSRunningApplication.GetRunningApplications(bundleId))
          if (app.Activate(NSApplicationActivationOptions.ActivateIgnoringOtherWindows))
            return;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SendShortcutToLr(string shortCut)
    {
      SetFocusToLr();
      MacSendShortCut(shortCut);
    }

    /// <summary>
    /// Posts "z y command shift option" as key events: each key in turn, down and up, with the named
    /// modifiers. They carry this process's id as user data, so the keyboard hook lets them pass.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void MacSendShortCut(string shortcut)
    {
      var modifiers = new System.Collections.Generic.Dictionary<string, CGEventFlags> { ["command"] = CGEventFlags.Command,
        ["shift"] = CGEventFlags.Shift, ["option"] = CGEventFlags.Alternate, ["control"] = CGEventFlags.Control };
      var words = shortcut.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      CGEventFlags flags = 0;
      foreach (var word in words)
        if (modifiers.TryGetValue(word, out var flag))
          flags |= flag;
      KeyboardHook.sendingKeyboardShortCut = true;
      foreach (var word in words)
        if (!modifiers.ContainsKey(word) && Enum.TryParse(char.IsDigit(word[0]) ? "D" + word : word, true, out NSKey key))
          foreach (bool down in new[] { true, false })
          {
            var keyEvent = new CGEvent(null, (ushort)key, down) { Flags = flags };
            keyEvent.SetLongValueField(CGEventField.EventSourceUserData, Environment.ProcessId);
            CGEvent.Post(keyEvent, CGEventTapLocation.HID);
          }
      KeyboardHook.sendingKeyboardShortCut = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ShowHTMLMsg(int msgID, string title, string message)
    {
      // The notifications panel comes forward once its page has loaded.
      ((NotificationsUI)new NotificationsUIController().Window).ShowHTMLMessage(msgID, title, message, false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ShowMsg(string title, string message)
    {
      new NSAlert { MessageText = title, InformativeText = message }.RunModal();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static Globals()
    {
      // The user's application-data folder (XDG_CONFIG_HOME, else under HOME).
      rootAppDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "LrSuperKeys");
      // The settings file and the one settings store the screens share.
      UserSettingsXMLFile = Path.Combine(rootAppDataDirectory, "UserSettings.xml");
      SuperKeysXMLFile = Path.Combine(rootAppDataDirectory, "SuperKeys.xml");
      ShortCutsXMLFile = Path.Combine(rootAppDataDirectory, "ShortCuts.json");
      // The update-rate slider's top stop, SendInterval + 2 = 100, sends each step; below it steps are buffered.
      SendInterval = 98;
      userSettings = new UserSettings();
      // The running version, and where the update check asks (setting LRSK_UPDATE_URL, on this machine by default).
      LrKCControl_Rev = "LrSuperKeys " + typeof(Globals).Assembly.GetName().Version.ToString(2);
      UpdateURL = Environment.GetEnvironmentVariable("LRSK_UPDATE_URL") ?? "http://localhost:8791/LrSuperKeys/version?";
      // The licence server that verifies serial numbers (setting LRSK_LICENSE_URL, on this machine by default).
      LicenseServiceURL = Environment.GetEnvironmentVariable("LRSK_LICENSE_URL") ?? "http://localhost:8790/";
    }

    /// <summary>
    /// HIDDEN is 0; the options run from 1 to 4 in declaration order, as the HSL selector's subview
    /// identifiers "1".."4". Reordering the members changes any stored numeric value.
    /// </summary>
    public enum HSLoptions
    {
      HIDDEN = 0,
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
