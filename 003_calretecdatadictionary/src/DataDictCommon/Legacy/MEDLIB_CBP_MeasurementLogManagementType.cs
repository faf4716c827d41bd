/*
 * Legacy 6-byte log management block of three ushorts, used by the version 105 record.
 */
using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon.Legacy
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MEDLIB_CBP_MeasurementLogManagementType
    {
        public ushort NumberOfLogs;
        public ushort Param1;
        public ushort Param2;
    }
}
