/*
 * Lays out the last MTX measurement byte for byte with no padding: 16 results, a timestamp, then
 * 64 blood pressure wave samples inline.
 */
using System.Runtime.InteropServices;
using calretec.datadictionary.DataDictCommon;

namespace calretec.datadictionary.MTX._108
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AIO_DEF_MTX_LastMeasurementResultType
    {
        public const int ResultsCount = 16;

        public const int BpWaveAnalysisSize = 64;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ResultsCount)]
        public MedLibResultType[] Results;

        /// <summary>
        /// Time of last measurement (DateTime Format)
        /// </summary>
        public uint TimeStamp;

        /// <summary>
        /// Blood pressure wave of the last measurement; new in 1.08.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = BpWaveAnalysisSize)]
        public ushort[] BP_WaveAnalysis;

        /// <summary>
        /// A default value of this struct leaves both arrays null; this constructor, which never
        /// reads its flag, gives them the lengths their SizeConst declares.
        /// </summary>
        public AIO_DEF_MTX_LastMeasurementResultType(bool initializeAllFields = true) : this()
        {
            Results = new MedLibResultType[ResultsCount];
            BP_WaveAnalysis = new ushort[BpWaveAnalysisSize];
        }
    }
}
