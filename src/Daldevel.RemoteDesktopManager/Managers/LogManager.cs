/*
 * Every logging method funnels into LogToFile, which appends one timestamped line tagged with a
 * level. The file name is resolved on each call, so a log folder set in the options takes effect
 * once the options are loaded. Initialize hooks the app domain's unhandled exceptions, and
 * OnUnhandledException does the same for GLib's handler. IO and access failures fall back to
 * standard error instead of throwing.
 */
using System;
using System.IO;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Writes the program's log file, in the option folder unless the options name another
    /// folder.
    /// </summary>
    public static class LogManager
    {
        private static readonly object LogLock = new object();

        public static string LogFileName
        {
            get
            {
                // OptionsLoaded is checked first, so logging during startup, before the options
                // exist, does not read them.
                var folder = OptionManager.OptionsLoaded && !string.IsNullOrEmpty(OptionManager.Options.ApplicationLogPath)
                    ? OptionManager.Options.ApplicationLogPath
                    : FileManager.CurrentOptionDirectory;
                return Path.Combine(folder, ApplicationManager.Descriptor.OptionBaseFileName + ".log");
            }
        }

        public static void Initialize()
        {
            // If ExceptionObject is null, the FATAL line carries an empty message.
            AppDomain.CurrentDomain.UnhandledException += (_, args) => LogToFile("FATAL", args.ExceptionObject?.ToString());
            LogInfo(ApplicationManager.ApplicationName + " " + ApplicationManager.Version + " starting");
        }

        public static void OnUnhandledException(GLib.UnhandledExceptionArgs args)
        {
            LogToFile("FATAL", args.ExceptionObject?.ToString());
        }

        /// <summary>
        /// This overload always writes. The debug-level check applies only to the string overload
        /// below.
        /// </summary>
        public static void LogDebug(Exception ex, bool showError = false, bool silent = false)
        {
            LogToFile("DEBUG", ex?.ToString());
        }

        /// <summary>
        /// Written only at the given debug level or above, or when forced.
        /// </summary>
        public static void LogDebug(string message, DebugLevel level, bool force)
        {
            if (force || OptionManager.Options.IsDebugLevel(level))
                LogToFile("DEBUG", message);
        }

        public static void LogSilentError(Exception ex, bool includeInReport = false)
        {
            LogToFile("ERROR", ex?.ToString());
        }

        public static void LogSilentError(string message, bool includeInReport = false)
        {
            LogToFile("ERROR", message);
        }

        public static void LogError(Exception ex)
        {
            // Unlike the silent variants, LogError also writes the exception to standard error.
            Console.Error.WriteLine(ex);
            LogToFile("ERROR", ex?.ToString());
        }

        public static void LogInfo(string message)
        {
            LogToFile("INFO", message);
        }

        public static void LogToFile(string level, string message)
        {
            try
            {
                var fileName = LogFileName;
                // The lock covers both creating the folder and appending, so lines from threads of
                // this process do not interleave. The file name itself is computed outside the
                // lock.
                lock (LogLock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    File.AppendAllText(fileName, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{Environment.NewLine}");
                }
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                // Only IO and access errors are caught. The line then goes to standard error, so
                // those failures never reach the caller.
                Console.Error.WriteLine($"[{level}] {message}");
            }
        }
    }
}
