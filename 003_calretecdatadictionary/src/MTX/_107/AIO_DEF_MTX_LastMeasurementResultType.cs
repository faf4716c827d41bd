/*
 * Lays out the last measurement record: ResultsCount results followed by a timestamp, packed with
 * no padding between fields.
 */
using System.Runtime.InteropServices;
using calretec.datadictionary.DataDictCommon;

namespace calretec.datadictionary.MTX._107
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AIO_DEF_MTX_LastMeasurementResultType
    {
        public const int ResultsCount = 16;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ResultsCount)]
        public MedLibResultType[] Results;

        /// <summary>
        /// Time of last measurement (DateTime Format)
        /// </summary>
        public uint TimeStamp;

        public AIO_DEF_MTX_LastMeasurementResultType(bool initializeAllFields = true) : this()
        {
            // A default struct leaves Results null, so this constructor allocates the array at the
            // length its SizeConst declares.
            Results = new MedLibResultType[ResultsCount];
        }
    }
}
