/*
 * Polls the X server every ten seconds for how long the user has been idle, and invokes the idle
 * callback on each tick where that time has reached the timeout. Start opens the display, resolves
 * the root window and allocates the query buffer before it starts the timer. Stop stops the timer
 * before it frees the buffer and closes the display. One lock guards the native handles, so a tick
 * cannot query a display while Stop is closing it.
 */
using System;
using System.Runtime.InteropServices;
using System.Timers;

namespace Daldevel.RemoteDesktopManager.Managers;

/// <summary>
/// Detects user inactivity on X11 through libXss
/// (XScreenSaverQueryInfo), polling the X server's input-idle time on a timer.
/// </summary>
internal sealed class X11IdleDetector : IIdleDetector
{
    private readonly object gate = new();
    private IntPtr display;
    private IntPtr info;
    private IntPtr rootWindow;
    private ulong timeoutMs;
    private Action? onIdle;
    private System.Timers.Timer? timer;

    public void Start(ulong timeoutMilliseconds, Action onIdleAction)
    {
        lock (gate)
        {
            timeoutMs = timeoutMilliseconds;
            onIdle = onIdleAction;

            // Passing null opens the display named by the DISPLAY environment variable. If the
            // call fails, no timer starts and the detector does nothing.
            display = XOpenDisplay(null);
            if (display == IntPtr.Zero)
            {
                LogManager.LogInfo("X11 idle: XOpenDisplay failed; close-on-idle unavailable.");
                return;
            }

            rootWindow = XDefaultRootWindow(display);
            info = XScreenSaverAllocInfo();

            timer = new System.Timers.Timer(POLL_INTERVAL_MS)
            {
                AutoReset = true,
            };
            timer.Elapsed += OnTick;
            timer.Start();
        }
    }

    public void Stop()
    {
        lock (gate)
        {
            // The callback is cleared first, so a tick that is already waiting on the lock returns
            // without firing.
            onIdle = null;

            if (timer != null)
            {
                timer.Elapsed -= OnTick;
                timer.Stop();
                timer.Dispose();
                timer = null;
            }

            if (info != IntPtr.Zero)
            {
                XFree(info);
                info = IntPtr.Zero;
            }

            if (display != IntPtr.Zero)
            {
                XCloseDisplay(display);
                display = IntPtr.Zero;
            }
        }
    }

    private void OnTick(object? sender, ElapsedEventArgs args)
    {
        Action? fired = null;
        lock (gate)
        {
            // This check covers ticks that arrive after Stop or after a Start that failed.
            if (onIdle == null || display == IntPtr.Zero || info == IntPtr.Zero)
            {
                return;
            }

            // A status of zero means the query failed. The tick is skipped and the next one tries
            // again.
            if (XScreenSaverQueryInfo(display, rootWindow, info) == 0)
            {
                return;
            }

            // XScreenSaverInfo.idle sits past the window, state, kind and til_or_since fields; read it by offset.
            var idle = (ulong)Marshal.ReadInt64(info, 24);
            // With a timeout of 300000 ms, the callback fires on the first tick at or after five
            // minutes without input, up to ten seconds late. It fires again on each later tick
            // until input resets the idle time.
            if (idle >= timeoutMs)
            {
                fired = onIdle;
            }
        }

        // The callback is invoked after the lock is released, so it can call Stop or Start on this
        // detector.
        fired?.Invoke();
    }

    private const double POLL_INTERVAL_MS = 10000;

    [DllImport("libX11.so.6")]
    private static extern IntPtr XOpenDisplay(string? display);

    [DllImport("libX11.so.6")]
    private static extern int XCloseDisplay(IntPtr display);

    [DllImport("libX11.so.6")]
    private static extern IntPtr XDefaultRootWindow(IntPtr display);

    [DllImport("libX11.so.6")]
    private static extern int XFree(IntPtr data);

    [DllImport("libXss.so.1")]
    private static extern IntPtr XScreenSaverAllocInfo();

    [DllImport("libXss.so.1")]
    private static extern int XScreenSaverQueryInfo(IntPtr display, IntPtr drawable, IntPtr info);
}
