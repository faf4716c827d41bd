using System.Runtime.InteropServices;

namespace calretec.datadictionary.MTX._107
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AIO_DEF_MTX_ResultHistoryType
    {
        public uint TimeStamp;

        /// <summary>
        /// Measured parameters: bit n is set for MedLibParameter n.
        /// </summary>
        public ulong Results;
    }
}
