/*
 * Packed 6-byte personalization block: a 4-byte customer id and a 2-byte region code.
 */
using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AIO_DEF_DevicePersonalizationType
    {
        public uint CustomerId;

        public ushort RegionCode;
    }
}
