using System;
using System.Collections;
using System.Collections.Generic;
using AppKit;
using Foundation;
using System.Data;

namespace LrSuperKeys
{
    #region Action Class

    public partial class ActionClass : IEnumerator, IEnumerable
    {
        /// <summary>
        /// Shared static lists, so every ActionClass instance sees the same shortcuts and
        /// functions.
        /// </summary>
        public static List<KeyboardShortCut> KeyboardShortCuts = new List<KeyboardShortCut>();
        public static List<LrFunction> LrFunctions = new List<LrFunction>();
        private static DataTable dtActions = new DataTable();

        #region Enumeration
        /// <summary>
        /// Cursor for enumeration; -1 means before the first item, so Current is invalid until the
        /// cursor is advanced.
        /// </summary>
        static int position = -1;

        public static void LoadShortcuts()
        {
        }

        #region Interface

        public static void Remove(Action action)
        {
        }

        public static void Add(Action action)
        {
        }

        public static void Update(string actionKey, string newActionKey)
        {
        }

        public void Reset()
        {
            position = -1;
        }

        public bool MoveNext()
        {
            position++;
            return position < KeyboardShortCuts.Count;
        }

        public IEnumerator GetEnumerator()
        {
            return this;
        }

        public object Current
        {
            // Throws if position is outside the list, including at the -1 start.
            get { return KeyboardShortCuts[position]; }
        }

        #endregion Interface
        #endregion
    }
    #endregion Action Class
}
