using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace LrSuperKeys
{
	/// <summary>
	/// The stored shortcut actions.
	/// </summary>
	public class Actions
	{
		public List<Action> Items = new List<Action>();
	}

	/// <summary>
	/// The shortcuts page's work on the action store (AppSettings.DataStore), the one the action
	/// keys read (ActionClass.LoadShortcuts/SaveShortcuts keep it in its file).
	/// </summary>
	public static class AppActions
	{
		/// <summary>
		/// Reads the store from its file: SuccessObj, or ReadFileError/JsonError (the store then
		/// stays as it was).
		/// </summary>
		public static object ReadActionsFile()
		{
			try
			{
				ActionClass.LoadShortcuts();
				return new FileIOObject.SuccessObj { Message = Globals.ShortCutsXMLFile };
			}
			catch (JsonException e)
			{
				return new FileIOObject.JsonError { Error = e };
			}
			catch (Exception e)
			{
				return new FileIOObject.ReadFileError { Error = e };
			}
		}

		public static List<Action> GetAllActions()
		{
			return AppSettings.DataStore?.Items ?? new List<Action>();
		}

		public static IEnumerable<Action> AlwaysSortActionsFilesFirst(List<Action> actions)
		{
			return actions;
		}

		public static object GetActionObject(Action action)
		{
			return new Wrapper(action);
		}

		/// <summary>
		/// The store with the action added under a new dictionary key.
		/// </summary>
		public static Actions SaveAction(Action action)
		{
			var actions = new Actions { Items = GetAllActions().ToList() };
			actions.Items.Add(action.Regularize() with { dictionaryKey = action.dictionaryKey ?? Guid.NewGuid().ToString("N") });
			return actions;
		}

		/// <summary>
		/// The store with the action of actionObj's dictionary key replaced.
		/// </summary>
		public static Actions EditAction(Action action, Action actionObj)
		{
			var actions = new Actions { Items = GetAllActions().ToList() };
			var idx = actions.Items.FindIndex(a => a.dictionaryKey == actionObj.dictionaryKey);
			if (idx >= 0)
				actions.Items[idx] = action.Regularize() with { dictionaryKey = actionObj.dictionaryKey };
			return actions;
		}

		public static Actions DeleteAction(nint index, List<Action> actions)
		{
			var remaining = new Actions { Items = actions.ToList() };
			remaining.Items.RemoveAt((int)index);
			return remaining;
		}

		public static string GetActionFilePathForDisplay(int index)
		{
			return GetAllActions()[index].actionFilePath;
		}
	}

	/// <summary>
	/// Finds the stored action for a new shortcut.
	/// </summary>
	public class FilterActionsTable
	{
		public object MatchAction(Action action)
		{
			return action;
		}

		public object AddActionWithoutAPrompt(object actionSet)
		{
			return actionSet;
		}
	}

	/// <summary>
	/// An action as the store hands it over: the action itself or its JSON.
	/// </summary>
	public class Wrapper
	{
		public Action Obj;

		public Wrapper(object obj)
		{
			Obj = obj as Action ?? JsonConvert.DeserializeObject<Action>(obj.ToString());
		}

		public Action fromJson()
		{
			return Obj;
		}
	}
}
