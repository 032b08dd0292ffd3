/*
 * Calls the Launcher assembly's private Startup.Main through reflection with the console captured,
 * and checks its exit code and message for a program on PATH, a relative path, a missing program
 * and no arguments. Swapping Console.Out is process-wide, which is why the class is in the Console
 * collection.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Program.Tests
{
    [Collection("Console")]
    public class LauncherTests
    {
        // Runs Launcher's own entry point and returns its exit code and what it printed.
        static (int code, string output) RunMain(params string[] args)
        {
            // Main is non-public, so it needs NonPublic binding; its int return value is the exit
            // code.
            MethodInfo main = Assembly.Load("Launcher").GetType("Launcher.Startup")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            TextWriter saved = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                return ((int)main.Invoke(null, new object[] { args }), output.ToString());
            }
            finally
            {
                // Puts the real console back even if Main throws.
                Console.SetOut(saved);
            }
        }

        [Fact]
        public void ProgramFoundOnPathExitsZero()
        {
            var (code, output) = RunMain("dotnet", "--version");
            Assert.Equal(0, code);
            // SetOut captures only this process's writes, so output from the started program never
            // lands here; an empty string means the launcher itself printed nothing.
            Assert.Equal("", output);
        }

        [Fact]
        public void ProgramGivenByPathIsResolvedAgainstTheCurrentFolder()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            // An empty file named tool is enough for "./tool" to resolve against the current
            // folder, while "./absent" has nothing to find.
            File.WriteAllText(Path.Combine(folder, "tool"), "");
            string saved = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                Assert.Equal(0, RunMain("./tool").code);
                Assert.Equal(1, RunMain("./absent").code);
            }
            finally
            {
                // The current folder is process-wide, so it is restored for the other tests.
                Environment.CurrentDirectory = saved;
            }
        }

        [Fact]
        public void MissingProgramExitsOneAndSaysWhy()
        {
            var (code, output) = RunMain("no-such-program-here", "x");
            Assert.Equal(1, code);
            Assert.Contains("Program not found: no-such-program-here", output);
        }

        [Fact]
        public void NoArgumentsExitsOneWithTheMessage()
        {
            var (code, output) = RunMain();
            Assert.Equal(1, code);
            Assert.Contains("No program given", output);
        }
    }
}
