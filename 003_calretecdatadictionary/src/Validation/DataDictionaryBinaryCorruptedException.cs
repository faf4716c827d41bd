/*
 * An exception that carries a message together with the exception that caused it.
 */
using System;

namespace calretec.validation
{
    public class DataDictionaryBinaryCorruptedException : Exception
    {
        public DataDictionaryBinaryCorruptedException(string message, Exception innerException) : base(message, innerException)
        { }
    }
}
