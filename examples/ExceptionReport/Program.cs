using System;
using System.Diagnostics;
using CryptoObfuscatorHelper.ExceptionReporting;

// A library caller that keeps its own process out of the error report.
ExceptionReporter reporter = new ExceptionReporter();
int ownId = Environment.ProcessId;
reporter.WriteProcessInfo += (sender, e) =>
{
    if (e.Process.Id == ownId)
    {
        e.Include = false;
    }
};
try
{
    throw new InvalidOperationException("Something went wrong");
}
catch (Exception ex)
{
    Console.Write(reporter.BuildReport(ex));
}
