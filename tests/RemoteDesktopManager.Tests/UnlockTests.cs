using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    public class UnlockTests
    {
        private const string Title = "Remote Desktop Manager";

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OnlyTheRightPasswordUnlocksAndOpensTheTwoFactorValues(bool applicationPasswordEncrypt)
        {
            Services.ServiceInitializer.Initialize();
            SaveOptionsWithPassword("secret", applicationPasswordEncrypt);

            OptionManager.LoadOptions();
            Assert.True(Kernel.LockService.EnsureApplicationUnlocked("secret", false));
            OptionManager.Options.TwoFactorDuo = "duo-key";
            OptionManager.SaveOptions(true);

            OptionManager.LoadOptions();
            Assert.True(Kernel.LockService.IsLocked);
            Assert.Equal(applicationPasswordEncrypt ? string.Empty : "duo-key", OptionManager.Options.TwoFactorDuo);
            Assert.False(Kernel.LockService.EnsureApplicationUnlocked("wrong", false));
            Assert.True(Kernel.LockService.IsLocked);

            Assert.True(Kernel.LockService.EnsureApplicationUnlocked("secret", false));
            Assert.False(Kernel.LockService.IsLocked);
            Assert.Equal("duo-key", OptionManager.Options.TwoFactorDuo);
        }

        /// <summary>
        /// The program asks again after a wrong password, then opens the main window for the right
        /// one, or ends by itself when the prompt is cancelled.
        /// </summary>
        [Theory]
        [InlineData("secret")]
        [InlineData(null)]
        public void WrongPasswordShowsTheMessageAndAsksAgain(string secondAnswer)
        {
            SaveOptionsWithPassword("secret", false);
            using var app = AppProcess.Start();

            var first = WaitForPrompt(0);
            Answer(first, "wrong", "Return");
            Answer(WaitForWindow(properties => properties.Contains("_NET_WM_WINDOW_TYPE_DIALOG"), first), null, "Return");
            var prompt = WaitForPrompt(first);

            if (secondAnswer == null)
            {
                Answer(prompt, null, "Escape");
                var stopwatch = Stopwatch.StartNew();
                while (!app.WaitForExit(TimeSpan.FromMilliseconds(250)) && stopwatch.Elapsed < TimeSpan.FromSeconds(30))
                {
                    Nudge(prompt);
                }

                Assert.True(app.WaitForExit(TimeSpan.Zero));
                Assert.Equal(0, app.ExitCode);
                return;
            }

            Answer(prompt, secondAnswer, "Return");
            AppProcess.CloseWindow(WaitForWindow(properties => properties.Contains("_NET_WM_WINDOW_TYPE_NORMAL") && !IsPrompt(properties), prompt));
            Assert.True(app.WaitForExit(TimeSpan.FromSeconds(20)));
        }

        private static void SaveOptionsWithPassword(string password, bool applicationPasswordEncrypt)
        {
            TestEnvironment.ResetOptionFolder();
            OptionManager.LoadOptions();
            OptionManager.Options.ApplicationPasswordEncrypt = applicationPasswordEncrypt;
            OptionManager.Options.ApplicationPassword = password;
            OptionManager.SaveOptions(true);
        }

        /// <summary>
        /// The Avalonia prompt is the program's window that GTK did not make: GTK gives each of its
        /// windows a client leader. A window that is gone meanwhile (the message closing) has no
        /// class either, and is none.
        /// </summary>
        private static bool IsPrompt(string properties)
        {
            return properties.Contains("WM_CLASS(STRING)") && !properties.Contains("WM_CLIENT_LEADER(WINDOW)");
        }

        /// <summary>
        /// A prompt other than the one answered before, once it is drawn: the program gives its
        /// password field the keyboard focus when the prompt opens, before it is first drawn.
        /// </summary>
        private static long WaitForPrompt(long answered)
        {
            var prompt = WaitForWindow(IsPrompt, answered);
            AppProcess.WaitUntilDrawn(prompt);
            return prompt;
        }

        /// <summary>
        /// The first of the program's windows whose properties match, other than the prompt
        /// answered last; while that prompt still shows, the pointer moves over it (see Nudge).
        /// </summary>
        private static long WaitForWindow(Func<string, bool> propertiesMatch, long answered = 0)
        {
            var stopwatch = Stopwatch.StartNew();
            while (stopwatch.Elapsed < TimeSpan.FromSeconds(30))
            {
                var window = AppProcess.WaitForWindows(Title, TimeSpan.FromSeconds(30))
                    .FirstOrDefault(w => w != answered && propertiesMatch(AppProcess.Run("xprop", "-id", w.ToString(), "_NET_WM_WINDOW_TYPE", "WM_CLIENT_LEADER", "WM_CLASS")));
                if (window != 0)
                    return window;

                if (answered != 0)
                    Nudge(answered);
                Thread.Sleep(250);
            }

            throw new TimeoutException("The expected window did not show.");
        }

        /// <summary>
        /// Moves the pointer over the window's corner, as a user's hand does. Avalonia's GLib loop
        /// reads its X connection only when the connection has new data, so a key that came in
        /// with the reply to one of its own requests waits for the next event; this is one.
        /// </summary>
        private static void Nudge(long window)
        {
            AppProcess.Run("xdotool", "mousemove", "--window", window.ToString(), "1", "1", "mousemove_relative", "1", "1");
        }

        private static void Answer(long window, string text, string key)
        {
            AppProcess.Run("xdotool", "windowfocus", "--sync", window.ToString());
            if (text != null)
                AppProcess.Run("xdotool", "type", "--delay", "20", text);
            AppProcess.Run("xdotool", "key", key);
        }
    }
}
