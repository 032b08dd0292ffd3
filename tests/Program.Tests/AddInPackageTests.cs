/*
 * Runs the built VsHost example once under mono and checks its printed transcript for the add-in
 * package's menu command, build marker and saved option. The Lazy field starts the host for the
 * first test that reads it and gives every later test the same output. If the host is missing,
 * hangs or exits non-zero, the exception is cached and each test fails with it. Each expected
 * string spans several newline-joined lines, so the order of those lines matters.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Xunit;
using Xunit.Sdk;

namespace Program.Tests
{
    // The add-in package (001) as the IDE uses it: examples/VsHost plays the host under mono.
    public class AddInPackageTests
    {
        static readonly Lazy<string> HostOutput = new Lazy<string>(RunHost);

        static string RunHost()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Program.sln")))
                root = Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(root));
            // Takes the build configuration from the test output folder: for .../bin/Debug/net8.0/
            // the trimmed parent is .../bin/Debug, so the host is looked up under Debug.
            string configuration = Path.GetFileName(Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)));
            string host = Path.Combine(root, "examples", "VsHost", "bin", configuration, "net48", "VsHost.exe");
            Assert.True(File.Exists(host), "not built: " + host);
            var start = new ProcessStartInfo("mono", $"\"{host}\"") { RedirectStandardOutput = true, RedirectStandardError = true };
            Process process;
            try
            {
                process = Process.Start(start);
            }
            catch (Win32Exception e)
            {
                throw new XunitException("mono is needed to run the host (apt-get install mono-complete): " + e.Message);
            }
            // Both streams are read asynchronously before the wait, so a host that fills either
            // pipe cannot stall until the 60-second limit.
            var error = process.StandardError.ReadToEndAsync();
            var read = process.StandardOutput.ReadToEndAsync();
            bool exited = process.WaitForExit(60000);
            if (!exited)
                process.Kill(true);
            Assert.True(exited, "host did not exit");
            // CRLF is turned into LF so the expected strings, written with LF only, match on any
            // platform.
            string output = read.Result.Replace("\r\n", "\n");
            Assert.True(process.ExitCode == 0, $"host exited {process.ExitCode}:\n{output}{error.Result}");
            return output;
        }

        [Fact]
        public void MenuCommandWithASolutionFlipsTheStepAndShowsIt()
        {
            Assert.Contains("Status bar: Crypto Obfuscator disabled.\nMenu check mark: False\n", HostOutput.Value);
            Assert.Contains("Status bar: Crypto Obfuscator enabled.\nMenu check mark: True\n", HostOutput.Value);
        }

        [Fact]
        public void MenuCommandWithoutASolutionSaysSo()
        {
            Assert.Contains("No solution: running the menu command.\nStatus bar: No solution loaded.\n", HostOutput.Value);
        }

        [Fact]
        public void BuildWithTheStepOffHoldsTheMarkerUntilDoneAndWithItOnAddsNone()
        {
            Assert.Contains("Menu check mark: False\nBuild begun: marker held: True\nBuild done: marker held: False\n", HostOutput.Value);
            Assert.Contains("Menu check mark: True\nBuild begun: marker held: False\n", HostOutput.Value);
        }

        [Fact]
        public void SavedOptionIsReadBackIntoANewPackage()
        {
            Assert.Contains("Options saved: 1 byte(s).\n", HostOutput.Value);
            Assert.Contains("New package: loading the saved options.\nBuild begun: marker held: True\n", HostOutput.Value);
        }
    }
}
