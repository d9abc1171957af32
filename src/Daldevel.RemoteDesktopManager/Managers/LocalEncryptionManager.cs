/*
 * Key can only be set from outside, never read. Encrypt and Decrypt refuse to run until the key
 * holds exactly 32 bytes, and then pass it with the data to Managed.
 */
using System;
using System.Security.Cryptography;
using Daldevel.Cryptography;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Encrypts the files of this machine (the sensitive options) with the local key kept in the
    /// encryption option file.
    /// </summary>
    public static class LocalEncryptionManager
    {
        private static byte[] key;

        public static byte[] Key
        {
            set => key = value;
        }

        /// <summary>
        /// A null key, or one of any other length such as 16 bytes, counts as not ready.
        /// </summary>
        public static bool IsReady => key != null && key.Length == 32;

        public static byte[] Encrypt(byte[] data)
        {
            if (!IsReady)
                throw new DaldevelCryptoException("The local encryption key is not set.");

            return Managed.Encrypt(key, data);
        }

        public static byte[] Decrypt(byte[] data)
        {
            if (!IsReady)
                throw new DaldevelCryptoException("The local encryption key is not set.");

            // A CryptographicException from Managed is rethrown as DaldevelCryptoException, with
            // the original as its inner exception, so callers catch one exception type for both a
            // missing key and a failed decryption.
            try
            {
                return Managed.Decrypt(key, data);
            }
            catch (CryptographicException ex)
            {
                throw new DaldevelCryptoException("Decryption failed.", ex);
            }
        }
    }
}
