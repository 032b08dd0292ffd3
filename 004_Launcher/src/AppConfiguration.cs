using System;
using System.IO;

namespace Launcher
{
    static class AppConfiguration
    {
        // The folders a program name without a path is looked up in.
        internal static string[] SearchPaths { get; private set; }

        internal static void Initialize()
        {
            string path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            SearchPaths = path.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
