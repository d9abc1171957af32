using System;
using System.IO;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Where the program keeps its files: the option folder under the user's local application
    /// data (from the descriptor's sub directory), the option files in it, and the temporary
    /// folder.
    /// </summary>
    public static class FileManager
    {
        public enum OptionSourceEnum
        {
            LocalApplicationSettings,
            RoamingApplicationSettings
        }

        private const string OptionExtension = ".cfg";
        private const string BackupExtension = ".bak";

        /// <summary>
        /// The descriptor's logical name ("Company\Product") as a relative folder path.
        /// </summary>
        public static string LocalApplicationSubDirectory => ApplicationManager.Descriptor.LocalApplicationSubDirectory.Replace('\\', Path.DirectorySeparatorChar);

        public static string ApplicationHomeDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), LocalApplicationSubDirectory);

        /// <summary>
        /// The options are kept in the local application data; the roaming folder is only read to
        /// seed a missing option file.
        /// </summary>
        public static OptionSourceEnum OptionSource => OptionSourceEnum.LocalApplicationSettings;

        public static string CurrentOptionDirectory => ApplicationHomeDirectory;

        public static string CurrentOptionFileName => OptionFileName(string.Empty);

        public static string CurrentOptionExtensionFileName => OptionFileName(".Extension");

        public static string CurrentOptionAnalyticsFileName => OptionFileName(".Analytics");

        public static string CurrentOptionEncryptionFileName => OptionFileName(".Encryption");

        public static string CurrentOptionSensitiveFileName => OptionFileName(".Sensitive");

        public static string BackupOptionFileName => CurrentOptionFileName + BackupExtension;

        public static string BackupOptionExtensionFileName => CurrentOptionExtensionFileName + BackupExtension;

        public static string BackupOptionEncryptionFileName => CurrentOptionEncryptionFileName + BackupExtension;

        public static string BackupOptionSensitiveFileName => CurrentOptionSensitiveFileName + BackupExtension;

        public static string LocalOptionFileNameRaw => Path.Combine(ApplicationHomeDirectory, BaseOptionFileName);

        public static string RoamingOptionFileNameRaw => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), LocalApplicationSubDirectory, BaseOptionFileName);

        /// <summary>
        /// An option file beside the executable.
        /// </summary>
        public static string RootOptionFileName => Path.Combine(AppContext.BaseDirectory, BaseOptionFileName);

        /// <summary>
        /// The defaults an installation supplies, beside the executable.
        /// </summary>
        public static string DefaultConfigurationFileName => Path.Combine(AppContext.BaseDirectory, ApplicationManager.Descriptor.OptionBaseFileName + ".default" + OptionExtension);

        public static string TempDirectory => Path.Combine(Path.GetTempPath(), LocalApplicationSubDirectory + "-" + Environment.UserName);

        /// <summary>
        /// The program's own launcher beside its assemblies, or the running process.
        /// </summary>
        public static string ExecutablePath
        {
            get
            {
                var launcher = Path.Combine(AppContext.BaseDirectory, ApplicationManager.Descriptor.ExecutableName);
                return File.Exists(launcher) ? launcher : Environment.ProcessPath;
            }
        }

        private static string BaseOptionFileName => ApplicationManager.Descriptor.OptionBaseFileName + OptionExtension;

        /// <summary>
        /// Deletes every option file of the option folder, with its backup.
        /// </summary>
        public static void DeleteAllConfigurationFiles()
        {
            foreach (var fileName in new[] { CurrentOptionFileName, CurrentOptionExtensionFileName, CurrentOptionAnalyticsFileName, CurrentOptionEncryptionFileName, CurrentOptionSensitiveFileName })
            {
                File.Delete(fileName);
                File.Delete(fileName + BackupExtension);
            }
        }

        private static string OptionFileName(string kind)
        {
            return Path.Combine(CurrentOptionDirectory, ApplicationManager.Descriptor.OptionBaseFileName + kind + OptionExtension);
        }
    }
}
