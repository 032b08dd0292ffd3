namespace LrSuperKeys
{
	public enum DebugLevel
	{
		Info,
		Error,
	}

	/// <summary>
	/// The shortcuts page's log lines, written through the app's log.
	/// </summary>
	public static class Logger
	{
		public static void DebugWriteLine(string message, DebugLevel level)
		{
			if (level == DebugLevel.Error)
				Serilog.Log.Error(message);
			else
				Serilog.Log.Information(message);
		}
	}
}
