using System.Runtime.InteropServices;
using calretec.datadictionary.DataDictCommon;

namespace calretec.datadictionary.COG._105
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AIO_DEF_COG_ResultHistoryType
    {
        public uint TimeStamp;

        /// <summary>
        /// Measured parameters: bit n is set for LegacyCOGMedLibParameter n.
        /// </summary>
        public ushort Results;

        public MedlibErrorType Error;
    }
}
