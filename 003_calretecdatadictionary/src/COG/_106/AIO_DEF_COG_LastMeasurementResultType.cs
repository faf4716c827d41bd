using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.ComponentModel.DataAnnotations;

namespace calretec.datadictionary.COG._106
{
#pragma warning disable 1591

    /// <summary>
    /// Pack = 1 together with the fixed array sizes sets the marshalled size. Changing either one
    /// changes the byte image, and with it any CRC computed over it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AIO_DEF_COG_LastMeasurementResultType
    {
        /// <summary>
        /// Number of possible Results
        /// </summary>
        public const int CbgGraphWidth = 32;

        /// <summary>
        /// maximum system result [mg/dL]
        /// </summary>
        public const int CbgSystemMax = 600;

        /// <summary>
        /// Size of CBG_Histogram array
        /// </summary>
        public const int CbgHistogramSize = CbgSystemMax + 1;

        /// <summary>
        /// most recent entries, nResults
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CbgGraphWidth)]
        public DataDictCommon.MedLibResultType[] Results;

        /// <summary>
        /// Time of last measurement (DateTime Format)
        /// </summary>
        public uint TimeStamp;

        /// <summary>
        /// CBG graph values[mg/dL]
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CbgGraphWidth)]
        public ushort[] CBG_Graph;

        /// <summary>
        /// CBG histogram values [Measurements Count]
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CbgHistogramSize)]
        public byte[] CBG_Histogram;

        /// <summary>
        /// Reserved for Future use
        /// </summary>
        public UInt16 Reserved1;
            
        /// <summary>
        /// Reserved for Future use
        /// </summary>
        public byte Reserved2;


        /// <summary>
        /// The parameter is unused. Declaring it lets this constructor allocate every array at its
        /// marshalled length, since a default struct leaves them null and marshalling would then
        /// fail.
        /// </summary>
        public AIO_DEF_COG_LastMeasurementResultType(bool initializeAllFields = true)
        {
            TimeStamp = 0;
            Results = new DataDictCommon.MedLibResultType[CbgGraphWidth];
            CBG_Graph = new ushort[CbgGraphWidth];
            // The histogram has 601 entries, one for each value from 0 up to CbgSystemMax of 600.
            CBG_Histogram = new byte[CbgHistogramSize];
            Reserved1 = 0;
            Reserved2 = 0;
        }
        
        public int GetMarshalLength()
        {
            return Marshal.SizeOf(this);
        }
    }
}
