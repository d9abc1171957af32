using System;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    public class LookTests : IDisposable
    {
        private static readonly string GtkSettingsFile = Path.Combine(TestEnvironment.Root, "home/.config/gtk-3.0/settings.ini");

        [Theory]
        [InlineData(CommonUITheme.Dark, false, true)]
        [InlineData(CommonUITheme.Light, false, false)]
        [InlineData(CommonUITheme.Mac, true, true)]
        public void UnlockPromptShowsInTheThemeOfTheOptions(CommonUITheme theme, bool systemPrefersDark, bool dark)
        {
            var brightness = ReadTheUnlockPrompt(theme, "gtk-application-prefer-dark-theme=" + (systemPrefersDark ? 1 : 0), AppProcess.GetBrightness);

            Assert.True(brightness.Max >= 0.8);
            Assert.Equal(dark, brightness.Mean < 0.5);
        }

        /// <summary>
        /// The prompt sizes itself to its text, so a larger GTK font makes it taller.
        /// </summary>
        [Fact]
        public void UnlockPromptFollowsGtksFontSize()
        {
            var small = ReadTheUnlockPrompt(CommonUITheme.Light, "gtk-font-name=DejaVu Sans 10", AppProcess.GetSize).Height;
            var large = ReadTheUnlockPrompt(CommonUITheme.Light, "gtk-font-name=DejaVu Sans 20", AppProcess.GetSize).Height;

            Assert.True(large > small, $"{large} > {small}");
        }

        /// <summary>
        /// Starts the program with an application password and the GTK setting given, and reads
        /// its unlock prompt once it is drawn.
        /// </summary>
        private static T ReadTheUnlockPrompt<T>(CommonUITheme theme, string gtkSetting, Func<long, T> read)
        {
            TestEnvironment.ResetOptionFolder();
            OptionManager.LoadOptions();
            OptionManager.Options.CommonUITheme = theme;
            OptionManager.Options.ApplicationPassword = "secret";
            OptionManager.SaveOptions(true);
            OptionManager.Options.ApplicationPassword = null;
            OptionManager.Options.CommonUITheme = default;
            Directory.CreateDirectory(Path.GetDirectoryName(GtkSettingsFile));
            File.WriteAllText(GtkSettingsFile, "[Settings]\n" + gtkSetting + "\n");

            using var app = AppProcess.Start();
            var window = AppProcess.WaitForWindows("Remote Desktop Manager", TimeSpan.FromSeconds(30)).Single();
            AppProcess.WaitUntilDrawn(window);
            return read(window);
        }

        public void Dispose()
        {
            if (File.Exists(GtkSettingsFile))
                File.Delete(GtkSettingsFile);
        }

        [Theory]
        [InlineData(CommonUITheme.Dark, false, "dark")]
        [InlineData(CommonUITheme.Light, true, "light")]
        [InlineData(CommonUITheme.Mac, true, "dark")]
        [InlineData(CommonUITheme.Mac, false, "light")]
        public void ThemeIsSetOnGtkAndShownInTheChangeHistoryLink(CommonUITheme theme, bool systemPrefersDark, string shown)
        {
            Gtk.Application.Init();
            ServiceInitializer.Initialize();
            Gtk.Settings.Default.ApplicationPreferDarkTheme = systemPrefersDark;
            try
            {
                Kernel.UIService.SetUITheme(theme);

                Assert.Equal(shown == "dark", Gtk.Settings.Default.ApplicationPreferDarkTheme);
                Assert.EndsWith("?theme=" + shown, new RemoteDesktopManagerDescriptor().ChangeHistoryUpdateUrl);
            }
            finally
            {
                Kernel.UIService.Service = null;
                Gtk.Settings.Default.ApplicationPreferDarkTheme = false;
            }
        }
    }
}
