using System;
using System.Diagnostics;

namespace CryptoObfuscatorHelper.ExceptionReporting
{
    /// <summary>
    /// Raised once per running process while a report is built; handlers decide per process whether
    /// it is written.
    /// </summary>
    public class WriteProcessInfoEventArgs : EventArgs
    {
        internal Process process;
        internal Exception exception;
        /// <summary>
        /// Defaults to true, so a process is written to the report unless a handler sets Include to
        /// false.
        /// </summary>
        internal bool include = true;

        /// <summary>
        /// Constructs a WriteProcessInfoEventArgs object.
        /// </summary>
        /// <param name="process">The Process object that is being written.</param>
        /// <param name="ex">The exception to report.</param>
        internal WriteProcessInfoEventArgs(Process process, Exception ex)
        {
            this.process = process;
            this.exception = ex;
        }

        /// <summary>
        /// Gets the process that is being written.
        /// </summary>
        public Process Process
        {
            get { return process; }
        }

        /// <summary>
        /// Gets the exception to report.
        /// </summary>
        public Exception Exception
        {
            get { return exception; }
        }

        /// <summary>
        /// If true, the process info will be included in the error report.  If false, the process
        /// info will not be included.  You can use this to prevent writing process info that you
        /// consider to be sensitive.
        /// </summary>
        public bool Include
        {
            get { return include; }
            // The last handler to set this wins, since all handlers share the same args object.
            set { include = value; }
        }
    }
}
