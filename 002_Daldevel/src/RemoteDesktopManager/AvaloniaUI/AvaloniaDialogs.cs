using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Avalonia.Controls;
using Daldevel.AvaloniaUI;
using Daldevel.RemoteDesktopManager.AvaloniaUI.Interfaces;
using Daldevel.RemoteDesktopManager.AvaloniaUI.ViewModels;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.AvaloniaUI
{
    public static class AvaloniaDialogHelper
    {
        /// <summary>
        /// Asks for a password; returns the answer and what was typed.
        /// </summary>
        public static (DialogResult, LoginPromptResult) ShowLoginPrompt(LoginPromptParameters parameters)
        {
            ViewLocator.Presenter.ShowDialog((Window)new ViewLocator().Build(parameters));
            return (parameters.Result, new LoginPromptResult(parameters.Password));
        }
    }

    /// <summary>
    /// Shows Avalonia windows modally from the GTK side: while one is open, the GLib main loop
    /// that both share keeps running here.
    /// </summary>
    public class AvaloniaViewPresenter : IViewPresenter
    {
        public void ShowDialog(Window window)
        {
            var closed = false;
            window.Closed += (_, _) => closed = true;
            window.Show();
            window.Activate();

            while (!closed)
            {
                GLib.MainContext.Iteration(true);
            }
        }
    }

    /// <summary>
    /// GTK and Avalonia each bring a HarfBuzz; without this, Avalonia's calls can land in GTK's
    /// copy and crash. HarfBuzzSharp's own library is opened first with RTLD_DEEPBIND, so it keeps
    /// its own symbols, and HarfBuzzSharp is pointed at that handle.
    /// </summary>
    public static class HarfbuzzWorkaround
    {
        private const int RTLD_NOW = 2;
        private const int RTLD_DEEPBIND = 8;

        [DllImport("libc", EntryPoint = "dlopen")]
        private static extern IntPtr DlOpen(string fileName, int flags);

        public static void Apply()
        {
            var rid = "linux-" + RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();
            var fileName = Path.Combine(AppContext.BaseDirectory, "runtimes", rid, "native", "libHarfBuzzSharp.so");
            if (!File.Exists(fileName))
                fileName = Path.Combine(AppContext.BaseDirectory, "libHarfBuzzSharp.so");

            var handle = DlOpen(fileName, RTLD_NOW | RTLD_DEEPBIND);
            if (handle == IntPtr.Zero)
            {
                LogManager.LogInfo("HarfBuzzSharp could not be opened from " + fileName);
                return;
            }

            NativeLibrary.SetDllImportResolver(typeof(HarfBuzzSharp.Blob).Assembly, (name, _, _) => name.Contains("HarfBuzzSharp", StringComparison.Ordinal) ? handle : IntPtr.Zero);
        }
    }
}
