using System;
using CalreTec.WinWrappers.WinUSB;
using Microsoft.Extensions.Logging;

namespace CalreTec.IO.Ports.USB
{
    /// <summary>
    /// The AiO device sends each frame as one transfer, while AiOPort reads a frame field by field.
    /// A transfer is read whole into a buffer and the reads are served from it.
    /// </summary>
    public class AiODevice : BulkInBulkOutDevice
    {
        /// <summary>
        /// The largest AiO frame.
        /// </summary>
        private readonly byte[] _transfer = new byte[1536];
        private int _transferOffset;
        private int _transferLength;

        public AiODevice(ILogger<AiODevice> logger, string devicePath, IWinUSBWrapper wrapper)
            : base(logger, devicePath, wrapper)
        {
        }

        protected override int InternalRead(byte[] buffer, int offset, int size)
        {
            lock (_transfer)
            {
                if (_transferOffset == _transferLength)
                {
                    _transferOffset = 0;
                    _transferLength = base.InternalRead(_transfer, 0, _transfer.Length);
                }

                var length = Math.Min(size, _transferLength - _transferOffset);
                Array.Copy(_transfer, _transferOffset, buffer, offset, length);
                _transferOffset += length;
                return length;
            }
        }
    }
}
