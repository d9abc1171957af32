using System.Text;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Locks the program behind the application password that the options hold, and the data
    /// sources when the program closes.
    /// </summary>
    public static class LockManager
    {
        public static bool ProtectWithFingerprint { get; set; }

        /// <summary>
        /// The options hold an application password.
        /// </summary>
        public static bool CanLockWithApplicationPassword => !string.IsNullOrEmpty(OptionManager.Options.SafeApplicationPassword);

        /// <summary>
        /// The options hold an application password that has not been given yet.
        /// </summary>
        public static bool IsLocked => CanLockWithApplicationPassword && OptionManager.Options.ApplicationPassword == null;

        /// <summary>
        /// Unlocks with the given password: true when there is nothing to unlock or the password is
        /// the right one. The right password is kept in memory, becomes the master key, and opens
        /// the two-factor values that were kept encrypted while locked.
        /// </summary>
        public static bool EnsureApplicationUnlocked(string password, bool silent)
        {
            var options = OptionManager.Options;
            if (!IsLocked)
                return true;

            try
            {
                if (Managed.DecryptWithPasswordAsUtf8String(options.SafeApplicationPassword, password, BaseOption.ApplicationPasswordKdfIterations, null) != options.Key())
                    return false;
            }
            catch (DaldevelCryptoException ex)
            {
                if (!silent)
                    LogManager.LogInfo("Application unlock refused: " + ex.Message);
                return false;
            }

            options.ApplicationPassword = password;
            UnsafeAdvancedEncryptionManager.Masterkey = Encoding.UTF8.GetBytes(password);

            options.EncryptedTwoFactorDuo = options.EncryptedTwoFactorDuoPlain;
            options.EncryptedTwoFactorGoogleAuthenticator = options.EncryptedTwoFactorGoogleAuthenticatorPlain;
            options.EncryptedTwoFactorYubiKey = options.EncryptedTwoFactorYubiKeyPlain;
            return true;
        }

        /// <summary>
        /// Logs off the engine's data source, for the given reason.
        /// </summary>
        public static void DisconnectDataSource(ConnectionEngine engine, AutoDisconnectState state)
        {
            if (engine?.DataSource?.IsLogged == true)
            {
                LogManager.LogInfo($"Data source {engine.DataSource.Name} disconnected ({state}).");
                engine.DataSource.Logoff(state == AutoDisconnectState.ApplicationClose, true);
            }
        }
    }
}
