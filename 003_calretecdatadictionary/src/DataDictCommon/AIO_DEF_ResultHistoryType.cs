using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AIO_DEF_ResultHistoryType
    {
        /// <summary>
        /// Time of the measurement (DateTime Format)
        /// </summary>
        public uint TimeStamp;

        /// <summary>
        /// Measured parameters: bit n is set for MedLibParameter n.
        /// </summary>
        public ulong Results;

        public MedlibErrorType Error;

        public AIO_DEF_ResultHistoryType(bool initializeAllFields = true) : this()
        {
        }
    }
}
