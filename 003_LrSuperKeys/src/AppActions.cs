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
	/// The shortcuts page's work on the action store (AppSettings.DataStore).
	/// </summary>
	public static class AppActions
	{
		public static object ReadActionsFile()
		{
			return AppSettings.DataStore;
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

		public static Actions SaveAction(Action action)
		{
			var actions = new Actions { Items = GetAllActions().ToList() };
			actions.Items.Add(action);
			return actions;
		}

		public static Actions EditAction(Action action, Action actionObj)
		{
			var actions = new Actions { Items = GetAllActions().ToList() };
			var idx = actions.Items.IndexOf(actionObj);
			if (idx >= 0)
				actions.Items[idx] = action;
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
