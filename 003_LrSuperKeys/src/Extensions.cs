using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Newtonsoft.Json;

namespace LrSuperKeys
{
	/// <summary>
	/// Helpers the screens share: view chores, the local-adjustment preset JSON, prompts.
	/// </summary>
	public static class Extensions
	{
		#region Views

		/// <summary>
		/// Has the pages in the view drawn again after a change.
		/// </summary>
		public static void CorrectSubViews(this NSView view)
		{
			foreach (var subview in view.Subviews)
				subview.NeedsDisplay = true;
		}

		public static void RemoveAllArrangedSubviews(this NSStackView stackView)
		{
			stackView.ArrangedSubviews.ToList().ForEach(it => stackView.RemoveArrangedSubview(it));
		}

		/// <summary>
		/// The control panel's calls (mask selections, control refreshes) go to the plug-in, one
		/// line each.
		/// </summary>
		public static void SendMessageToPlugin(object sender, string message)
		{
			lrSocketTX.SendCommand(message);
		}

		#endregion

		#region Text and JSON

		/// <summary>
		/// The UTF-16 units of the string.
		/// </summary>
		public static char[] ToUnicodeArray(this string value)
		{
			return value.ToCharArray();
		}

		public static List<string> JsonElementToList(this string json)
		{
			return JsonConvert.DeserializeObject<List<string>>(json) ?? new List<string>();
		}

		public static Dictionary<string, string> JsonElementToDictionary(this string json)
		{
			return JsonConvert.DeserializeObject<Dictionary<string, string>>(json) ?? new Dictionary<string, string>();
		}

		public static string ToSettingsJson(this Dictionary<string, string> presets)
		{
			return JsonConvert.SerializeObject(presets);
		}

		public static Dictionary<string, string> DeletePresetfromLocalAdjustmentPresetsDict(this Dictionary<string, string> presets, string preset)
		{
			presets.Remove(preset);
			return presets;
		}

		public static string DeletePresetfromLocalAdjustmentPresetsOrderArray(this List<string> order, string preset)
		{
			order.Remove(preset);
			return JsonConvert.SerializeObject(order);
		}

		public static string AddToLocalAdjustmentPresetsDict(this string presetsJson, string preset, string controlsSet)
		{
			var presets = presetsJson.JsonElementToDictionary();
			presets[preset] = controlsSet;
			return presets.ToSettingsJson();
		}

		public static string AddToLocalAdjustmentPresetsOrderArray(this string orderJson, string preset)
		{
			var order = orderJson.JsonElementToList();
			if (!order.Contains(preset))
				order.Add(preset);
			return JsonConvert.SerializeObject(order);
		}

		#endregion

		#region Prompts

		/// <summary>
		/// Asks the user; the answer is the chosen button's title in brackets followed by the text
		/// typed in the prompt's box, e.g. "[OK]Portrait" ("[Yes]" when nothing was typed).
		/// </summary>
		public static Task<string> DialogPrompt(string message, string title, string okTitle, string cancelTitle, NSAlertStyle style)
		{
			var input = new NSTextField(new CoreGraphics.CGRect(0, 0, 240, 24));
			var alert = new NSAlert
			{
				MessageText = title,
				InformativeText = message,
				AlertStyle = style,
				AccessoryView = input
			};
			alert.AddButton(okTitle);
			alert.AddButton(cancelTitle);

			// The first button answers 1000 (NSAlertFirstButtonReturn).
			var response = alert.RunModal();
			return Task.FromResult("[" + (response == 1000 ? okTitle : cancelTitle) + "]" + input.StringValue);
		}

		public static void PrepareAndSendPrompt(string title, string header, string message)
		{
			var alert = new NSAlert
			{
				MessageText = header,
				InformativeText = message
			};
			alert.Window.Title = title;
			alert.RunModal();
		}

		#endregion

		#region Shortcuts page

		/// <summary>
		/// The folder the shortcut file lives in, or ExistsError when it is not there.
		/// </summary>
		public static object GetShortCutsFolder()
		{
			var path = Path.GetDirectoryName(Globals.ShortCutsXMLFile);
			if (!Directory.Exists(path))
				return new FileIOObject.ExistsError { Error = new DirectoryNotFoundException(path) };
			return path;
		}

		public static void SetSpecialKey(NSButton keyArea, Action action)
		{
		}

		public static void SetShortCutMenuButtonState(int selectedIndex)
		{
		}

		#endregion

		#region Editor

		public static bool LightroomIsRunning()
		{
			return NSWorkspace.SharedWorkspace.RunningApplications.Any(app => app.LocalizedName != null && app.LocalizedName.Contains("Lightroom"));
		}

		public static void SetupLightroomWatcher()
		{
		}

		#endregion

		/// <summary>
		/// The control panel's log. Nested here so that only files with "using static
		/// LrSuperKeys.Extensions" see it; elsewhere Debug stays System.Diagnostics.Debug.
		/// </summary>
		public static class Debug
		{
			static string logFile;

			/// <summary>
			/// From now on the log also goes to ControlPanel.log in the data folder.
			/// </summary>
			public static void LogToFile()
			{
				logFile = Path.Combine(Globals.rootAppDataDirectory, "ControlPanel.log");
			}

			public static void Log(string message)
			{
				Serilog.Log.Error(message);
				if (logFile != null)
					File.AppendAllText(logFile, DateTime.Now.ToString("s") + " " + message + Environment.NewLine);
			}
		}
	}
}
