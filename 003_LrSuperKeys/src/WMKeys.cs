using System.Timers;
using AppKit;
using CoreGraphics;
using Foundation;

namespace LrSuperKeys
{
    /// <summary>
    /// Back and Delete share the same value, so they are treated as one key.
    /// </summary>
    enum WMKeys : ulong
    {
        /// Backspace on XP ///
        Delete = (ulong)NSKey.Delete, //on mac this deletes the keystroke proceding i.e. backspce key
        /// Backspace on 32bit laptops ///
        ForwardDelete = (ulong)NSKey.ForwardDelete, //this is delete forward key - 2nd press kills the digit so takes 2 keystrokes (but should be meaningless on to have to actively use it)

        /// For some reason <Back> is triggered instead of <Delete> on some Dell laptops ///
        Back = (ulong)NSKey.Delete, //mac all variants of delete are the same thing
        Escape = (ulong)NSKey.Escape,
        /// <summary>
        /// Enter maps to the Return key code.
        /// </summary>
        Enter = (ulong)NSKey.Return,
    }
}
