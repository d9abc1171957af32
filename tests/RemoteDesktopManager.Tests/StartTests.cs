/*
 * Starts the program as its own process and waits up to 30 seconds for its main window by title.
 * One test checks that the window has an icon and that the option folder was created. The other
 * test seeds saved options with a quick-connect entry and ClearQuickConnectOnExit. It then closes
 * the window and expects a clean exit with the temporary folder removed, all four option files
 * written, the list emptied and the flag kept.
 */
using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheMainWindowWithItsIcon()
        {
            TestEnvironment.ResetOptionFolder();
            using var app = AppProcess.Start();

            var windows = AppProcess.WaitForWindows("Remote Desktop Manager", TimeSpan.FromSeconds(30));
            Assert.NotEmpty(windows);
            Assert.True(AppProcess.HasProperty(windows[0], "_NET_WM_ICON"));
            Assert.True(Directory.Exists(TestEnvironment.OptionFolder));
        }

        [Fact]
        public void ClosingTheMainWindowSavesClearsQuickConnectDeletesTheTemporaryFolderAndExits()
        {
            TestEnvironment.ResetOptionFolder();
            OptionManager.LoadOptions();
            OptionManager.Options.ClearQuickConnectOnExit = true;
            OptionManager.Options.QuickConnect.Add("server.example");
            // The options are written to disk before the process starts, because the separate
            // process reads them from there.
            OptionManager.SaveOptions(true);
            using var app = AppProcess.Start();

            var windows = AppProcess.WaitForWindows("Remote Desktop Manager", TimeSpan.FromSeconds(30));
            Assert.NotEmpty(windows);
            Assert.True(Directory.Exists(FileManager.TempDirectory));

            AppProcess.CloseWindow(windows[0]);
            Assert.True(app.WaitForExit(TimeSpan.FromSeconds(20)));
            Assert.Equal(0, app.ExitCode);
            Assert.False(Directory.Exists(FileManager.TempDirectory));
            Assert.All(new[] { FileManager.CurrentOptionExtensionFileName, FileManager.CurrentOptionAnalyticsFileName, FileManager.CurrentOptionEncryptionFileName, FileManager.CurrentOptionSensitiveFileName }, file => Assert.True(File.Exists(file), file));
            // Reloading reads what the exiting program wrote, not this process's copy in memory.
            OptionManager.LoadOptions();
            Assert.True(OptionManager.Options.ClearQuickConnectOnExit);
            Assert.Empty(OptionManager.Options.QuickConnect);
        }
    }
}
