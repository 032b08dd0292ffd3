/*
 * Keeps the speed keys: one entry per develop parameter with its key, its increase and decrease
 * keys, and its small and large steps. They are held both in the static SuperKeys list the
 * keyboard hook reads and in a DataTable saved as XML with its schema. LoadSuperKeys fills the
 * list from that file, or from built-in defaults when there is none, then rebuilds the table from
 * the list. The Update methods change a row, copy it back into the list and rewrite the file, and
 * do nothing for a parameter not yet loaded. Without a validated licence the free edition binds at
 * most five keys.
 */
using AppKit;
using Foundation;
using ObjCRuntime;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

namespace LrSuperKeys
{
  public class LrCommands
  {
    public static string SpeedMenuParamTitle;
    public static string ShortcutParamTitle;
    private DataTable dtSuperKeys;
    /// <summary>
    /// Static, so every instance and KeyboardHook share one list; each LoadSuperKeys empties and
    /// refills it.
    /// </summary>
    public static List<LrCommands.SuperKey> SuperKeys;
    private const int MaxFreeSuperKeys = 5;
    public string lastParam;
    /// <summary>
    /// The value the plug-in last reported for lastParam, as it sent it.
    /// </summary>
    public string lastValue;
    public decimal minValue;
    public int maxValue;
    private static string minMaxDefaultChange;
    private static string minMaxExposureChange;
    private static string minMaxTempChange;
    private static string minMaxStraightenAngleChange;
    private static string minMaxSharpenRadiusChange;
    private static string minMaxPerspectiveRotateChange;
    private static string minMaxPerspectiveXYChange;
    private static string minMaxDefringeAmountChange;
    /// <summary>
    /// Order matters: entry i takes the i-th default key, so Exposure gets E, Contrast C and Tint
    /// Y, and from Texture on the entries start unbound.
    /// </summary>
    public string[] develop_params;
    public List<LrCommands.HSLmap> HSLParams;
    public List<LrCommands.localBrushMap> localBrushParams;
    /// <summary>
    /// Read once here, so a licence validated after this instance was built only counts for a new
    /// instance.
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
      develop_params = new string[] { "Exposure", "Contrast", "Highlights", "Shadows", "Whites", "Blacks", "Temperature", "Tint",
        "Texture", "Clarity", "Dehaze", "Vibrance", "Saturation", "straightenAngle", "SharpenRadius", "PerspectiveRotate",
        "PerspectiveX", "PerspectiveY", "DefringePurpleAmount", "DefringeGreenAmount" };
      SuperKeysXMLFile = Globals.SuperKeysXMLFile;
      // Without a validated licence the free edition's cap applies.
      FreeEdition = Globals.lrSKInfo?.IsLicensed != true;
      dtSuperKeys = new DataTable("SuperKeys") { Locale = CultureInfo.InvariantCulture };
      foreach (var field in new[] { "Param", "superKey", "Description", "IncreaseKey", "DecreaseKey" })
        dtSuperKeys.Columns.Add(field, typeof(string));
      foreach (var field in new[] { "DeltaChange", "DeltaChangeLarge", "DeltaChangeDefault", "DeltaChangeLargeDefault" })
        dtSuperKeys.Columns.Add(field, typeof(decimal));
      // Param is the primary key, so Rows.Find looks a row up by it, and adding a second row with
      // the same Param throws.
      dtSuperKeys.PrimaryKey = new[] { dtSuperKeys.Columns["Param"] };
    }

    public static string ActionSpeedKey { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    public static string SpeedMenuKey { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    /// <summary>
    /// In the free edition with five other parameters bound, binding a sixth returns unchanged.
    /// Rebinding one of those five counts only the other four and succeeds. Clearing a key with an
    /// empty code always goes through.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateSpeedKey(string param, string aKeyCode)
    {
      // The free edition binds no more than MaxFreeSuperKeys speed keys.
      if (FreeEdition && aKeyCode != "" && SuperKeys.FindAll(k => k.superKey != "" && k.Param != param).Count >= MaxFreeSuperKeys)
        return;
      UpdateField(param, "superKey", aKeyCode);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateDecreaseKey(string param, string aKeyCode)
    {
      UpdateField(param, "DecreaseKey", aKeyCode);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateIncreaseKey(string param, string aKeyCode)
    {
      UpdateField(param, "IncreaseKey", aKeyCode);
    }

    /// <summary>
    /// Needs both the table row and the list entry; if either is missing, nothing changes and
    /// nothing is written.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateField(string param, string field, string value)
    {
      DataRow row = dtSuperKeys.Rows.Find(param);
      int index = SuperKeys.FindIndex(k => k.Param == param);
      if (row == null || index < 0)
        return;
      row[field] = value;
      // The row is the changed copy; the list gets it back (SuperKey is a struct).
      SuperKeys[index] = FromRow(row);
      // The whole table is rewritten on each change. The inline schema lets ReadXml restore the
      // delta columns as decimals, which FromRow casts to.
      dtSuperKeys.WriteXml(SuperKeysXMLFile, XmlWriteMode.WriteSchema);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadSuperKeys()
    {
      SuperKeys.Clear();
      if (File.Exists(SuperKeysXMLFile))
      {
        // Emptied first so no row from an earlier load remains beside the file's rows.
        dtSuperKeys.Clear();
        dtSuperKeys.ReadXml(SuperKeysXMLFile);
        foreach (DataRow row in dtSuperKeys.Rows)
          SuperKeys.Add(FromRow(row));
      }
      else
        AssignDefaultSuperKeys(develop_params, FreeEdition);
      // Runs in both cases: it trims bindings past the free cap in the list and rebuilds the table
      // from the list. The file itself is written here only when it is missing.
      FillDataTableFromSuperKeys(FreeEdition);
      if (!File.Exists(SuperKeysXMLFile))
      {
        AppHelper.CreateApplicationDirs();
        dtSuperKeys.WriteXml(SuperKeysXMLFile, XmlWriteMode.WriteSchema);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AssignDefaultSuperKeys(string[] @params, bool FreeEdition)
    {
      string[] defaultKeys = { "E", "C", "H", "S", "W", "B", "T", "Y" };
      int keys = FreeEdition ? MaxFreeSuperKeys : defaultKeys.Length;
      for (int i = 0; i < @params.Length; i++)
      {
        string steps = @params[i] switch
        {
          "Exposure" => minMaxExposureChange,
          "Temperature" => minMaxTempChange,
          "straightenAngle" => minMaxStraightenAngleChange,
          "SharpenRadius" => minMaxSharpenRadiusChange,
          "PerspectiveRotate" => minMaxPerspectiveRotateChange,
          "PerspectiveX" or "PerspectiveY" => minMaxPerspectiveXYChange,
          "DefringePurpleAmount" or "DefringeGreenAmount" => minMaxDefringeAmountChange,
          _ => minMaxDefaultChange,
        };
        // For Exposure, "0.05,0.25" gives small 0.05 and large 0.25. The invariant culture keeps
        // the point as the decimal separator whatever the user's locale.
        decimal small = decimal.Parse(steps.Split(',')[0], CultureInfo.InvariantCulture);
        decimal large = decimal.Parse(steps.Split(',')[1], CultureInfo.InvariantCulture);
        SuperKeys.Add(new SuperKey { Param = @params[i], Description = @params[i], superKey = i < keys ? defaultKeys[i] : "",
          DeltaChange = small, DeltaChangeLarge = large, DeltaChangeDefault = small, DeltaChangeLargeDefault = large,
          HUDcolor = NSColor.SystemTeal, IncreaseKey = "Equal", DecreaseKey = "Minus", ChangeValueInfo = StepInfo(small, large) });
      }
    }

    /// <summary>
    /// bound counts bound keys in list order, and only in the free edition. With seven bound, the
    /// first five keep their keys and the sixth and seventh are cleared in both the list and the
    /// table.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FillDataTableFromSuperKeys(bool FreeEdition)
    {
      dtSuperKeys.Clear();
      int bound = 0;
      for (int i = 0; i < SuperKeys.Count; i++)
      {
        SuperKey key = SuperKeys[i];
        // Past the free edition's cap a speed key stays unbound.
        if (key.superKey != "" && FreeEdition && ++bound > MaxFreeSuperKeys)
        {
          key.superKey = "";
          // The entry is a struct copy, so the cleared key is stored back by index.
          SuperKeys[i] = key;
        }
        dtSuperKeys.Rows.Add(key.Param, key.superKey, key.Description, key.IncreaseKey, key.DecreaseKey,
          key.DeltaChange, key.DeltaChangeLarge, key.DeltaChangeDefault, key.DeltaChangeLargeDefault);
      }
    }

    /// <summary>
    /// HUDcolor is not stored in the table, so every loaded entry is teal. ChangeValueInfo comes
    /// from the default steps, not the current ones.
    /// </summary>
    static SuperKey FromRow(DataRow row)
    {
      return new SuperKey { Param = (string)row["Param"], superKey = (string)row["superKey"], Description = (string)row["Description"],
        IncreaseKey = (string)row["IncreaseKey"], DecreaseKey = (string)row["DecreaseKey"],
        DeltaChange = (decimal)row["DeltaChange"], DeltaChangeLarge = (decimal)row["DeltaChangeLarge"],
        DeltaChangeDefault = (decimal)row["DeltaChangeDefault"], DeltaChangeLargeDefault = (decimal)row["DeltaChangeLargeDefault"],
        HUDcolor = NSColor.SystemTeal, ChangeValueInfo = StepInfo((decimal)row["DeltaChangeDefault"], (decimal)row["DeltaChangeLargeDefault"]) };
    }

    /// <summary>
    /// A step's range: from one unit in the default small step's last decimal to ten default large steps.
    /// </summary>
    static GetNumberInfoStruct StepInfo(decimal small, decimal large)
    {
      // Bits 16 to 23 of the decimal's fourth word hold its scale, the count of decimal places.
      // Small 0.05 gives 2, so MinValue is 0.01, and with large 0.25 MaxValue is 2.5. "1,5" gives
      // 0, an integer step with MinValue 1 and MaxValue 50.
      int decimals = (decimal.GetBits(small)[3] >> 16) & 0xFF;
      return new GetNumberInfoStruct { DecimalPlaces = decimals, IsInteger = decimals == 0, MinValue = 1m / (decimal)Math.Pow(10, decimals), MaxValue = 10 * large };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static LrCommands()
    {
      // "small,large" steps: DeltaChange and, with shift, DeltaChangeLarge.
      minMaxDefaultChange = "1,5";
      minMaxExposureChange = "0.05,0.25";
      minMaxTempChange = "50,250";
      minMaxStraightenAngleChange = "0.1,1";
      minMaxSharpenRadiusChange = "0.1,0.5";
      minMaxPerspectiveRotateChange = "0.1,1";
      minMaxPerspectiveXYChange = "1,5";
      minMaxDefringeAmountChange = "1,5";
      SuperKeys = new List<LrCommands.SuperKey>();
      // Held, the action speed key is the modifier of the action keys (ModifierKeyTypes.ActionKey).
      ActionSpeedKey = "Grave";
      // In KeyboardHook, a press of this key toggles the speed menu window and is swallowed.
      SpeedMenuKey = "F13";
    }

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
    /// A value type: an element read from SuperKeys is a copy, so a change only sticks once written
    /// back by index, as UpdateField and FillDataTableFromSuperKeys do.
    /// </summary>
    public struct SuperKey
    {
      public string Param;
      public string superKey;
      public string Description;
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
