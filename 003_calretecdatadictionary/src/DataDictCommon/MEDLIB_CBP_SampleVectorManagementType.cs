/*
 * Packed 14-byte block with the same field types and order as the legacy type. Only the fourth
 * field's name differs, LastCalibrationDate instead of Param4, so the marshalled bytes match.
 */
using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MEDLIB_CBP_SampleVectorManagementType
    {
        public ushort NumberOfSamples;
        public ushort Param1;
        public ushort Param2;
        public ushort Param3;
        /// <summary>
        /// Time of the last calibration (DateTime Format)
        /// </summary>
        public uint LastCalibrationDate;
        public ushort AlgorithmVersion;
    }
}
