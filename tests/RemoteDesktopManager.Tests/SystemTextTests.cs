/*
 * Checks the process description texts and the DPI that SystemManager reads from GTK.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    public class SystemTextTests
    {
        [Fact]
        public void SystemTextsDescribeTheRunningProcess()
        {
            Assert.Matches(@"^Memory usage: \d+ MB$", ApplicationManager.MemoryUsageText);
            Assert.Matches(@"^Running since: \d\d:\d\d:\d\d$", ApplicationManager.RunningSinceText);
            // The test expects to run in a 64-bit process.
            Assert.Equal("64-bit", SystemManager.RunningArchitectureBit);
        }

        /// <summary>
        /// GTK keeps the resolution in 1024ths of a dot per inch; -1, its own default, reads as 96.
        /// </summary>
        [Fact]
        public void SystemDpiIsReadFromGtk()
        {
            Gtk.Application.Init();
            // The default GTK settings are shared by the process, so the old value is restored
            // afterwards.
            var saved = Gtk.Settings.Default.XftDpi;
            try
            {
                // 144 × 1024 = 147456, which should read back as 144.
                Gtk.Settings.Default.XftDpi = 144 * 1024;
                Assert.Equal(144, SystemManager.GetSystemDpi());

                Gtk.Settings.Default.XftDpi = -1;
                Assert.Equal(96, SystemManager.GetSystemDpi());
            }
            finally
            {
                Gtk.Settings.Default.XftDpi = saved;
            }
        }
    }
}
