/*
 * Exception carrying only a message, for failed data dictionary validation.
 */
using System;

namespace calretec.datadictionary
{
    public class DataDictionaryValidationException : Exception
    {
        public DataDictionaryValidationException(string message) : base(message)
        { }
    }
}
