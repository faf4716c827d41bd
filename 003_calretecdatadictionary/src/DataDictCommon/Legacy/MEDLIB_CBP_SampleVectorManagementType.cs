/*
 * Legacy 14-byte sample vector block: four ushorts, one uint, one ushort. The version 105 record
 * stores four of these.
 */
using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon.Legacy
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MEDLIB_CBP_SampleVectorManagementType
    {
        public ushort NumberOfSamples;
        public ushort Param1;
        public ushort Param2;
        public ushort Param3;
        public uint Param4;
        public ushort AlgorithmVersion;
    }
}
