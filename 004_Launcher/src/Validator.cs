/*
 * Returns false, after printing the name as given, when the program was not resolved or its file
 * has gone; true otherwise.
 */
using System;
using System.IO;

namespace Launcher
{
    static class Validator
    {
        internal static bool Validate(Runner runner)
        {
            if (runner.ProgramPath == null || !File.Exists(runner.ProgramPath))
            {
                Console.WriteLine("Program not found: " + runner.Program);
                return false;
            }
            return true;
        }
    }
}
