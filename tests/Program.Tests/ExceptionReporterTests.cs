/*
 * Checks that BuildReport opens with the exception and lists processes, and that a
 * WriteProcessInfo handler sees the reported exception and can leave a process out by clearing
 * Include.
 */
using System;
using System.Diagnostics;
using CryptoObfuscatorHelper.ExceptionReporting;
using Xunit;

namespace Program.Tests
{
    public class ExceptionReporterTests
    {
        /// <summary>
        /// The line the report writes for this process, its name then its id in parentheses, e.g.
        /// "tool (4242)".
        /// </summary>
        static readonly string OwnLine = Process.GetCurrentProcess().ProcessName + " (" + Environment.ProcessId + ")";

        [Fact]
        public void HandlerLeavesItsProcessOutAndSeesTheReportedException()
        {
            var reporter = new ExceptionReporter();
            var thrown = new InvalidOperationException("boom");
            int calls = 0;
            reporter.WriteProcessInfo += (sender, e) =>
            {
                calls++;
                Assert.Same(thrown, e.Exception);
                if (e.Process.Id == Environment.ProcessId)
                {
                    e.Include = false;
                }
            };

            string report = reporter.BuildReport(thrown);

            Assert.StartsWith("Exception:" + Environment.NewLine + thrown, report);
            Assert.DoesNotContain(OwnLine, report);
            string[] processLines = report.Substring(report.IndexOf("Processes:")).Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            // The handler runs once per listed process and drops only this one, so the lines after
            // the Processes: header number calls minus one; 120 calls give 119 lines plus the
            // header.
            Assert.Equal(calls - 1, processLines.Length - 1);
        }

        [Fact]
        public void WithoutHandlerEveryProcessIsWritten()
        {
            string report = new ExceptionReporter().BuildReport(new Exception("x"));

            Assert.Contains(OwnLine, report);
        }
    }
}
