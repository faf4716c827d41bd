using CalreTec.Extensions;
using MeldeDex.Properties;
using System;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace MeldeDex
{
    public static class Helper
    {
        /// <summary>
        /// Encrypt the password, to send to CalreTec.Server and to decrypt it.
        /// </summary>
        public static string EncryptPassword(SecureString password)
        {
            // Loads the RSA public key from the "pk" setting as XML and encrypts with OAEP padding
            // (the true argument); the result is Base64 text.
            RSACryptoServiceProvider cryptoServiceProvider = new RSACryptoServiceProvider();
            try
            {
                cryptoServiceProvider.FromXmlString(MeldeDex.Properties.Settings.Default.pk);
                // UTF-8 keeps every password character, and the password briefly exists as a plain
                // managed string.
                return Convert.ToBase64String(cryptoServiceProvider.Encrypt(Encoding.UTF8.GetBytes(password.ConvertToUnsecureString()), true));
            }
            finally
            {
                // Clear releases the key material before disposing, even when encryption throws.
                cryptoServiceProvider.Clear();
                cryptoServiceProvider.Dispose();
            }
        }
    }
}
