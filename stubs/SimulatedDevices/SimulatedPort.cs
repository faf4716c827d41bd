// Stands in for the USB port of a device in CFU mode (BulkInBulkOutDevice over WinUSB): the bytes
// written are read as SP frames (SPM_Header, then the body) by the device, and its answer comes
// back as a frame with the same token.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.SP;
using CalreTec.IO.Ports.USB;

namespace SimulatedDevices
{
    public class SimulatedPort : IPort
    {
        private readonly SimulatedCfuDevice _device;
        private readonly List<byte> _fromHost = new List<byte>();
        private BlockingCollection<byte[]> _toHost = new BlockingCollection<byte[]>();
        private byte[] _current;
        private int _currentOffset;

        public SimulatedPort(SimulatedCfuDevice device)
        {
            _device = device;
            DevicePath = device.DevicePath;
            SerialNumber = USBHelper.GetSerialNumberFromDevicePath(DevicePath);
        }

        public bool IsOpen { get; private set; }
        public string DevicePath { get; }
        public string SerialNumber { get; private set; }
        public int ReadTimeout { get; set; }
        public int WriteTimeout { get; set; }

        public void SetSerialNumber(string serialNumber)
        {
            SerialNumber = serialNumber;
        }

        /// <summary>
        /// A new link starts without bytes of an earlier one.
        /// </summary>
        public Task Open()
        {
            _fromHost.Clear();
            _toHost = new BlockingCollection<byte[]>();
            _current = null;
            IsOpen = true;
            return Task.CompletedTask;
        }

        public Task Close()
        {
            IsOpen = false;
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            IsOpen = false;
        }

        public int Read(byte[] buffer, int offset, int size)
        {
            return Read(buffer, offset, size, CancellationToken.None);
        }

        /// <summary>
        /// Waits until size bytes came, ReadTimeout (0 waits without limit) or cancellation.
        /// </summary>
        public int Read(byte[] buffer, int offset, int size, CancellationToken token)
        {
            var read = 0;
            while (read < size)
            {
                if (_current == null || _currentOffset == _current.Length)
                {
                    if (!_toHost.TryTake(out _current, ReadTimeout > 0 ? ReadTimeout : Timeout.Infinite, token))
                        throw new TimeoutException("Read timeout.");
                    _currentOffset = 0;
                }

                var count = Math.Min(size - read, _current.Length - _currentOffset);
                Array.Copy(_current, _currentOffset, buffer, offset + read, count);
                _currentOffset += count;
                read += count;
            }

            return read;
        }

        public int Write(byte[] buffer, int offset, int size)
        {
            return Write(buffer, offset, size, CancellationToken.None);
        }

        /// <summary>
        /// Once a whole frame is in, the device handles its body and its answer is queued for Read.
        /// </summary>
        public int Write(byte[] buffer, int offset, int size, CancellationToken token)
        {
            if (!IsOpen) throw new InvalidOperationException("Port is closed.");
            _fromHost.AddRange(buffer.Skip(offset).Take(size));
            var serializer = _device.Serializer;
            var headerSize = SPM_Header.SizeOf();
            if (_fromHost.Count < headerSize) return size;
            var frame = _fromHost.ToArray();
            var header = (SPM_Header)serializer.Deserialize(frame);
            if (frame.Length < headerSize + header.MessageLength) return size;
            _fromHost.RemoveRange(0, headerSize + header.MessageLength);

            var answer = _device.Handle(serializer.Deserialize(frame, headerSize));
            if (answer == null) return size;
            var body = serializer.Serialize(answer);
            var replyHeader = SPM_Header.New();
            replyHeader.MessageLength = body.Length;
            replyHeader.Token = header.Token;
            _toHost.Add(serializer.Serialize(replyHeader));
            _toHost.Add(body);
            return size;
        }
    }
}
