using AppKit;
using Foundation;
using ObjCRuntime;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;

namespace LrSuperKeys
{
  /// <summary>
  /// Per-parameter key bindings and step sizes, backed by a DataTable and a shared static list.
  /// </summary>
  public class LrCommands
  {
    public static string SpeedMenuParamTitle;
    public static string ShortcutParamTitle;
    private DataTable dtSuperKeys;
    /// <summary>
    /// Static, so all LrCommands instances share one key list.
    /// </summary>
    public static List<LrCommands.SuperKey> SuperKeys;
    /// <summary>
    /// Compile-time limit of 5 keys; a const is inlined into callers, so changing it needs a
    /// rebuild.
    /// </summary>
    private const int MaxFreeSuperKeys = 5;
    public string lastParam;
    /// <summary>
    /// The value the plug-in last reported for lastParam, as it sent it.
    /// </summary>
    public string lastValue;
    /// <summary>
    /// minValue is decimal while maxValue is int, so fractional minimums keep their precision but
    /// maximums do not.
    /// </summary>
    public decimal minValue;
    public int maxValue;
    /// <summary>
    /// Per-kind step strings; each applies only to the parameter family in its name.
    /// </summary>
    private static string minMaxDefaultChange;
    private static string minMaxExposureChange;
    private static string minMaxTempChange;
    private static string minMaxStraightenAngleChange;
    private static string minMaxSharpenRadiusChange;
    private static string minMaxPerspectiveRotateChange;
    private static string minMaxPerspectiveXYChange;
    private static string minMaxDefringeAmountChange;
    public string[] develop_params;
    public List<LrCommands.HSLmap> HSLParams;
    public List<LrCommands.localBrushMap> localBrushParams;
    /// <summary>
    /// The instance flag and the FreeEdition parameters are separate values. A method uses its
    /// argument, not this field, unless it reads the field explicitly.
    /// </summary>
    private bool FreeEdition;
    public string SuperKeysXMLFile;
    /// <summary>
    /// The editor's f-stop values; empty until the editor's settings have arrived.
    /// </summary>
    public string FStopValues = "";

    [MethodImpl(MethodImplOptions.NoInlining)]
    public LrCommands()
    {
    }

    public static string ActionSpeedKey { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    public static string SpeedMenuKey { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateSpeedKey(string param, string aKeyCode)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateDecreaseKey(string param, string aKeyCode)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateIncreaseKey(string param, string aKeyCode)
    {
    }

    /// <summary>
    /// Field names are strings, so a misspelt field is not caught at compile time.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateField(string param, string field, string value)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadSuperKeys()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AssignDefaultSuperKeys(string[] @params, bool FreeEdition)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FillDataTableFromSuperKeys(bool FreeEdition)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static LrCommands()
    {
    }

    /// <summary>
    /// Maps one parameter to its H, S, L and BW variants, matching Globals.HSLoptions.
    /// </summary>
    public class HSLmap
    {
      public string param;
      public string description;
      public string H;
      public string S;
      public string L;
      public string BW;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public HSLmap()
      {
      }
    }

    public class localBrushMap
    {
      public string param;
      public string localparam;
      public string description;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public localBrushMap()
      {
      }
    }

    /// <summary>
    /// Value type: copies taken from the list are independent, so an edit must be written back to
    /// the list entry.
    /// </summary>
    public struct SuperKey
    {
      public string Param;
      public string superKey;
      public string Description;
      /// <summary>
      /// The *Default fields keep the defaults, so the current steps can be reset to them.
      /// </summary>
      public Decimal DeltaChange;
      public Decimal DeltaChangeLarge;
      public Decimal DeltaChangeDefault;
      public Decimal DeltaChangeLargeDefault;
      public NSColor HUDcolor;
      public string IncreaseKey;
      public string DecreaseKey;
      public GetNumberInfoStruct ChangeValueInfo;
    }
  }
}
