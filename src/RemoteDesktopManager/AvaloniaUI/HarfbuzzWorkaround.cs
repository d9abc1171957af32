using System;
using System.IO;
using System.Runtime.InteropServices;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.AvaloniaUI
{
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
