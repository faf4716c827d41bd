/*
 * Creating a blank record calls its bool constructor. The byte overload builds that blank record,
 * copies Marshal.SizeOf of it from the start of data into unmanaged memory, and fills the record
 * from there. The string overload first maps a description text to its version value.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using CalreTec.Helpers;

namespace calretec.datadictionary
{
    /// <summary>
    /// Creates the record of a version, blank or from its marshalled bytes. The record class of a
    /// version is the one marked with its DataDictionaryAttribute.
    /// </summary>
    internal class DataDictionaryProvider : IDataDictionaryProvider
    {
        public object GetDataDictionary(byte[] data, DataDictionaryVersion dataDictionaryVersion)
        {
            var dataDictionary = GetDataDictionary(dataDictionaryVersion);
            // The size comes from the record's marshalled layout, not from data. Marshal.Copy
            // throws if data is shorter than size, and bytes past size are ignored.
            var size = Marshal.SizeOf(dataDictionary);
            var ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(data, 0, ptr, size);
                // This overload fills the existing instance in place, which requires the record to
                // be a class with sequential layout.
                Marshal.PtrToStructure(ptr, dataDictionary);
                return dataDictionary;
            }
            finally
            {
                // Freed in finally, so the buffer is released even when the copy or unmarshalling
                // throws.
                Marshal.FreeHGlobal(ptr);
            }
        }

        public object GetDataDictionary(byte[] data, string dataDictionaryVersion)
        {
            return GetDataDictionary(data, HelperTools.GetValueFromDescription<DataDictionaryVersion>(dataDictionaryVersion));
        }

        public object GetDataDictionary(DataDictionaryVersion dataDictionaryVersion)
        {
            // Every record class needs a public constructor taking one bool, or CreateInstance
            // throws MissingMethodException.
            return Activator.CreateInstance(GetDataDictionaryType(dataDictionaryVersion), new object[] { true });
        }

        private static Type GetDataDictionaryType(DataDictionaryVersion dataDictionaryVersion)
        {
            // Only this assembly's types are scanned, and the first type with a matching version
            // attribute is used.
            var type = typeof(DataDictionaryProvider).Assembly.GetTypes()
                .FirstOrDefault(t => t.GetCustomAttribute<DataDictionaryAttribute>()?.Version == dataDictionaryVersion);
            if (type == null)
                throw new DataDictionaryBadVersionException($"Not Supported data dictionary version: {dataDictionaryVersion}");
            return type;
        }
    }
}
