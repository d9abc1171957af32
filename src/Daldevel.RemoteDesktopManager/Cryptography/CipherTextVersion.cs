/*
 * The first byte of each password cipher text; decryption accepts only Latest.
 */
namespace Daldevel.Cryptography
{
    public enum CipherTextVersion : byte
    {
        Latest = 1
    }
}
