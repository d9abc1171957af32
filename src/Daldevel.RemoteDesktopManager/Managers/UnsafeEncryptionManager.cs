using Daldevel.Cryptography;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Hides option values from a casual reader with a key the program itself knows; it is not
    /// protection against someone who has the program.
    /// </summary>
    public static class UnsafeEncryptionManager
    {
        private const uint Iterations = 1;

        public static string Obfuscate(string value, string key)
        {
            return Managed.EncryptWithPasswordAsBase64String(value, key, Iterations, null, CipherTextVersion.Latest);
        }

        public static string Deobfuscate(string value, string key)
        {
            return Managed.DecryptWithPasswordAsUtf8String(value, key, Iterations, null);
        }
    }
}
