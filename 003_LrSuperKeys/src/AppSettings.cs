namespace LrSuperKeys
{
	/// <summary>
	/// Settings of the control panel and the shortcut store. The preset order and the presets are
	/// JSON (a list of names, and name to controls set).
	/// </summary>
	public static class AppSettings
	{
		public static bool DisablePlugin { get; set; }
		public static bool ListCompact { get; set; }
		public static bool EnableMaskingUi { get; set; }
		public static string ActiveLocalAdjustmentsPreset { get; set; } = "";
		public static string ActiveLocalAdjustmentsPresetOrder { get; set; } = "[]";
		public static string LocalAdjustmentsControlsSet { get; set; } = "";
		public static string LocalAdjustmentPresets { get; set; } = "{}";
		public static string LastLocalAdjustmentState { get; set; } = "Last State";
		public static Actions DataStore { get; set; }

		public static void Init()
		{
		}

		public static object UpdateDataStore(Actions actions)
		{
			DataStore = actions;
			return new FileIOObject.SuccessObj { Real = "Shortcuts saved" };
		}
	}
}
