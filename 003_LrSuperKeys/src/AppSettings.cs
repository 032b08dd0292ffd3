namespace LrSuperKeys
{
	/// <summary>
	/// Settings of the control panel and the shortcut store. The preset order and the presets are
	/// JSON (a list of names, and name to controls set).
	/// </summary>
	public static class AppSettings
	{
		/// <summary>
		/// The control panel's settings live in the one settings store (Globals.userSettings).
		/// </summary>
		static UserSettings Store => Globals.userSettings;

		/// <summary>
		/// Whether the helper is off: the inverse of SpeedKeys.Enabled, the one on/off flag.
		/// </summary>
		public static bool DisablePlugin => !SpeedKeys.Enabled;
		public static bool ListCompact { get => (bool)Store.GetSetting("ListCompact", false); set => Store.SetSetting("ListCompact", value); }
		public static bool EnableMaskingUi => (bool)Store.GetSetting("EnableMaskingUi", true);
		public static string ActiveLocalAdjustmentsPreset { get => (string)Store.GetSetting("ActiveLocalPreset", ""); set => Store.SetSetting("ActiveLocalPreset", value); }
		public static string ActiveLocalAdjustmentsPresetOrder { get => (string)Store.GetSetting("LocalPresetsOrder", "[]"); set => Store.SetSetting("LocalPresetsOrder", value); }
		public static string LocalAdjustmentsControlsSet { get => (string)Store.GetSetting("LocalAdjustmentsControlsSet", ""); }
		public static string LocalAdjustmentPresets { get => (string)Store.GetSetting(Prefs.LocalPresets, "{}"); set => Store.SetSetting(Prefs.LocalPresets, value); }
		public static string LastLocalAdjustmentState { get; } = "Last State";
		public static Actions DataStore { get; set; }

		/// <summary>
		/// Nothing to load: each setting is read from the store when asked for.
		/// </summary>
		public static void Init()
		{
		}

		/// <summary>
		/// Makes the actions the store and saves it: SuccessObj, or WriteFileError (the store then
		/// stays as it was).
		/// </summary>
		public static object UpdateDataStore(Actions actions)
		{
			var previous = DataStore;
			DataStore = actions;
			try
			{
				ActionClass.SaveShortcuts();
			}
			catch (System.Exception e)
			{
				DataStore = previous;
				return new FileIOObject.WriteFileError { Error = e };
			}
			return new FileIOObject.SuccessObj { Message = "Shortcuts saved" };
		}
	}
}
