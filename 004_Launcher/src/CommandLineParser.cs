/*
 * Splits the raw arguments into the program to launch (the first) and the arguments passed to it
 * (the rest); no arguments, or an empty or whitespace-only first one, throws ArgumentException.
 */
using System;
using System.Linq;

namespace Launcher
{
    sealed class CommandLineParser
    {
        internal string Program { get; private set; }
        internal string[] Arguments { get; private set; }

        internal static CommandLineParser Parse(string[] args)
        {
            if (args == null || args.Length == 0 || string.IsNullOrWhiteSpace(args[0]))
            {
                throw new ArgumentException("No program given. Usage: Launcher <program> [arguments]");
            }
            return new CommandLineParser { Program = args[0], Arguments = args.Skip(1).ToArray() };
        }
    }
}
