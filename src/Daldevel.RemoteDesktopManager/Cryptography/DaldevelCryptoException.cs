/*
 * Thrown by Managed for failed encryption or decryption, wrapping the underlying error.
 */
using System;

namespace Daldevel.Cryptography
{
    public class DaldevelCryptoException : Exception
    {
        public DaldevelCryptoException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
