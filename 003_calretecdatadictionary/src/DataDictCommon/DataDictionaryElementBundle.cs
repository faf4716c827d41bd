using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon
{
    /// <summary>
    /// One element of a repeated section with its own header. The marshaller takes arrays of a
    /// generic struct only when it is blittable, so element structures hold no arrays.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DataDictionaryElementBundle<THeader, TDataDictionaryStructure>
        where THeader : struct where TDataDictionaryStructure : struct
    {
        public THeader Header;
        public TDataDictionaryStructure DataDictionaryStructure;
    }
}
