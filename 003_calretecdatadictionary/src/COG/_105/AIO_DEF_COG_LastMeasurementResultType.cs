/*
 * Fixed-size, byte-packed layout of the last measurement: 32 results, a timestamp, a 32-entry
 * graph, a 601-byte histogram, then reserved fields. The SizeConst attributes fix each array
 * length, so the arrays must exist at exactly those lengths before marshalling.
 */
using System;
using System.Runtime.InteropServices;

namespace calretec.datadictionary.COG._105
{
    /// <summary>
    /// Same layout as in 1.06, with results numbered by LegacyCOGMedLibParameter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AIO_DEF_COG_LastMeasurementResultType
    {
        public const int CbgGraphWidth = 32;

        public const int CbgHistogramSize = 601;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CbgGraphWidth)]
        public DataDictCommon.Legacy.MedLibResultType[] Results;

        public uint TimeStamp;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CbgGraphWidth)]
        public ushort[] CBG_Graph;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CbgHistogramSize)]
        public byte[] CBG_Histogram;

        public UInt16 Reserved1;

        public byte Reserved2;

        /// <summary>
        /// Whatever the argument, this allocates the three arrays at their declared lengths,
        /// whereas default(...) leaves them null.
        /// </summary>
        public AIO_DEF_COG_LastMeasurementResultType(bool initializeAllFields = true) : this()
        {
            Results = new DataDictCommon.Legacy.MedLibResultType[CbgGraphWidth];
            CBG_Graph = new ushort[CbgGraphWidth];
            CBG_Histogram = new byte[CbgHistogramSize];
        }
    }
}
