using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    public class LookTests
    {
        [Theory]
        [InlineData(CommonUITheme.Dark, true)]
        [InlineData(CommonUITheme.Light, false)]
        public void UnlockPromptShowsInTheThemeOfTheOptions(CommonUITheme theme, bool dark)
        {
            TestEnvironment.ResetOptionFolder();
            OptionManager.LoadOptions();
            OptionManager.Options.CommonUITheme = theme;
            OptionManager.Options.ApplicationPassword = "secret";
            OptionManager.SaveOptions(true);
            OptionManager.Options.ApplicationPassword = null;
            OptionManager.Options.CommonUITheme = default;

            using var app = AppProcess.Start();
            var window = AppProcess.WaitForWindows("Remote Desktop Manager", TimeSpan.FromSeconds(30)).Single();

            // Drawn once something bright shows: the light background, or the text on the dark one.
            var brightness = AppProcess.GetBrightness(window);
            for (var watch = Stopwatch.StartNew(); brightness.Max < 0.8 && watch.Elapsed < TimeSpan.FromSeconds(20); Thread.Sleep(250))
            {
                brightness = AppProcess.GetBrightness(window);
            }

            Assert.True(brightness.Max >= 0.8);
            Assert.Equal(dark, brightness.Mean < 0.5);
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
