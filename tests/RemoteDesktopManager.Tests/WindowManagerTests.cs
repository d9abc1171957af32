/*
 * Starts a small window manager and opens two GTK windows. It then drives WindowManager from a
 * background task while the main thread processes GTK events, so the windows can react. The task
 * waits until the other window is active, focuses the field window by title, and sends text and
 * Return. The entry records its text when Return activates it. Cleanup stops the window manager
 * and removes the root window property it leaves behind.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Daldevel.NativeSessions;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    public class WindowManagerTests
    {
        /// <summary>
        /// FocusWindow asks the window manager to activate the window, so a small one runs for the
        /// test; a second window holds the focus until then.
        /// </summary>
        [Fact]
        public void TextAndKeysReachTheFieldOfTheWindowFocusedByTitle()
        {
            using var windowManager = Process.Start(new ProcessStartInfo("matchbox-window-manager") { UseShellExecute = false, RedirectStandardError = true });
            Gtk.Application.Init();
            var field = new Gtk.Window("WindowManager test field");
            var entry = new Gtk.Entry();
            string activated = null;
            // Activated fires on Return, so activated stays null until the keys reach the entry.
            entry.Activated += (_, _) => activated = entry.Text;
            field.Add(entry);
            field.ShowAll();
            var other = new Gtk.Window("WindowManager test other");
            other.ShowAll();

            // Task.Run keeps the main thread free to pump GTK. Waiting for the other window to be
            // active means the field's focus can only come from FocusWindow.
            var automation = Task.Run(() =>
            {
                Assert.True(WindowManager.IsSupported());
                var others = AppProcess.WaitForWindows("WindowManager test other", TimeSpan.FromSeconds(20));
                Assert.True(SpinWait.SpinUntil(() => AppProcess.Run("xdotool", "getactivewindow").Trim() == others.Single().ToString(), TimeSpan.FromSeconds(20)));

                Assert.Empty(WindowManager.FindWindowsByTitle("WindowManager test nothing"));
                WindowManager.FocusWindow(WindowManager.FindWindowsByTitle("WindowManager test field").Single());
                WindowManager.SendText("Hello, World!");
                WindowManager.SendKey(new[] { VirtualKeyCode.VK_RETURN });
            });

            var clock = Stopwatch.StartNew();
            // The loop ends once the task has finished and the entry has been activated, or after
            // 30 seconds.
            while ((!automation.IsCompleted || activated == null) && clock.Elapsed < TimeSpan.FromSeconds(30))
            {
                while (Gtk.Application.EventsPending())
                {
                    Gtk.Application.RunIteration();
                }
                Thread.Sleep(10);
            }

            field.Destroy();
            other.Destroy();
            Gdk.Display.Default.Flush();
            windowManager.Kill();
            windowManager.WaitForExit();
            // The killed window manager leaves its mark on the root window; programs started later
            // must not take it for a running one.
            AppProcess.Run("xprop", "-root", "-remove", "_NET_SUPPORTING_WM_CHECK");
            // Any assertion failure inside the task is rethrown here, after the windows and the
            // window manager are gone, so the cleanup runs either way.
            automation.GetAwaiter().GetResult();
            Assert.Equal("Hello, World!", activated);
        }
    }
}
