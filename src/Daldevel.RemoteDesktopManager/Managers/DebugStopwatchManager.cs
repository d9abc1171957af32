/*
 * Times a block of work used in a using statement. Create decides up front whether the result will
 * be logged. The returned object starts its stopwatch when it is built, and writes one PROFILE
 * line to the log file when it is disposed.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Times a block of work and logs it at the given profiler level.
    /// </summary>
    public static class DebugStopwatchManager
    {
        public static IDisposable Create(string name, bool enabled, ProfilerLevel level, bool indent, bool force, string details)
        {
            // Logging needs enabled to be true, and also either force or the profiler level set in
            // the options. When logging is off, the stopwatch still runs, but Dispose writes
            // nothing.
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
                // A null or empty details leaves a trailing space, which TrimEnd removes, so the
                // line reads e.g. "Load: 12 ms".
                if (log)
                    LogManager.LogToFile("PROFILE", $"{name}: {stopwatch.ElapsedMilliseconds} ms {details}".TrimEnd());
            }
        }
    }
}
