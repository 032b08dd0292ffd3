using System;
using AppKit;
using Foundation;
using System.Runtime.CompilerServices;

namespace LrSuperKeys
{
    /// <summary>
    /// Shortcut text for each platform, kept side by side.
    /// </summary>
    public struct KeyboardShortCut
    {
        public string Description;              //e.g. Jump to preset folder range
        public string MacCommand;               //e.g. z y command shift option
        public string WinCommand;               //e.g. z y control shift alt  
    }

    public struct DevelopPreset
    {
        public string Folder;
        public string Name;
        public string ID;
    }

    /// <summary>
    /// Values go up in steps of 10.
    /// </summary>
    public enum MaskingToolTypes
    {
        Brush = 10,
        Radial = 20,
        Linear = 30,
        ColorRange = 40,
        LuminanceRange = 50,
        Subject = 60,
        Sky = 70,
        Background = 80,
        Objects = 90,
        People = 100,
    }
    public struct MaskingPreset
    {
        public MaskingToolTypes MaskingTool;
        public string PresetFileName;
    }

    public struct LrFunction
    {
        public string Description;
        public string FunctionCommandString;
        //e.g. AutoSyncEnabled,true
    }
    public enum ActionType
    {
        MaskingPreset = 5,
        DevelopPreset = 10,
        KeyboardShortCut = 20,
        LrFunction = 30,
    }
    /// <summary>
    /// One configured action. Type selects which of the nested preset, shortcut or function fields
    /// applies.
    /// </summary>
    public record Action
    {
        public bool IsSingleKeyShortcut;  //false = 2 keys
        public string ActionKey; //turn the key in the key field into the string value as sent by LrC - also the Value is ordinal not int
        public ModifierKeyTypes ModifierKey; //turn the key in the modifier field into the string value as sent by LrC
        public ActionType Type;
        public KeyboardShortCut keyboardShortCut;
        public DevelopPreset developPreset;
        public MaskingPreset maskingPreset;
        public LrFunction lrFunction;
        public bool IsBeingUpdated;    

        // The shortcuts page's view of an action: where it is stored and how it is shown.
        public string dictionaryKey;
        public string actionFilePath;
        public string actionName;
        public string actionKey;
        public ModifierKeyTypes? actionModifiers;
        public string ShortcutName;
        public string ActionValue;
        public string ShiftKey;
        public string TransferableFilePath;
        public bool IsEnabled;
        public string Commands;
        public bool Group;
        public string IsInAPackage;

        /// <summary>
        /// The action in the form it is stored in: the keystroke recorded last (an edit's
        /// actionKey, else a new shortcut's ActionValue) is the one the action keys match, and a
        /// shortcut without a type sends its name as an editor keyboard shortcut.
        /// </summary>
        public Action Regularize()
        {
            var action = this with { ActionKey = actionKey ?? ActionValue, ModifierKey = actionModifiers ?? ModifierKey };
            if (action.Type == 0)
                action = action with { Type = ActionType.KeyboardShortCut, keyboardShortCut = new KeyboardShortCut { Description = ShortcutName, MacCommand = ShortcutName } };
            return action;
        }

        /// <summary>
        /// The action with its empty texts cleared (null).
        /// </summary>
        public Action NullifyProps()
        {
            return this with
            {
                actionKey = actionKey == "" ? null : actionKey,
                ActionValue = ActionValue == "" ? null : ActionValue,
                ShiftKey = ShiftKey == "" ? null : ShiftKey,
                Commands = Commands == "" ? null : Commands
            };
        }
    }

    /// <summary>
    /// The kinds of function command the plug-in takes.
    /// </summary>
    public static class Constants
    {
        public const string LrCSettings = "LrCSettings";
        public const string LrCAction = "LrCAction";
        public const string LrCReset = "LrCReset";
        /// <summary>
        /// The accessibility element of the editor window, once known.
        /// </summary>
        public static NSObject AccId;
    }

    /// <summary>
    /// Sends function commands and parameter updates to the plug-in.
    /// </summary>
    public static class LrCAccess
    {
        /// <summary>
        /// One line "kind:cmd", with ":extra" when there is one.
        /// </summary>
        public static void RunFunctionCommand(string kind, string cmd, string extra)
        {
            lrSocketTX.SendCommand(kind + ":" + cmd + (extra == "" ? "" : ":" + extra));
        }
    }

    /// <summary>
    /// Each command is "Name,value". bool.ToString sends "True" or "False".
    /// </summary>
    public static class LrCSettings
    {
        /// <summary>
        /// Allow or Disallow Presets in Catalog
        /// default is to Allow - but local plugin rejects all changes anyway
        /// when Preset in Catalog is disabled (e.g. catalog is stored remotely)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPresetsInCatalogFlagInPlugin()
        {
            var cmd = "AllowPresetsInCatalog," +  Globals.LrKC_Prefs_AllowPresetsInCatalog.ToString() ;

            LrCAccess.RunFunctionCommand(Constants.LrCSettings, cmd, "");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdatePluginRevealPanels()
        {
            var cmd = "RevealPanel," + Globals.LrKC_Prefs_RevealPanelAfterToggle.ToString();

            LrCAccess.RunFunctionCommand(Constants.LrCSettings, cmd, "");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdatePluginConstrainCrop()
        {
            var cmd = "ConstrainCrop," + Globals.LrKC_Prefs_ConstrainCrop.ToString();

            LrCAccess.RunFunctionCommand(Constants.LrCSettings, cmd, "");
        }

    }

    public static class Accessibility
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Check()
        {
            // The trusted result is discarded; this call only triggers the system check.
            IOKit.AXIsProcessTrusted();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Request()
        {
            // Asks for permission to listen for input events.
            IOKit.IOHIDRequestAccess(IOHIDRequestType.kIOHIDRequestTypeListenEvent);
        }
    }

}
