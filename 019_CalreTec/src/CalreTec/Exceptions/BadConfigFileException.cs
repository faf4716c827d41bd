/*
 * Exception with a message and an optional inner exception that defaults to null.
 */
using System;

namespace CalreTec.Exceptions
{
    public class BadConfigFileException : Exception
    {
        public BadConfigFileException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
