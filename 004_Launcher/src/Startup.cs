/*
 * Program entry that initializes configuration and runtime, then builds a Runner from the parsed
 * arguments and exits with 0 if validation passes or 1 otherwise, including on any caught
 * exception.
 */
using System;

namespace Launcher
{
    sealed class Startup
    {
        [STAThread]
        static int Main(string[] args)
        {
            // These two calls sit outside the try block, so anything they throw is not caught
            // here.
            AppConfiguration.Initialize();
            RuntimeSetup.Initialize();
            try
            {
                CommandLineParser parser = CommandLineParser.Parse(args);
                Runner runner = new Runner(parser);
                if (Validator.Validate(runner))
                {
                    return 0;
                }
                return 1;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
                return 1;
            }
        }
    }
}
