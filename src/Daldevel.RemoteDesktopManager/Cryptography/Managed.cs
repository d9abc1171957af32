/*
 * Password encryption derives a fresh key on each call from a new random 16-byte salt, seals the
 * UTF-8 text with Encrypt, and puts the version and salt in front. Decryption reads them back,
 * derives the key again with the same iteration count and opens the rest with Decrypt. Both
 * password methods turn cryptographic, format and argument errors into DaldevelCryptoException.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.Cryptography
{
    /// <summary>
    /// Authenticated encryption (AES-GCM) with a key taken as is or derived from a password
    /// (PBKDF2-SHA256 with the caller's iteration count). A cipher text is: version, salt, nonce,
    /// tag, then the encrypted bytes.
    /// </summary>
    public static class Managed
    {
        private const int SaltSize = 16;
        private const int NonceSize = 12;
        private const int TagSize = 16;
        private const int KeySize = 32;

        public static byte[] GenerateKey(int size)
        {
            return RandomNumberGenerator.GetBytes(size);
        }

        public static string EncryptWithPasswordAsBase64String(string value, string password, uint iterations, byte[] associatedData, CipherTextVersion version)
        {
            try
            {
                var salt = GenerateKey(SaltSize);
                // A new salt on each call means the same password and text give different output
                // every time.
                var key = Rfc2898DeriveBytes.Pbkdf2(password ?? string.Empty, salt, (int)iterations, HashAlgorithmName.SHA256, KeySize);
                var sealedBytes = Encrypt(key, Encoding.UTF8.GetBytes(value ?? string.Empty), associatedData);

                // Layout example: 5 plaintext bytes give 1 + 16 + (12 + 16 + 5) = 50 bytes before
                // Base64.
                var result = new byte[1 + SaltSize + sealedBytes.Length];
                // Any version the caller passes is written here, but decryption rejects every
                // value except Latest.
                result[0] = (byte)version;
                salt.CopyTo(result, 1);
                sealedBytes.CopyTo(result, 1 + SaltSize);
                return Convert.ToBase64String(result);
            }
            catch (Exception ex) when (ex is CryptographicException or ArgumentException)
            {
                throw new DaldevelCryptoException("Encryption failed.", ex);
            }
        }

        public static string DecryptWithPasswordAsUtf8String(string value, string password, uint iterations, byte[] associatedData)
        {
            try
            {
                var data = Convert.FromBase64String(value ?? string.Empty);
                // The shortest valid input is 45 bytes (version, salt, nonce, tag and empty text).
                // This DaldevelCryptoException is not one of the caught types, so it leaves the
                // method unwrapped.
                if (data.Length < 1 + SaltSize + NonceSize + TagSize || data[0] != (byte)CipherTextVersion.Latest)
                    throw new DaldevelCryptoException("Unknown cipher text.");

                // The salt is read from bytes 1 to 16. A wrong password, a different
                // associatedData or a changed byte makes the GCM tag check fail with a
                // CryptographicException.
                var key = Rfc2898DeriveBytes.Pbkdf2(password ?? string.Empty, data.AsSpan(1, SaltSize), (int)iterations, HashAlgorithmName.SHA256, KeySize);
                return Encoding.UTF8.GetString(Decrypt(key, data.AsSpan(1 + SaltSize).ToArray(), associatedData));
            }
            catch (Exception ex) when (ex is CryptographicException or FormatException or ArgumentException)
            {
                throw new DaldevelCryptoException("Decryption failed.", ex);
            }
        }

        /// <summary>
        /// Encrypts with a 32-byte key; the result is nonce, tag, then the encrypted bytes.
        /// </summary>
        public static byte[] Encrypt(byte[] key, byte[] data, byte[] associatedData = null)
        {
            var result = new byte[NonceSize + TagSize + data.Length];
            // A fresh random nonce on each call keeps nonces from repeating under one key.
            var nonce = GenerateKey(NonceSize);
            nonce.CopyTo(result, 0);
            // AesGcm accepts 16, 24 or 32-byte keys; other sizes throw a CryptographicException,
            // which Encrypt does not wrap.
            using var aes = new AesGcm(key, TagSize);
            // The cipher text goes after the nonce and the tag, and the tag is written into bytes
            // 12 to 27.
            aes.Encrypt(nonce, data, result.AsSpan(NonceSize + TagSize), result.AsSpan(NonceSize, TagSize), associatedData);
            return result;
        }

        public static byte[] Decrypt(byte[] key, byte[] data, byte[] associatedData = null)
        {
            // Anything shorter than 28 bytes cannot hold a nonce and a tag.
            if (data == null || data.Length < NonceSize + TagSize)
                throw new DaldevelCryptoException("Unknown cipher text.");

            // In GCM the plaintext is as long as the cipher text; for example, 33 bytes in give 5
            // bytes out.
            var result = new byte[data.Length - NonceSize - TagSize];
            using var aes = new AesGcm(key, TagSize);
            aes.Decrypt(data.AsSpan(0, NonceSize), data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize), result, associatedData);
            return result;
        }
    }
}
