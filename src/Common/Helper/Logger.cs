/*
 * Every public method funnels into write, which puts the local time to the second and a level word
 * before the text; an exception is logged whole through its ToString, stack trace included.
 */
using System;

namespace Common.Helper
{
    /// <summary>
    /// Writes the server's log lines to the standard error stream.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// A null exception gives a line with nothing after the level word.
        /// </summary>
        public static void Error(Exception ex, int level = 0) => write("ERROR", ex?.ToString());

        public static void Error(string message) => write("ERROR", message);

        public static void VerboseWarning(Exception ex) => write("WARN", ex?.ToString());

        public static void DebugInfo(string message) => write("DEBUG", message);

        private static void write(string level, string text) => Console.Error.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {text}");
    }
}
