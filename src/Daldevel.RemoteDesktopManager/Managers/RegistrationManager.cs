using System;
using System.IO;
using System.Security.Cryptography;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The registration of this installation, as kept in the option file. No licence server is
    /// reachable from this build, so no serial gets a signed token.
    /// </summary>
    public static class RegistrationManager
    {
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
        /// Applies the installation's default configuration: to an installation that has no option
        /// file yet, or when the default configuration asks to replace the existing one. The
        /// options keep the hash of the file applied, so the same file is applied once.
        /// </summary>
        public static void CheckDefaultConfigurationFile()
        {
            if (!File.Exists(FileManager.DefaultConfigurationFileName))
                return;

            var hash = Convert.ToHexString(MD5.HashData(File.ReadAllBytes(FileManager.DefaultConfigurationFileName)));
            if (File.Exists(FileManager.CurrentOptionFileName) && (hash == OptionManager.Options.DefaultMD5Hash || !OptionManager.CheckDefaultFileForUseNewConfigurationValue()))
                return;

            OptionManager.LoadDefaultOption(OptionManager.OptionSensitive.DataSources);
            OptionManager.Options.DefaultMD5Hash = hash;
        }
    }
}
