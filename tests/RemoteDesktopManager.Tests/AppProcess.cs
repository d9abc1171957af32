/*
 * Test helper that starts the built program as a child process and inspects its windows through
 * the X server. Start launches the executable from the test output folder and reads and discards
 * its output. Dispose kills the whole process tree if it is still running. The static helpers find
 * windows and read their size with the xdotool command, and close them, read their pixels and
 * check their properties by calling Xlib directly. Each Xlib helper opens its own display
 * connection and closes it before returning.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Tests
{
    /// <summary>
    /// Runs the built program as a user would, in the test's environment (HOME and the XDG
    /// folders of TestEnvironment), and finds and closes its windows through the X server.
    /// </summary>
    public sealed class AppProcess : IDisposable
    {
        /// <summary>
        /// Owned by this wrapper and released in Dispose.
        /// </summary>
        private readonly Process process;

        private AppProcess(Process process)
        {
            this.process = process;
        }

        /// <summary>
        /// Valid only after the process has exited; Process.ExitCode throws before that.
        /// </summary>
        public int ExitCode => process.ExitCode;

        public static AppProcess Start(params string[] arguments)
        {
            // The executable sits next to the test assembly and has no file extension.
            var startInfo = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "RemoteDesktopManager"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            foreach (var argument in arguments)
            {
                startInfo.ArgumentList.Add(argument);
            }

            var process = Process.Start(startInfo);
            // These empty handlers drop the output. Reading it keeps the redirected pipes from
            // filling up and stalling the program.
            process.OutputDataReceived += (_, _) => { };
            process.ErrorDataReceived += (_, _) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return new AppProcess(process);
        }

        public bool WaitForExit(TimeSpan timeout)
        {
            // Returns false when the timeout passes first; the process is left running.
            return process.WaitForExit((int)timeout.TotalMilliseconds);
        }

        public void Dispose()
        {
            // Kill(true) also ends the child processes. WaitForExit then waits until they are gone
            // before the wrapper is disposed.
            if (!process.HasExited)
            {
                process.Kill(true);
                // Its windows and its name on the session bus go with it.
                process.WaitForExit();
            }

            process.Dispose();
        }

        /// <summary>
        /// The program that shows the window, for one that the test did not start itself (the
        /// restart code did).
        /// </summary>
        public static AppProcess FromWindow(long window)
        {
            // xdotool prints the pid followed by a newline, which int.Parse accepts as trailing
            // white space. Empty output makes int.Parse throw.
            return new AppProcess(Process.GetProcessById(int.Parse(Run("xdotool", "getwindowpid", window.ToString()))));
        }

        /// <summary>
        /// The visible windows whose title contains the text, waiting up to the timeout for one
        /// (or for exactly count of them).
        /// </summary>
        public static long[] WaitForWindows(string title, TimeSpan timeout, int count = 0)
        {
            // The search runs at least once, even with a zero timeout, and then every 250 ms until
            // the timeout has passed.
            var stopwatch = Stopwatch.StartNew();
            do
            {
                // xdotool prints one decimal window id per line. No match prints nothing, which
                // gives an empty array.
                var windows = Run("xdotool", "search", "--onlyvisible", "--name", title)
                    .Split('\n', StringSplitOptions.RemoveEmptyEntries)
                    .Select(long.Parse)
                    .ToArray();
                // count 0 accepts any non-empty result; otherwise the number must match exactly.
                // For example, with count 2 the wait goes on while one or three windows show.
                if (count == 0 ? windows.Length > 0 : windows.Length == count)
                    return windows;

                Thread.Sleep(250);
            }
            while (stopwatch.Elapsed < timeout);

            // On timeout the result is an empty array, not null.
            return Array.Empty<long>();
        }

        public static string Run(string program, params string[] arguments)
        {
            // The exit code is not checked, so a failed command simply returns whatever it printed
            // to standard output.
            var startInfo = new ProcessStartInfo(program) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var argument in arguments)
            {
                startInfo.ArgumentList.Add(argument);
            }

            using var process = Process.Start(startInfo);
            // Standard output is read to the end before WaitForExit, so a long output cannot block
            // the wait.
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        /// <summary>
        /// Asks the window to close as a window manager's close button does (WM_DELETE_WINDOW).
        /// </summary>
        public static void CloseWindow(long window)
        {
            // A null name makes Xlib use the DISPLAY environment variable.
            var display = XOpenDisplay(null);
            try
            {
                // An ICCCM close request: a WM_PROTOCOLS client message with format 32 that
                // carries WM_DELETE_WINDOW in its first data long.
                var message = new XClientMessageEvent
                {
                    type = ClientMessage,
                    window = (IntPtr)window,
                    message_type = XInternAtom(display, "WM_PROTOCOLS", false),
                    format = 32,
                    l0 = XInternAtom(display, "WM_DELETE_WINDOW", false),
                    l1 = IntPtr.Zero
                };
                // An empty event mask sends the event to the client that created the window, which
                // is the program itself.
                XSendEvent(display, (IntPtr)window, false, IntPtr.Zero, ref message);
                // Flushes the request to the server before the connection is closed.
                XFlush(display);
            }
            finally
            {
                XCloseDisplay(display);
            }
        }

        /// <summary>
        /// The mean and the highest brightness (0 to 1) of the window's pixels, read from the X
        /// server.
        /// </summary>
        public static (double Mean, double Max) GetBrightness(long window)
        {
            // The size comes from xdotool, not from the X connection opened below.
            var (width, height) = GetSize(window);
            var display = XOpenDisplay(null);
            // Errors, such as a window that has meanwhile gone away, no longer end the process;
            // XGetImage then returns null.
            XSetErrorHandler(IgnoreErrors);
            try
            {
                // With every plane and the ZPixmap format, each point is one pixel value. The loop
                // below reads 8-bit red, green and blue from bits 16, 8 and 0.
                var image = XGetImage(display, (IntPtr)window, 0, 0, (uint)width, (uint)height, ulong.MaxValue, ZPixmap);
                if (image == IntPtr.Zero)
                    return (0, 0);

                double sum = 0, max = 0;
                for (var y = 0; y < height; y++)
                {
                    for (var x = 0; x < width; x++)
                    {
                        var pixel = XGetPixel(image, x, y);
                        // The mean of the three channels over 765 (3 × 255). White gives 1; a
                        // pixel of 0x808080 gives 384 / 765 ≈ 0.50.
                        var brightness = ((pixel >> 16 & 0xFF) + (pixel >> 8 & 0xFF) + (pixel & 0xFF)) / 765.0;
                        sum += brightness;
                        max = Math.Max(max, brightness);
                    }
                }

                XDestroyImage(image);
                return (sum / (width * height), max);
            }
            finally
            {
                XCloseDisplay(display);
            }
        }

        /// <summary>
        /// Waits until the window is drawn: something bright shows, a light background or the
        /// text on a dark one.
        /// </summary>
        public static void WaitUntilDrawn(long window)
        {
            // Polls every 250 ms and returns without any error once 20 seconds have passed.
            var watch = Stopwatch.StartNew();
            // The highest brightness is checked, not the mean, so a little white text on a dark
            // background ends the wait.
            while (GetBrightness(window).Max < 0.8 && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                Thread.Sleep(250);
            }
        }

        public static (int Width, int Height) GetSize(long window)
        {
            // --shell prints lines such as WIDTH=800. Value returns the number after "NAME=", and
            // First throws if that line is missing.
            var geometry = Run("xdotool", "getwindowgeometry", "--shell", window.ToString()).Split('\n');
            int Value(string name) => int.Parse(geometry.First(line => line.StartsWith(name + "=", StringComparison.Ordinal))[(name.Length + 1)..]);
            return (Value("WIDTH"), Value("HEIGHT"));
        }

        /// <summary>
        /// Whether the window has the property, for example _NET_WM_ICON.
        /// </summary>
        public static bool HasProperty(long window, string name)
        {
            // A window that is gone meanwhile has none; Xlib's own handler would end the process.
            XSetErrorHandler(IgnoreErrors);
            var display = XOpenDisplay(null);
            try
            {
                // With length 0 and AnyPropertyType (0), only the property's type is asked for. A
                // missing property reports the type None (0).
                XGetWindowProperty(display, (IntPtr)window, XInternAtom(display, name, false), IntPtr.Zero, IntPtr.Zero, false, IntPtr.Zero, out var type, out _, out _, out _, out var data);
                // Xlib can return a buffer even for a zero-length read, and that buffer must be
                // released with XFree.
                if (data != IntPtr.Zero)
                    XFree(data);
                return type != IntPtr.Zero;
            }
            finally
            {
                XCloseDisplay(display);
            }
        }

        /// <summary>
        /// Xlib's value for the ZPixmap image format.
        /// </summary>
        private const int ZPixmap = 2;

        [DllImport("libX11.so.6")]
        private static extern IntPtr XGetImage(IntPtr display, IntPtr drawable, int x, int y, uint width, uint height, ulong planeMask, int format);

        [DllImport("libX11.so.6")]
        private static extern ulong XGetPixel(IntPtr image, int x, int y);

        [DllImport("libX11.so.6")]
        private static extern int XDestroyImage(IntPtr image);

        private const int ClientMessage = 33;

        /// <summary>
        /// Matches Xlib's XClientMessageEvent on 64-bit Linux: each C long field maps to IntPtr,
        /// and l0 to l4 are the five data longs. send_event is a C int, which is how bool marshals
        /// by default.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct XClientMessageEvent
        {
            public int type;
            public IntPtr serial;
            public bool send_event;
            public IntPtr display;
            public IntPtr window;
            public IntPtr message_type;
            public int format;
            public IntPtr l0;
            public IntPtr l1;
            public IntPtr l2;
            public IntPtr l3;
            public IntPtr l4;
            // XEvent is 24 longs; the rest pads it.
            public IntPtr pad0, pad1, pad2, pad3, pad4, pad5, pad6, pad7, pad8, pad9, pad10, pad11;
        }

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(string name);

        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);

        [DllImport("libX11.so.6")]
        private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XClientMessageEvent message);

        [DllImport("libX11.so.6")]
        private static extern int XFlush(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern int XGetWindowProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr offset, IntPtr length, bool delete, IntPtr type, out IntPtr actualType, out int actualFormat, out IntPtr items, out IntPtr bytesAfter, out IntPtr data);

        [DllImport("libX11.so.6")]
        private static extern int XFree(IntPtr data);

        /// <summary>
        /// Xlib's error handler signature; Xlib ignores the value the handler returns.
        /// </summary>
        private delegate int XErrorHandler(IntPtr display, IntPtr error);

        /// <summary>
        /// Kept in a static field so the delegate stays alive while Xlib holds a pointer to it.
        /// </summary>
        private static readonly XErrorHandler IgnoreErrors = (_, _) => 0;

        /// <summary>
        /// Sets the handler for the whole process and returns the previous one, which these helpers
        /// do not put back.
        /// </summary>
        [DllImport("libX11.so.6")]
        private static extern IntPtr XSetErrorHandler(XErrorHandler handler);
    }
}
