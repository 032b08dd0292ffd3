using System;

namespace LrSuperKeys
{
    /// <summary>
    /// The modifier keys held when the inner text view saw a key or a click.
    /// </summary>
    public class KeyMessageEventArgs : EventArgs
    {
        public bool AltKey;
        public bool ShiftKey;
        public bool ControlKey;
        public bool CapsLockKey;
    }

    public class GotFocusMessageEventArgs : EventArgs
    {
    }

    public class LostFocusMessageEventArgs : EventArgs
    {
    }
}
