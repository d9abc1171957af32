using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    public class CommandLineTests
    {
        private const string Title = "Remote Desktop Manager";

        [Fact]
        public void LaterLaunchesHandTheirArgumentsToTheRunningInstanceAndBringItsWindowBack()
        {
            TestEnvironment.ResetOptionFolder();
            using var app = AppProcess.Start();
            var window = Assert.Single(AppProcess.WaitForWindows(Title, TimeSpan.FromSeconds(30)));
            // A window manager unmaps the window it iconifies; Xvfb runs none.
            AppProcess.Run("xdotool", "windowunmap", "--sync", window.ToString());

            foreach (var (argument, exitCode) in new[] { ("/Restarting", 0), ("/Unknown", 1) })
            {
                using var later = AppProcess.Start(argument);
                Assert.True(later.WaitForExit(TimeSpan.FromSeconds(30)));
                Assert.Equal(exitCode, later.ExitCode);
            }

            Assert.Equal(new[] { window }, AppProcess.WaitForWindows(Title, TimeSpan.FromSeconds(10)));
            Assert.Contains("/Unknown", File.ReadAllText(Path.Combine(TestEnvironment.OptionFolder, "RemoteDesktopManager.log")));
            AppProcess.CloseWindow(window);
            Assert.True(app.WaitForExit(TimeSpan.FromSeconds(20)));
        }

        [Fact]
        public void WithAllowMultiInstanceEachLaunchRunsItsOwnInstance()
        {
            TestEnvironment.ResetOptionFolder();
            OptionManager.LoadOptions();
            OptionManager.Options.AllowMultiInstance = true;
            OptionManager.SaveOptions(true);

            using var first = AppProcess.Start();
            Assert.Single(AppProcess.WaitForWindows(Title, TimeSpan.FromSeconds(30)));
            using var second = AppProcess.Start();
            Assert.Equal(2, AppProcess.WaitForWindows(Title, TimeSpan.FromSeconds(30), 2).Length);
        }
    }
}
