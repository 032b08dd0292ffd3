using System;

namespace Launcher
{
    static class RuntimeSetup
    {
        // The folder a relative program path is resolved against.
        internal static string BaseDirectory { get; private set; }

        internal static void Initialize()
        {
            BaseDirectory = Environment.CurrentDirectory;
        }
    }
}
