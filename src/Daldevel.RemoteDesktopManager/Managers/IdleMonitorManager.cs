/*
 * Keeps one idle detector at a time, chosen by session type, and forwards the timeout and idle
 * callback to it.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Tmds.DBus;
using System.Runtime.CompilerServices;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class IdleMonitorManager
    {
        private static IIdleDetector detector;

        public static void Start(int timeoutMinutes, Action onIdle)
        {
            // Stopping first means a repeated Start never leaves an older detector running, and
            // invalid arguments then leave none active.
            Stop();

            if (timeoutMinutes < 1 || onIdle == null)
                return;

            // For example, 5 minutes becomes 300000 ms; casting to ulong before multiplying keeps
            // large minute counts from overflowing int.
            ulong timeoutMs = (ulong)timeoutMinutes * 60 * 1000;

            // Detect Wayland and use the appropriate detector
            bool isWayland = Environment.GetEnvironmentVariable("XDG_SESSION_TYPE")
                                 ?.Equals("wayland", StringComparison.OrdinalIgnoreCase) == true
                             || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WAYLAND_DISPLAY"));

            detector = isWayland ? new WaylandIdleDetector() : new X11IdleDetector();
            detector.Start(timeoutMs, onIdle);
        }


        public static void Stop()
        {
            detector?.Stop();
            detector = null;
        }
    }


}
