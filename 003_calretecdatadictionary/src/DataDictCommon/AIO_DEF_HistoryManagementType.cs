using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon
{
    /// <summary>
    /// History entries 0 to NumberOfEntries - 1 are in use; the next result goes to NextEntryIndex.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AIO_DEF_HistoryManagementType
    {
        public ushort NumberOfEntries;
        public ushort NextEntryIndex;
    }
}
