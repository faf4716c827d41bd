using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon
{
    /// <summary>
    /// Header stored before each section: its validity marker (Constants.Validity when written)
    /// and the CRC16 of the section's marshalled bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DataDictionaryHeader
    {
        public ushort Validity;
        public ushort CRC;
    }
}
