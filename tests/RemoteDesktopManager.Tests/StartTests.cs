using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheMainWindowAndClosingItSavesAndExits()
        {
            TestEnvironment.ResetOptionFolder();
            using var app = AppProcess.Start();

            var windows = AppProcess.WaitForWindows("Remote Desktop Manager", TimeSpan.FromSeconds(30));
            Assert.NotEmpty(windows);
            Assert.True(Directory.Exists(TestEnvironment.OptionFolder));

            AppProcess.CloseWindow(windows[0]);
            Assert.True(app.WaitForExit(TimeSpan.FromSeconds(20)));
            Assert.Equal(0, app.ExitCode);
            Assert.True(File.Exists(Path.Combine(TestEnvironment.OptionFolder, "RemoteDesktopManager.cfg")));
            Assert.True(File.Exists(Path.Combine(TestEnvironment.OptionFolder, "RemoteDesktopManager.Sensitive.cfg")));
        }
    }
}
