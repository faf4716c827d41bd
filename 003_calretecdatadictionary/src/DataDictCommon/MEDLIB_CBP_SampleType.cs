using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon
{
    /// <summary>
    /// Reference blood pressure sample used for the CBP calibration.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MEDLIB_CBP_SampleType
    {
        public uint TimeStamp;
        public ushort Systolic;
        public ushort Diastolic;
        public ushort PPR;
    }
}
