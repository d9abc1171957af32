/*
 * Builds the main window in this process and expects its status bar to show the start time. It
 * pumps GTK events until the label is empty and checks that this took more than nine seconds. The
 * GTK and service set-up must come before the window, and the cleanup clears the static references
 * the window left behind.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    public class StatusNotificationTests
    {
        /// <summary>
        /// The main window shows how long the start took for ten seconds, then its status bar is
        /// empty again.
        /// </summary>
        [Fact]
        public void TheTimedStartMessageLeavesTheStatusBarAfterItsTime()
        {
            Gtk.Application.Init();
            Services.ServiceInitializer.Initialize();
            ServiceInitializer.Initialize();
            TestEnvironment.ResetOptionFolder();
            OptionManager.LoadOptions();
            var window = new Client.Windows.MainWindow(false);
            try
            {
                // The label is the first child of the status bar's message area.
                var text = (Gtk.Label)((Gtk.Container)window.StatusBar.MessageArea).Children[0];
                Assert.StartsWith("Remote Desktop Manager started in ", text.Text);

                var clock = Stopwatch.StartNew();
                // Nothing changes unless GTK events are processed, so the loop runs them until the
                // label empties or 40 seconds pass.
                while (text.Text.Length > 0 && clock.Elapsed < TimeSpan.FromSeconds(40))
                {
                    while (Gtk.Application.EventsPending())
                    {
                        Gtk.Application.RunIteration();
                    }
                    Thread.Sleep(10);
                }

                Assert.Equal(string.Empty, text.Text);
                // More than nine seconds shows the message was not cleared at once, while leaving
                // slack below its ten seconds.
                Assert.True(clock.Elapsed > TimeSpan.FromSeconds(9), clock.Elapsed.ToString());
            }
            finally
            {
                window.Destroy();
                // Clearing these static references and flushing the display keeps later tests from
                // reaching this destroyed window.
                Services.GtkUIService.MainWindow = null;
                Kernel.UIService.Service = null;
                Gdk.Display.Default.Flush();
            }
        }
    }
}
