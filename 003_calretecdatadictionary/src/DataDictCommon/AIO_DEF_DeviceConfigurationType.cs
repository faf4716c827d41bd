using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AIO_DEF_DeviceConfigurationType
    {
        public uint SerialNumber;

        public byte OperationMode;

        /// <summary>
        /// Idle time before the device turns off [min]
        /// </summary>
        public byte AutoOffTime;
    }
}
