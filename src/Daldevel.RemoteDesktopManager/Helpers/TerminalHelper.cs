/*
 * Finds where a command is installed by joining it to each PATH folder and keeping the existing
 * files that have any execute bit set; the order follows PATH and duplicates are dropped.
 */
using System;
using System.IO;
using System.Linq;

namespace Services.Helpers
{
    public static class TerminalHelper
    {
        /// <summary>
        /// Every place in PATH where the command exists as an executable file.
        /// </summary>
        public static string[] GetCommandPaths(string command)
        {
            // An unset PATH or empty segments give no folders, so the result is empty rather than
            // an error.
            var folders = (Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries);
            return folders
                .Select(folder => Path.Combine(folder, command))
                .Where(path => File.Exists(path) && (File.GetUnixFileMode(path) & (UnixFileMode.UserExecute | UnixFileMode.GroupExecute | UnixFileMode.OtherExecute)) != 0)
                .Distinct()
                .ToArray();
        }
    }
}
