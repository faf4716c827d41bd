/*
 * Packed calibration block holding a temperature offset, a light gain and four LED currents. The
 * bool constructor allocates LedCurrents at its marshalled length of four.
 */
using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AIO_DEF_DeviceCalibrationType
    {
        public const int LedsCount = 4;

        public short TemperatureOffset;

        public float LightGain;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = LedsCount)]
        public ushort[] LedCurrents;

        public AIO_DEF_DeviceCalibrationType(bool initializeAllFields = true) : this()
        {
            LedCurrents = new ushort[LedsCount];
        }
    }
}
