using System;
using System.Diagnostics;

namespace Common.Helper
{
    public static class ProcessHelper
    {
        /// <summary>
        /// Runs the script (cmd on Windows, sh elsewhere) and answers whether it ended with exit code 0.
        /// </summary>
        public static bool ExecuteBatch(string path)
        {
            var start = OperatingSystem.IsWindows() ? new ProcessStartInfo("cmd.exe") { ArgumentList = { "/c", path } } : new ProcessStartInfo("/bin/sh") { ArgumentList = { path } };
            start.UseShellExecute = false;
            using var process = Process.Start(start);
            process.WaitForExit();
            return process.ExitCode == 0;
        }
    }
}
