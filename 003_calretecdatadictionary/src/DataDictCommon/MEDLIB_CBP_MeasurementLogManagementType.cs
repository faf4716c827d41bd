/*
 * Packed 18-byte log management block: one ushort count and four uints. The legacy variant has
 * three ushorts.
 */
using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MEDLIB_CBP_MeasurementLogManagementType
    {
        public ushort NumberOfLogs;
        public uint Param1;
        public uint Param2;
        public uint Param3;
        public uint Param4;
    }
}
