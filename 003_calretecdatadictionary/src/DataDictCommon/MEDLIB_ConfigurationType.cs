/*
 * Packed 19-byte configuration block: a 2-byte duration, a 1-byte frame rate and eight 2-byte
 * thresholds. Thresholds must hold exactly eight entries when marshalled; the bool constructor
 * allocates them, while default(...) leaves the array null.
 */
using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MEDLIB_ConfigurationType
    {
        public const int ThresholdsCount = 8;

        /// <summary>
        /// Measurement duration [s]
        /// </summary>
        public ushort MeasurementDuration;

        /// <summary>
        /// Minimal video frame rate [frames/s]
        /// </summary>
        public byte MinimalFrameRate;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ThresholdsCount)]
        public ushort[] Thresholds;

        public MEDLIB_ConfigurationType(bool initializeAllFields = true) : this()
        {
            Thresholds = new ushort[ThresholdsCount];
        }
    }
}
