using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    /// <summary>
    /// IdleMonitorManager takes whole minutes, so the X11 test and the Wayland callback test each
    /// wait a little over a minute.
    /// </summary>
    public class IdleTests
    {
        [Fact]
        public void IdleOnX11CallsBackAMinuteAfterTheLastInputUntilStopped()
        {
            using var session = new EnvironmentScope(("WAYLAND_DISPLAY", null), ("XDG_SESSION_TYPE", null));
            var calls = new BlockingCollection<TimeSpan>();
            AppProcess.Run("xdotool", "mousemove", "10", "10");
            var clock = Stopwatch.StartNew();
            IdleMonitorManager.Start(1, () => calls.Add(clock.Elapsed));
            try
            {
                Thread.Sleep(TimeSpan.FromSeconds(5));
                AppProcess.Run("xdotool", "mousemove", "20", "20");
                var lastInput = clock.Elapsed;

                Assert.True(calls.TryTake(out var idle, TimeSpan.FromSeconds(90)));
                Assert.True(idle - lastInput >= TimeSpan.FromMinutes(1), $"called back {idle - lastInput} after the last input");

                // Without the stop, the detector calls back again at its next poll, 10 s later.
                IdleMonitorManager.Start(0, null);
                Assert.False(calls.TryTake(out _, TimeSpan.FromSeconds(12)));
            }
            finally
            {
                IdleMonitorManager.Stop();
            }
        }

        [Fact]
        public void IdleOnWaylandCallsBackAfterTheTimeout()
        {
            using var compositor = new Compositor();
            var called = new ManualResetEventSlim();
            var clock = Stopwatch.StartNew();
            IdleMonitorManager.Start(1, called.Set);
            try
            {
                Assert.True(called.Wait(TimeSpan.FromSeconds(90)));
                Assert.True(clock.Elapsed >= TimeSpan.FromSeconds(59), $"called back after {clock.Elapsed}");
            }
            finally
            {
                IdleMonitorManager.Stop();
            }
        }

        [Fact]
        public void IdleOnWaylandWithoutTheNotifierLogsItAndNeverCallsBack()
        {
            using var compositor = new Compositor("--no-idle-notifier");
            var logLength = File.Exists(LogManager.LogFileName) ? new FileInfo(LogManager.LogFileName).Length : 0;
            var called = false;
            IdleMonitorManager.Start(1, () => called = true);
            try
            {
                var clock = Stopwatch.StartNew();
                string logged;
                do
                {
                    Thread.Sleep(100);
                    using var log = new FileStream(LogManager.LogFileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite);
                    log.Seek(logLength, SeekOrigin.Begin);
                    logged = new StreamReader(log).ReadToEnd();
                }
                while (!logged.Contains("ext_idle_notifier_v1 not advertised") && clock.Elapsed < TimeSpan.FromSeconds(20));

                Assert.Contains("ext_idle_notifier_v1 not advertised", logged);
                Assert.False(called);
            }
            finally
            {
                IdleMonitorManager.Stop();
            }
        }

        /// <summary>
        /// The stand-in compositor of stubs/WaylandCompositor, listening under XDG_RUNTIME_DIR, with
        /// WAYLAND_DISPLAY pointing at it while it runs.
        /// </summary>
        private sealed class Compositor : IDisposable
        {
            private readonly EnvironmentScope session;
            private readonly Process process;

            public Compositor(params string[] arguments)
            {
                var runtimeFolder = Directory.CreateDirectory(Path.Combine(TestEnvironment.Root, "run")).FullName;
                session = new EnvironmentScope(("XDG_RUNTIME_DIR", runtimeFolder), ("WAYLAND_DISPLAY", "wayland-rdm-test"), ("XDG_SESSION_TYPE", null));
                var startInfo = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "WaylandCompositor"))
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                foreach (var argument in arguments)
                {
                    startInfo.ArgumentList.Add(argument);
                }

                process = Process.Start(startInfo);
                process.ErrorDataReceived += (_, _) => { };
                process.BeginErrorReadLine();
                Assert.StartsWith("listening ", process.StandardOutput.ReadLine());
            }

            public void Dispose()
            {
                process.Kill();
                process.WaitForExit();
                process.Dispose();
                session.Dispose();
            }
        }

        private sealed class EnvironmentScope : IDisposable
        {
            private readonly (string Name, string Value)[] saved;

            public EnvironmentScope(params (string Name, string Value)[] variables)
            {
                saved = Array.ConvertAll(variables, v => (v.Name, Environment.GetEnvironmentVariable(v.Name)));
                foreach (var (name, value) in variables)
                {
                    Environment.SetEnvironmentVariable(name, value);
                }
            }

            public void Dispose()
            {
                foreach (var (name, value) in saved)
                {
                    Environment.SetEnvironmentVariable(name, value);
                }
            }
        }
    }
}
