/*
 * Converts between string and SecureString. Building a SecureString treats null text as empty and
 * makes the result read-only. Converting back copies the secure string to unmanaged memory, reads
 * it as a string, then zeroes and frees that memory.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace CalreTec.Extensions
{
    public static class SecureStringExtensions
    {
        public static SecureString ConvertToSecureString(this string value)
        {
            var secure = new SecureString();
            foreach (var c in value ?? string.Empty)
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }

        /// <summary>
        /// A null secure string gives null.
        /// </summary>
        public static string ConvertToUnsecureString(this SecureString secure)
        {
            if (secure == null)
                return null;
            var ptr = IntPtr.Zero;
            try
            {
                ptr = Marshal.SecureStringToGlobalAllocUnicode(secure);
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                // Zeroes the unmanaged copy before freeing it, even when reading it threw.
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }
    }
}
