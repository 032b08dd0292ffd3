using System;
using System.Diagnostics;
using System.Text;

namespace CryptoObfuscatorHelper.ExceptionReporting
{
    /// <summary>
    /// Builds an error report for an exception: the exception, then the running processes that no
    /// handler of WriteProcessInfo left out.
    /// </summary>
    public class ExceptionReporter
    {
        /// <summary>
        /// Raised once per running process while a report is built.
        /// </summary>
        public event WriteProcessInfoEventHandler WriteProcessInfo;

        /// <summary>
        /// Builds the report for the given exception.
        /// </summary>
        public string BuildReport(Exception ex)
        {
            StringBuilder report = new StringBuilder();
            report.AppendLine("Exception:");
            report.AppendLine(ex.ToString());
            report.AppendLine("Processes:");
            foreach (Process process in Process.GetProcesses())
            {
                WriteProcessInfoEventArgs e = new WriteProcessInfoEventArgs(process, ex);
                WriteProcessInfo?.Invoke(this, e);
                if (e.Include)
                {
                    report.AppendLine(process.ProcessName + " (" + process.Id + ")");
                }
            }
            return report.ToString();
        }
    }
}
