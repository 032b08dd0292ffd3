using System;
using System.Data;
using System.Globalization;
using System.IO;

namespace LrSuperKeys
{
	/// <summary>
	/// Settings are kept as key/value rows in a DataTable.
	/// </summary>
	public class UserSettings
	{
		DataTable dtUserSettings = new DataTable();
		void CreateSettingInTable(string key, object value)
		{
			dtUserSettings.Rows.Add(key, Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		#region usersettings interface
		/// <summary>
		/// Key and Value columns, filled from the settings file (Globals.UserSettingsXMLFile) when
		/// there is one.
		/// </summary>
		public UserSettings()
		{
			dtUserSettings.TableName = "UserSetting";
			dtUserSettings.Columns.Add("Key", typeof(string));
			dtUserSettings.Columns.Add("Value", typeof(string));
			dtUserSettings.PrimaryKey = new[] { dtUserSettings.Columns["Key"] };
			if (File.Exists(Globals.UserSettingsXMLFile))
				dtUserSettings.ReadXml(Globals.UserSettingsXMLFile);
		}
		public void AppendSetting(string key, object value)
		{
			if (!ExistsSetting(key))
				SetSetting(key, value);
		}
		/// <summary>
		/// Updates the setting, or creates it, and writes the settings file.
		/// </summary>
		public void SetSetting(string key, object value)
		{
			var row = dtUserSettings.Rows.Find(key);
			if (row == null)
				CreateSettingInTable(key, value);
			else
				row["Value"] = Convert.ToString(value, CultureInfo.InvariantCulture);
			dtUserSettings.WriteXml(Globals.UserSettingsXMLFile, XmlWriteMode.WriteSchema);
		}

		public bool ExistsSetting(string key)
		{
			return dtUserSettings.Rows.Find(key) != null;
		}

		/// <summary>
		/// The stored value as the default value's type; the default when there is none.
		/// </summary>
		public object GetSetting(string key, object defaultValue)
		{
			var row = dtUserSettings.Rows.Find(key);
			if (row == null)
				return defaultValue;
			return defaultValue == null ? row["Value"] : Convert.ChangeType(row["Value"], defaultValue.GetType(), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The editor update rate last set.
		/// </summary>
		public double UpdateLrRate
		{
			set { SetSetting(Prefs.UpdateLrRate, value); }
		}
		#endregion
	}
}
