/*
 * Attribute for fields that records a name and a version as strings, both fixed once the attribute
 * is constructed.
 */
using System;

namespace calretec.datadictionary
{
    [AttributeUsage(AttributeTargets.Field)]
    public class DataDictionaryDescriptionAttribute : Attribute
    {
        public string Name { get; }
        public string Version { get; }

        public DataDictionaryDescriptionAttribute(string name, string version)
        {
            Name = name;
            Version = version;
        }
    }
}
