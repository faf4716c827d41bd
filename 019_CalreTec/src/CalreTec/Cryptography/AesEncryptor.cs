using System;
using System.Linq;
using System.Security.Cryptography;

namespace CalreTec.Cryptography
{
    /// <summary>
    /// AES-256 decryption with PKCS7 padding.
    /// </summary>
    public static class AesEncryptor
    {
        private const int Sha512Length = 64;

        /// <summary>
        /// The key written as 64 hex digits, as bytes. Any other text throws.
        /// </summary>
        public static byte[] GetHexRepresented256BitKey(string hexKey)
        {
            var key = Convert.FromHexString(hexKey.Trim());
            if (key.Length != 32)
                throw new CryptographicException("The key must have 256 bits.");
            return key;
        }

        public static byte[] Decrypt(byte[] data, byte[] key, byte[] iv, CipherMode mode)
        {
            using (var aes = Aes.Create())
            {
                aes.Mode = mode;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = key;
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                    return decryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Decrypts data whose plain text ends with the SHA-512 hash of what precedes it, checks the hash and
        /// returns the plain text without it.
        /// </summary>
        public static byte[] DecryptWithSignSha512(byte[] data, byte[] key, byte[] iv, CipherMode mode)
        {
            var plain = Decrypt(data, key, iv, mode);
            if (plain.Length < Sha512Length)
                throw new CryptographicException("The data carries no signature.");
            var content = plain.Take(plain.Length - Sha512Length).ToArray();
            if (!SHA512.HashData(content).SequenceEqual(plain.Skip(content.Length)))
                throw new CryptographicException("Bad signature.");
            return content;
        }
    }
}
