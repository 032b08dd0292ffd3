using System.Data;

namespace LrSuperKeys
{
	/// <summary>
	/// Settings are kept as key/value rows in a DataTable.
	/// </summary>
	public class UserSettings
	{
		DataTable dtUserSettings = new DataTable();
		void CreateSettingInTable(string key, object value)
		{}
		#region usersettings interface
		public UserSettings()
		{}
		public void AppendSetting(string key, object value)
		{}
		public void SetSetting(string key, object value)
		{}

		public bool ExistsSetting(string key)
		{
			return false;
		}

		public object GetSetting(string key, object defaultValue)
		{
			return defaultValue;
		}

		/// <summary>
		/// The editor update rate last set.
		/// </summary>
		public double UpdateValue { get; set; }
		#endregion
	}
}
