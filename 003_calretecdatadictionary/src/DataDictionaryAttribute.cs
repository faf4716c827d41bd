/*
 * Marks a class, and through inheritance its subclasses, with the one data dictionary version it
 * represents.
 */
using System;

namespace calretec.datadictionary
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class DataDictionaryAttribute : Attribute
    {
        public DataDictionaryVersion Version { get; set; }
        public DataDictionaryAttribute(DataDictionaryVersion version)
        {
            Version = version;
        }
    }
}
