/*
 * Exception with a message and an optional inner exception, null by default.
 */
using System;

namespace CalreTec.Exceptions
{
    public class BadPackageFileException : Exception
    {
        public BadPackageFileException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
