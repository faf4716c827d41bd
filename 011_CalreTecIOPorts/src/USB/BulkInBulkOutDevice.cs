using CalreTec.WinWrappers.WinUSB;
using Microsoft.Extensions.Logging;

namespace CalreTec.IO.Ports.USB
{
    /// <summary>
    /// Each read is one transfer on the bulk IN pipe and each write one transfer on the bulk OUT pipe.
    /// </summary>
    public class BulkInBulkOutDevice : USBDeviceBase
    {
        public BulkInBulkOutDevice(ILogger<BulkInBulkOutDevice> logger, string devicePath, IWinUSBWrapper wrapper)
            : base(logger, devicePath, wrapper)
        {
        }

        protected override int InternalRead(byte[] buffer, int offset, int size)
        {
            uint lengthTransferred = 0;
            ReadPipe(PhWinUSBHandle, BulkIn.PipeID, buffer, offset, size, ref lengthTransferred);
            return (int)lengthTransferred;
        }

        protected override int InternalWrite(byte[] buffer, int offset, int size)
        {
            uint lengthTransferred = 0;
            WritePipe(PhWinUSBHandle, BulkOut.PipeID, buffer, offset, size, ref lengthTransferred);
            return (int)lengthTransferred;
        }
    }
}
