using System;
using System.IO;
using System.Linq;
using System.Threading;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    public class MigrationTests
    {
        private const string Title = "Remote Desktop Manager";

        private static string FreeFile => Path.Combine(TestEnvironment.OptionFolder, "RemoteDesktopManagerFree.cfg");

        /// <summary>
        /// The real question, answered with the keyboard: Return presses the first button
        /// (Migrate), Tab then Return the second (Do not migrate).
        /// </summary>
        [Theory]
        [InlineData(true, "Return")]
        [InlineData(false, "Tab", "Return")]
        public void TheQuestionAtStartMigratesTheFreeFilesOrRemembersTheRefusal(bool migrate, params string[] keys)
        {
            NewInstallation();
            OptionManager.Options.CurrentLanguage = "fr-CA";
            OptionManager.SaveOptions(true);
            File.Copy(FileManager.CurrentOptionFileName, FreeFile);
            OptionManager.Options.CurrentLanguage = "en-US";
            OptionManager.SaveOptions(true);

            var opened = RunWithXdgOpen(() =>
            {
                using var app = AppProcess.Start();
                // The main window is made first, the question once it is shown.
                var windows = AppProcess.WaitForWindows(Title, TimeSpan.FromSeconds(30), 2);
                var (window, dialog) = (windows.Min(), windows.Max());
                AppProcess.Run("xdotool", "windowfocus", "--sync", dialog.ToString());
                AppProcess.Run("xdotool", new[] { "key" }.Concat(keys).ToArray());
                if (!migrate)
                {
                    Assert.Single(AppProcess.WaitForWindows(Title, TimeSpan.FromSeconds(10), 1));
                    AppProcess.CloseWindow(window);
                }

                Assert.True(app.WaitForExit(TimeSpan.FromSeconds(20)));
                Assert.Equal(0, app.ExitCode);
            });

            // xdg-open may still be writing when the program has ended.
            Assert.Equal(migrate, SpinWait.SpinUntil(() => File.Exists(opened), migrate ? TimeSpan.FromSeconds(10) : TimeSpan.Zero));
            if (migrate)
                Assert.Equal(TestEnvironment.OptionFolder, File.ReadAllText(opened).TrimEnd());

            Assert.Equal(!migrate, File.Exists(FreeFile));
            Assert.Equal(migrate, File.Exists(Path.Combine(TestEnvironment.OptionFolder + ".bak", "RemoteDesktopManagerFree.cfg")));
            OptionManager.LoadOptions();
            Assert.Equal(migrate ? "fr-CA" : "en-US", OptionManager.Options.CurrentLanguage);
            Assert.Equal(!migrate, OptionManager.Options.EditionMigrationDisabled);
        }

        /// <summary>
        /// On a first launch the Free files are migrated without a question; the backup takes the
        /// first free name, ".bak1" never.
        /// </summary>
        [Fact]
        public void TheBackupFolderTakesTheFirstFreeName()
        {
            NewInstallation();
            File.Move(FileManager.CurrentOptionFileName, FreeFile);
            Directory.CreateDirectory(TestEnvironment.OptionFolder + ".bak");

            RunWithXdgOpen(() =>
            {
                using var app = AppProcess.Start();
                Assert.True(app.WaitForExit(TimeSpan.FromSeconds(30)));
            });

            Assert.True(File.Exists(Path.Combine(TestEnvironment.OptionFolder + ".bak2", "RemoteDesktopManagerFree.cfg")));
            Assert.False(File.Exists(FreeFile));
        }

        /// <summary>
        /// Nothing in the program calls them, so the test does, in its own process: no client is
        /// registered here, so the shutdown they request ends nothing. In the program it ends the
        /// process, so it must be asked for once, after the relaunch. The program they start runs
        /// as its own instance and shows its window.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RestartAndResetRelaunchTheProgram(bool reset)
        {
            NewInstallation();
            OptionManager.Options.CurrentLanguage = "fr-CA";
            OptionManager.SaveOptions(true);
            ApplicationManager.EnsureApplicationCurrentDirectory();
            var shutdowns = 0;
            EventHandler onShuttingDown = (_, _) => shutdowns++;
            Services.Application.ShuttingDown += onShuttingDown;

            try
            {
                if (reset)
                {
                    ApplicationManager.ResetConfigurationAndRestart();
                    Assert.True(OptionManager.DisableLocalConfigFileSaving);
                }
                else
                {
                    ApplicationManager.RestartApplication();
                }
            }
            finally
            {
                Services.Application.ShuttingDown -= onShuttingDown;
                OptionManager.DisableLocalConfigFileSaving = false;
            }

            var window = Assert.Single(AppProcess.WaitForWindows(Title, TimeSpan.FromSeconds(30)));
            using var relaunched = AppProcess.FromWindow(window);
            AppProcess.CloseWindow(window);
            Assert.True(relaunched.WaitForExit(TimeSpan.FromSeconds(20)));
            Assert.Contains("Started again by a restart.", File.ReadAllText(Path.Combine(TestEnvironment.OptionFolder, "RemoteDesktopManager.log")));
            OptionManager.LoadOptions();
            Assert.Equal(!reset, OptionManager.Options.CurrentLanguage == "fr-CA");
            Assert.Equal(1, shutdowns);
        }

        /// <summary>
        /// An installation with its option file, and no backup folder of an earlier migration.
        /// </summary>
        private static void NewInstallation()
        {
            TestEnvironment.ResetOptionFolder();
            OptionManager.LoadOptions();
            OptionManager.SaveOptions(true);
            foreach (var backup in Directory.GetDirectories(Path.GetDirectoryName(TestEnvironment.OptionFolder), "RemoteDesktopManager.bak*"))
            {
                Directory.Delete(backup, true);
            }
        }

        /// <summary>
        /// Runs the test with an xdg-open that writes what it was asked to open (the folder, after
        /// a migration) to the file returned, instead of opening it.
        /// </summary>
        private static string RunWithXdgOpen(Action test)
        {
            var bin = Path.Combine(TestEnvironment.Root, "bin");
            var opened = Path.Combine(TestEnvironment.Root, "xdg-open.txt");
            Directory.CreateDirectory(bin);
            File.Delete(opened);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), $"#!/bin/sh\necho \"$@\" > '{opened}.part' && mv '{opened}.part' '{opened}'\n");
            File.SetUnixFileMode(Path.Combine(bin, "xdg-open"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);

            var path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                test();
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }

            return opened;
        }
    }
}
