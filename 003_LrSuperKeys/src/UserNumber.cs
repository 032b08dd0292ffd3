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

        #endregion
    }
}
