using System;
using System.Globalization;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ApplicationToolManager
    {
        public static void AddDefaultApplicationTools()
        {
            // This build has no Tools menu, so there are no built-in tools to add.
        }
    }

    public static class LocalizationManager
    {
        /// <summary>
        /// Sets the language of the program's texts; an unknown culture name keeps the current one.
        /// </summary>
        public static string CurrentLanguage
        {
            set
            {
                try
                {
                    if (!string.IsNullOrEmpty(value))
                        CultureInfo.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(value);
                }
                catch (CultureNotFoundException ex)
                {
                    LogManager.LogSilentError(ex);
                }
            }
        }
    }

    /// <summary>
    /// The local overrides of entries, kept in the sensitive options.
    /// </summary>
    public static class ConnectionOverrideManager
    {
        /// <summary>
        /// The overrides as they were last loaded or saved.
        /// </summary>
        public static string ConnectionLocalOverridesSaverString { get; set; }

        /// <summary>
        /// Moves overrides that older versions kept in the extension options into the sensitive
        /// options.
        /// </summary>
        public static void MigrateLocalOverrideToSensitive()
        {
            var overrides = OptionManager.OptionExtension.ConnectionLocalOverrides;
            if (string.IsNullOrEmpty(overrides))
                return;

            if (string.IsNullOrEmpty(OptionManager.OptionSensitive.ConnectionLocalOverrides))
                OptionManager.OptionSensitive.ConnectionLocalOverrides = overrides;

            OptionManager.OptionExtension.ConnectionLocalOverrides = null;
        }
    }

    /// <summary>
    /// Settings that a data source can share with its users. None of the data sources of this
    /// build keeps shared settings, so a value comes from the options of the same name.
    /// </summary>
    public static class SharedSettingsManager
    {
        public static T GetValue<T>(ConnectionEngine engine, string name, UserEntity user)
        {
            var value = BusinessHelper.GetProperty(OptionManager.Options, null, name);
            return value is T typed ? typed : default;
        }
    }

    public static class FormatManager
    {
        /// <summary>
        /// "1.02:03:04" style: days only when there are any, then hours, minutes and seconds.
        /// </summary>
        public static string FormatTimeSpan(TimeSpan timeSpan)
        {
            return timeSpan.Days > 0
                ? timeSpan.ToString(@"d\.hh\:mm\:ss", CultureInfo.InvariantCulture)
                : timeSpan.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Times a block of work and logs it at the given profiler level.
    /// </summary>
    public static class DebugStopwatchManager
    {
        public static IDisposable Create(string name, bool enabled, ProfilerLevel level, bool indent, bool force, string details)
        {
            return new DebugStopwatch(name, enabled && (force || OptionManager.Options.IsProfilerLevel(level)), details);
        }

        private sealed class DebugStopwatch : IDisposable
        {
            private readonly string name;
            private readonly bool log;
            private readonly string details;
            private readonly System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();

            public DebugStopwatch(string name, bool log, string details)
            {
                this.name = name;
                this.log = log;
                this.details = details;
            }

            public void Dispose()
            {
                stopwatch.Stop();
                if (log)
                    LogManager.LogToFile("PROFILE", $"{name}: {stopwatch.ElapsedMilliseconds} ms {details}".TrimEnd());
            }
        }
    }
}
