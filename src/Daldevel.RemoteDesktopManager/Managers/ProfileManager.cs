/*
 * Collects debug and profiler output and simple timing measurements. Log text is passed to
 * listeners through the OnLogDebug, OnLogProfiler and OnLogTracker events. Most LogDebug output is
 * sent only while a profiler viewer window has been opened through ShowViewer. Timings are kept in
 * two Hashtables keyed by name and measured with Environment.TickCount. They are recorded only
 * when the ProfileTimings debug level is on. StartProfile and StopProfile, or StartProfileLine and
 * StopProfileLine, must be called in pairs with the same name.
 */
using System;
using System.Text;

using Daldevel.RemoteDesktopManager.AvaloniaUI;
using Daldevel.RemoteDesktopManager.AvaloniaUI.Interfaces;
using Daldevel.RemoteDesktopManager.AvaloniaUI.ViewModels.Profiler;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers;

public static class ProfileManager
{
    /// <summary>
    /// Set by ShowViewer and never cleared here. Once set, it enables IsEnabled and the LogDebug
    /// output.
    /// </summary>
    private static IAvaloniaWindow<ProfilerViewModel> window = null;

    /// <summary>
    /// Start ticks of line timings in progress. Their accumulated totals are stored in profiles
    /// under the same name.
    /// </summary>
    private static readonly System.Collections.Hashtable lineProfiles = [];

    /// <summary>
    /// Under one name this holds a start tick after StartProfile, and elapsed milliseconds after
    /// StopProfile or StopProfileLine.
    /// </summary>
    private static readonly System.Collections.Hashtable profiles = [];

    public static bool IsEnabled => OptionManager.Options.IsDebugLevel(DebugLevel.ProfileTimings) || window != null;

    public static bool IsRemoteEnabled => window != null && OptionManager.Options.IsProfilerLevel(ProfilerLevel.RempoteTrace);

    public const string CLEAR = "~~CLEAR~~";

    public static event Action<string> OnLogDebug;
    public static event Action<string> OnLogProfiler;
    public static event Action<string> OnLogTracker;

    public static bool IsProfilerLevel(ProfilerLevel level) => OptionManager.Options.IsProfilerLevel(level);

    public static void LogCodeTracker(string text)
    {
        OnLogTracker?.Invoke(text);
    }

    public static void LogDebug(string text, DebugLevel level)
    {
        // Checks the debug level, then forwards with the default EventTrace profiler level. The
        // message therefore reaches the debug event only if the viewer is open.
        if (!OptionManager.Options.IsDebugLevel(level))
            return;

        ProfileManager.LogDebug(text);
    }

    public static void LogDebug(string text, ProfilerLevel level=ProfilerLevel.EventTrace, bool indentMessage=false, bool force=false)
    {
        if (window == null)
            return;

        // force lets a message through while DebugStopwatchManager is disabled. It does not get
        // past the window check above.
        if (DebugStopwatchManager.IsDisabled && !force)
            return;

        if (IsProfilerLevel(level))
        {
            // The text is indented only once. Clearing indentMessage keeps the EventTrace branch
            // below from indenting it a second time.
            if (indentMessage)
            {
                text = DebugStopwatchManager.IndentMessage(text, false);
                indentMessage = false;
            }

            // Pending start messages are flushed before this text is raised, so they keep their
            // order ahead of it.
            DebugStopwatchManager.FlushPendingStartMessages();
            OnLogProfiler?.Invoke(text);
        }

        // Only EventTrace messages reach the debug event, and only when ProfileTimings is on. A
        // message can go to both events.
        if (level == ProfilerLevel.EventTrace && OptionManager.Options.IsDebugLevel(DebugLevel.ProfileTimings))
        {
            if (indentMessage)
            {
                text = DebugStopwatchManager.IndentMessage(text, false);
            }

            DebugStopwatchManager.FlushPendingStartMessages();
            OnLogDebug?.Invoke(text);
        }
    }

    public static void LogProfiler(string text)
    {
        DebugStopwatchManager.FlushPendingStartMessages();
        OnLogProfiler?.Invoke(text);
    }

    public static void RaiseDebugLog(string text)
    {
        OnLogDebug?.Invoke(text);
    }

    public static void ShowProfiles()
    {
        if (!OptionManager.Options.IsDebugLevel(DebugLevel.ProfileTimings))
            return;

        var res = new StringBuilder();
        // Prints each stored value as milliseconds. This is the elapsed time for names that have
        // been stopped.
        foreach (System.Collections.DictionaryEntry entry in profiles)
        {
            string name = entry.Key.ToString();
            int timing = (int)profiles[name];
            res.AppendLine(name + ": " + timing + " ms");
        }

        UIService.ShowMessage(res.ToString());
    }

    public static void ShowProfileTime(string name)
    {
        if (!OptionManager.Options.IsDebugLevel(DebugLevel.ProfileTimings))
            return;

        // Treats the stored value as a start tick. For example, a start at 1000 and a current
        // TickCount of 1250 shows 250 ms.
        int time = (int)profiles[name];
        UIService.ShowMessage(name + ": " + (Environment.TickCount - time) + " ms");
    }

    public static void ShowViewer(ConnectionEngine engine, bool showDebug = false, ProfilerLevel? level = null, bool autoClear = true)
    {
        // Reuses the single profiler window if one already exists. Keeping the window here turns
        // on IsEnabled and LogDebug output from then on.
        window = ViewLocator.ShowSingleton<ProfilerViewModel>(() => new ProfilerViewModel(engine));
        window.Show();

        if (level is not null)
        {
            window.ViewModel.ProfilerTab.ProfilerLevel = (int)level;
        }

        window.ViewModel.AutoClear = autoClear;
        // The viewer is cleared each time it is shown, even when it was already open.
        window.ViewModel.ClearAll();

        if (showDebug)
        {
            window.ViewModel.FocusDebugTab();
        }
    }

    public static void StartProfile(string name)
    {
        if (!OptionManager.Options.IsDebugLevel(DebugLevel.ProfileTimings))
            return;

        // Starting a name again restarts its timer and discards any earlier value.
        if (profiles.Contains(name))
            profiles[name] = Environment.TickCount;
        else
            profiles.Add(name, Environment.TickCount);
    }

    public static void StartProfileLine(string name)
    {
        if (!OptionManager.Options.IsDebugLevel(DebugLevel.ProfileTimings))
            return;

        if (lineProfiles.Contains(name))
            lineProfiles[name] = Environment.TickCount;
        else
            lineProfiles.Add(name, Environment.TickCount);
    }

    public static void StopProfile(string name, bool debugOnly)
    {
        if (!OptionManager.Options.IsDebugLevel(DebugLevel.ProfileTimings))
            return;

        // StartProfile must have run for this name first. Otherwise the Hashtable returns null and
        // the unboxing cast throws. Example: started at tick 5000 and stopped at 5120, the entry
        // becomes 120.
        int previousTime = (int)profiles[name];
        profiles[name] = Environment.TickCount - previousTime;
    }

    public static void StopProfileLine(string name)
    {
        if (!OptionManager.Options.IsDebugLevel(DebugLevel.ProfileTimings))
            return;

        // Adds this run to the running total in profiles. For example, runs of 40 ms and then 25
        // ms leave 65. StartProfileLine must have run for the name first.
        int startTick = (int)lineProfiles[name];

        int previousTotal = 0;
        if (profiles.ContainsKey(name))
            previousTotal = (int)profiles[name];

        profiles[name] = previousTotal + Environment.TickCount - startTick;
    }
}
