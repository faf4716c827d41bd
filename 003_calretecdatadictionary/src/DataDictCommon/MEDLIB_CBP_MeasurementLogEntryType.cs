/*
 * Packed log entry of timestamp, duration and error; the version 105 and 106 records each hold
 * eight.
 */
using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MEDLIB_CBP_MeasurementLogEntryType
    {
        public uint TimeStamp;
        public ushort Duration;
        public MedlibErrorType Error;
    }
}
