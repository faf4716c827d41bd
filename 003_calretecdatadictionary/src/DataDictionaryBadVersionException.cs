/*
 * Plain exception that only forwards its message to the base Exception.
 */
using System;

namespace calretec.datadictionary
{
    public class DataDictionaryBadVersionException : Exception
    {
        public DataDictionaryBadVersionException(string message) : base(message)
        { }
    }
}
