namespace LrSuperKeys
{
	/// <summary>
	/// Titles and texts of the licence messages, the trial length and the purchase page.
	/// </summary>
	public static class LicenseConfig
	{
		public const string SERIAL_ERR_TITLE = "Serial Number";
		public const string SERIAL_ERR_MSG = "Please enter your serial number.";
		public const string NETWORK_ERR_TITLE = "Network Error";
		public const string NETWORK_ERR_MSG = "The licence server could not be reached. Please check your connection and try again.";
		public const string INVALID_ERR_TITLE = "Invalid Key";
		public const string INVALID_ERR_MSG = "This serial number is not valid.";
		public const string THANKS_MSG_TITLE = "Thank You";
		public const string THANKS_MSG_SERIAL = "Thank you for registering LR SpeedKeys.";
		public const string KEY_EXPIRED_TITLE = "Trial Expired";
		public const string KEY_EXPIRED_MSG = "Your trial has expired. Please purchase a licence to keep using LR SpeedKeys.";
		// Days the trial runs, counted from the first start.
		public const int TRIAL_DAYS = 30;
		public const string WEBPAGE_PURCHASE = "https://licensing.vendor.example/shop";
	}
}
