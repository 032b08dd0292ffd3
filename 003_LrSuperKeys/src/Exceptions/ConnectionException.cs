using System;

namespace LrSuperKeys.Exceptions
{
	/// <summary>
	/// The link to the editor plug-in failed; LogEntry is the line for the log.
	/// </summary>
	public class ConnectionException : Exception
	{
		public ConnectionException(string logEntry) : base(logEntry)
		{
		}

		public string LogEntry
		{
			get { return Message; }
		}
	}
}
