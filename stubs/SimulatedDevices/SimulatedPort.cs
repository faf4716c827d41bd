// Stands in for the USB or BLE port of a simulated device (BulkInBulkOutDevice or AiODevice over
// WinUSB, BleDevice over WinRT): the bytes written go to the device, which takes its requests from them
// in its own framing, and its answers come back to be read.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.USB;

namespace SimulatedDevices
{
    /// <summary>
    /// A simulated device as the port factory finds it: its device path and a new port on it.
    /// </summary>
    public interface ISimulatedDevice
    {
        string DevicePath { get; }
        IPort NewPort();
    }

    public class SimulatedPort : IPort
    {
        private readonly Func<List<byte>, IEnumerable<byte[]>> _answer;
        private readonly List<byte> _fromHost = new List<byte>();
        private BlockingCollection<byte[]> _toHost = new BlockingCollection<byte[]>();
        private byte[] _current;
        private int _currentOffset;

        /// <summary>
        /// answer takes the whole requests from the bytes the host wrote and gives the device's answers.
        /// </summary>
        public SimulatedPort(string devicePath, Func<List<byte>, IEnumerable<byte[]>> answer)
        {
            _answer = answer;
            DevicePath = devicePath;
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

        public int Write(byte[] buffer, int offset, int size, CancellationToken token)
        {
            if (!IsOpen) throw new InvalidOperationException("Port is closed.");
            _fromHost.AddRange(buffer.Skip(offset).Take(size));
            foreach (var answer in _answer(_fromHost)) _toHost.Add(answer);
            return size;
        }
    }
}
