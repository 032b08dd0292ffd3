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
                _defaultValue = value;
            }
        }

        /// <summary>
        /// The value shown before an edit; a refused number gives way to it again.
        /// </summary>
        public string OriginalValue
        {
            set
            {
                _originalValue = value;
                Value = value;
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
            NumInfo = getNumberInfo;
            _defaultValue = defaultValue;
        }

        /// <summary>
        /// The key or number waiting to be checked.
        /// </summary>
        public uint NumberToValidate
        {
            set
            {
                tmpValue = value;
            }
        }

        /// <summary>
        /// Takes a key pressed in the field with the modifiers held: Return or Enter checks the
        /// number in Value (empty means the default) against the range and precision of
        /// NumInfo; Escape gives the original value back.
        /// </summary>
        public void SetUserNumber(ushort keyCode, NSEventModifierMask modifierFlags)
        {
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            switch ((NSKey)keyCode)
            {
                case NSKey.Return:
                case NSKey.KeypadEnter:
                    if (string.IsNullOrEmpty(Value))
                        Value = _defaultValue.ToString(inv);
                    if (decimal.TryParse(Value, System.Globalization.NumberStyles.Number, inv, out tmpValue)
                        && tmpValue >= NumInfo.MinValue && tmpValue <= NumInfo.MaxValue
                        && (!NumInfo.IsInteger || tmpValue == decimal.Truncate(tmpValue)))
                    {
                        Value = _originalValue = System.Math.Round(tmpValue, NumInfo.DecimalPlaces).ToString(inv);
                        NumberValidated?.Invoke(this, Value);
                    }
                    else
                        Value = _originalValue;   // refused: the old value stays
                    break;
                case NSKey.Escape:
                    Value = _originalValue;
                    break;
            }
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
