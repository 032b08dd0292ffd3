/*
 * Resolves the parsed program name to a full path, left null when no file is found; RuntimeSetup
 * and AppConfiguration must be initialised first, as both are read here.
 */
using System.IO;
using System.Linq;

namespace Launcher
{
    sealed class Runner
    {
        internal string Program { get; }
        // The full path of the program, or null when it is found nowhere.
        internal string ProgramPath { get; }
        internal string[] Arguments { get; }

        internal Runner(CommandLineParser parser)
        {
            Program = parser.Program;
            Arguments = parser.Arguments;
            if (Program.IndexOf(Path.DirectorySeparatorChar) >= 0 || Program.IndexOf(Path.AltDirectorySeparatorChar) >= 0)
            {
                // An absolute Program stays as it is, since Path.Combine drops the base for it;
                // "bin/tool" becomes bin/tool under BaseDirectory.
                ProgramPath = Path.GetFullPath(Path.Combine(RuntimeSetup.BaseDirectory, Program));
            }
            else
            {
                // The search folders are tried in order and the first existing file wins.
                ProgramPath = AppConfiguration.SearchPaths.Select(dir => Path.Combine(dir, Program)).FirstOrDefault(File.Exists);
            }
        }
    }
}
