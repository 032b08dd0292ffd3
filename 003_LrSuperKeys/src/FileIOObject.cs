using System;

namespace LrSuperKeys
{
	/// <summary>
	/// Results of the shortcut store's file work: an error kind with its exception, or success
	/// with the text to show.
	/// </summary>
	public class FileIOObject
	{
		public class ErrorObj
		{
			public Exception Error;
		}

		public class ReadFileError : ErrorObj { }
		public class JsonError : ErrorObj { }
		public class ExistsError : ErrorObj { }
		public class ActionsTableError : ErrorObj { }
		public class WriteFileError : ErrorObj { }
		public class UpdateError : ErrorObj { }
		public class StartupError : ErrorObj { }

		public class SuccessObj
		{
			public string Message;
		}
	}
}
