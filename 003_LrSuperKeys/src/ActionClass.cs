/*
 * Keeps the app's action-key bindings in AppSettings.DataStore, loading them from and saving them
 * as JSON to one file. Remove, Add and Update each change the list in memory and then rewrite the
 * whole file. Find turns a pressed key and modifier into an enabled binding. The class also
 * enumerates the static KeyboardShortCuts list itself, returning itself from GetEnumerator and
 * moving one static cursor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AppKit;
using Foundation;
using System.Data;
using System.IO;
using Newtonsoft.Json;

namespace LrSuperKeys
{
    #region Action Class

    public partial class ActionClass : IEnumerator, IEnumerable
    {
        public static List<KeyboardShortCut> KeyboardShortCuts = new List<KeyboardShortCut>();
        public static List<LrFunction> LrFunctions = new List<LrFunction>();
        private static DataTable dtActions = new DataTable();

        #region Enumeration
        /// <summary>
        /// Static cursor, so every instance shares it; -1 means before the first item, and Reset
        /// puts it back there before a new pass.
        /// </summary>
        static int position = -1;

        /// <summary>
        /// The action keys' store is AppSettings.DataStore (the shortcuts page's too), kept as JSON
        /// in Globals.ShortCutsXMLFile.
        /// </summary>
        public static void LoadShortcuts()
        {
            // With no file, an empty Actions is used, so the store is not null after this call.
            AppSettings.DataStore = File.Exists(Globals.ShortCutsXMLFile)
                ? JsonConvert.DeserializeObject<Actions>(File.ReadAllText(Globals.ShortCutsXMLFile))
                : new Actions();
        }

        public static void SaveShortcuts()
        {
            File.WriteAllText(Globals.ShortCutsXMLFile, JsonConvert.SerializeObject(AppSettings.DataStore));
        }

        /// <summary>
        /// The action bound to this key with this modifier, or null.
        /// </summary>
        public static Action Find(NSKey key, ModifierKeyTypes modifierKey)
        {
            // ActionKey is stored as text and parsed to NSKey here; entries that do not parse, and
            // disabled entries, are skipped, and the first match wins. A null store gives null.
            return AppSettings.DataStore?.Items.Find(a => a.IsEnabled && a.ModifierKey == modifierKey && Enum.TryParse(a.ActionKey, out NSKey actionKey) && actionKey == key);
        }

        #region Interface

        public static void Remove(Action action)
        {
            // Matches on key and modifier only, so enabled and disabled entries alike are removed,
            // along with any duplicates.
            AppSettings.DataStore.Items.RemoveAll(a => a.ActionKey == action.ActionKey && a.ModifierKey == action.ModifierKey);
            SaveShortcuts();
        }

        /// <summary>
        /// Keyed by ActionKey and ModifierKey: an action already on that key is replaced.
        /// </summary>
        public static void Add(Action action)
        {
            // Remove already saves, so an Add writes the file twice.
            Remove(action);
            AppSettings.DataStore.Items.Add(action);
            SaveShortcuts();
        }

        public static void Update(string actionKey, string newActionKey)
        {
            // Renames the key in every binding that uses it, whatever its modifier.
            foreach (var action in AppSettings.DataStore.Items.FindAll(a => a.ActionKey == actionKey))
                action.ActionKey = newActionKey;
            SaveShortcuts();
        }

        public void Reset()
        {
            position = -1;
        }

        public bool MoveNext()
        {
            position++;
            // Returns false once the cursor passes the last item; Current is only valid after a
            // true result.
            return position < KeyboardShortCuts.Count;
        }

        public IEnumerator GetEnumerator()
        {
            return this;
        }

        public object Current
        {
            get { return KeyboardShortCuts[position]; }
        }

        #endregion Interface
        #endregion
    }
    #endregion Action Class
}
