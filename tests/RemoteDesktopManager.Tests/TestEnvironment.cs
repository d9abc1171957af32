using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Daldevel.RemoteDesktopManager.Tests
{
    /// <summary>
    /// Points HOME, the XDG folders and the temporary folder at a folder of the test run before
    /// any test touches the program's classes, so that nothing of the user's is read or written.
    /// </summary>
    public static class TestEnvironment
    {
        public static string Root { get; private set; }

        [ModuleInitializer]
        public static void Initialize()
        {
            Root = Directory.CreateTempSubdirectory("rdm-tests-").FullName;
            foreach (var (name, folder) in new[] { ("HOME", "home"), ("XDG_DATA_HOME", "home/.local/share"), ("XDG_CONFIG_HOME", "home/.config"), ("XDG_CACHE_HOME", "home/.cache"), ("TMPDIR", "tmp") })
            {
                var path = Path.Combine(Root, folder);
                Directory.CreateDirectory(path);
                SetVariable(name, path);
            }

            SetVariable("GSETTINGS_BACKEND", "memory");
            SetVariable("NO_AT_BRIDGE", "1");
        }

        /// <summary>
        /// Sets the variable for .NET and, through the C library, for the native code (GTK, GIO)
        /// that runs in this process, which does not see .NET's own copy.
        /// </summary>
        private static void SetVariable(string name, string value)
        {
            Environment.SetEnvironmentVariable(name, value);
            setenv(name, value, 1);
        }

        [DllImport("libc")]
        private static extern int setenv(string name, string value, int overwrite);

        public static string OptionFolder => Path.Combine(Root, "home/.local/share/Daldevel/RemoteDesktopManager");

        /// <summary>
        /// Removes the option folder, and forgets the options an earlier test loaded in this
        /// process (loading without a file keeps them), for a test that starts from a new
        /// installation.
        /// </summary>
        public static void ResetOptionFolder()
        {
            if (Directory.Exists(OptionFolder))
                Directory.Delete(OptionFolder, true);

            foreach (var field in typeof(Managers.OptionManager).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => f.Name.EndsWith("Internal", StringComparison.Ordinal)))
            {
                field.SetValue(null, null);
            }
        }
    }
}
