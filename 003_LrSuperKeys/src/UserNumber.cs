using AppKit;
using Foundation;

namespace LrSuperKeys
{
    public class UserNumber
    {
        #region UINumber Handlers

        /// <summary>
        /// Raised with the entered text once a number passes validation.
        /// </summary>
        public delegate void NumberValidatedEventHandler(UserNumber sender, string value);
        public event NumberValidatedEventHandler NumberValidated;

        #endregion

        decimal tmpValue;

        public string Value;
        private decimal _defaultValue;
        private GetNumberInfoStruct NumInfo;
        string _originalValue;

        public decimal DefaultValue
        {
            set
            {
            }
        }

        public string OriginalValue
        {
            set
            {
            }
        }

        #region User Numver methods
        public UserNumber()
        {
        }

        /// <summary>
        /// The default value is used when no acceptable number is given.
        /// </summary>
        public UserNumber(GetNumberInfoStruct getNumberInfo, decimal defaultValue)
        {
        }

        /// <summary>
        /// The key or number waiting to be checked.
        /// </summary>
        public uint NumberToValidate
        {
            set
            {
                Value = value.ToString();
            }
        }

        /// <summary>
        /// Takes a key pressed in the field with the modifiers held.
        /// </summary>
        public void SetUserNumber(ushort keyCode, NSEventModifierMask modifierFlags)
        {
        }

        #endregion
    }

    /// <summary>
    /// A field that takes a key.
    /// </summary>
    public class UserKeySK : UserNumber
    {
        public UserKeySK(nint tag)
        {
        }
    }

    /// <summary>
    /// A field that takes a number.
    /// </summary>
    public class UserNumberSK : UserNumber
    {
        public UserNumberSK(nint tag)
        {
        }
    }
}
