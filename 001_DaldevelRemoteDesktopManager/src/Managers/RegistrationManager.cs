using System;
using System.IO;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The registration of this installation, as kept in the option file. No licence server is
    /// reachable from this build, so no serial gets a signed token.
    /// </summary>
    public static class RegistrationManager
    {
        private static bool defaultConfigurationChecked;

        public static string Serial { get; set; }

        public static Guid LicenseDatasourceID { get; set; }

        /// <summary>
        /// The licence server's signed token for a serial: none, since no licence server answers
        /// this build.
        /// </summary>
        public static string GetJwtForSerial(string serial)
        {
            return null;
        }

        /// <summary>
        /// Applies the installation's default configuration, once: to an installation that has no
        /// option file yet, or when the default configuration asks to replace the existing one.
        /// </summary>
        public static void CheckDefaultConfigurationFile()
        {
            if (defaultConfigurationChecked || !File.Exists(FileManager.DefaultConfigurationFileName))
                return;

            defaultConfigurationChecked = true;
            if (!File.Exists(FileManager.CurrentOptionFileName) || OptionManager.CheckDefaultFileForUseNewConfigurationValue())
                OptionManager.LoadDefaultOption(OptionManager.OptionSensitive.DataSources);
        }
    }
}
