/*
 * Adapts a Bluetooth LE device to the program's synchronous byte-port contract. Open turns the
 * device path into a Bluetooth address and finds one service with both a writable and a notifying
 * characteristic. It then subscribes to notifications and enables them on the device. Incoming
 * notification bytes are queued in a blocking collection that Read drains one byte at a time,
 * while Write blocks on a GATT write. Open must succeed before Read or Write, and a failure after
 * the device object is obtained closes it again. A disconnect raises DeviceDisconnected but leaves
 * IsOpen unchanged.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.IO.Ports.BLE.Exceptions;
using CalreTec.IO.Ports.USB;
using CalreTec.Logging.ContextData;
using Microsoft.Extensions.Logging;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;

namespace CalreTec.IO.Ports.BLE
{
    public delegate void DeviceDisconnectedEventHandler(object sender);

    /// <summary>
    /// A Bluetooth LE device as a byte stream. The device path carries the device address where a
    /// USB path carries the serial number (see BleDeviceDetector). Bytes go out through the first
    /// GATT service that has a writable and a notifying characteristic, and come in through the
    /// notifications.
    /// </summary>
    public class BleDevice : IBlePort
    {
        private readonly ILogger<BleDevice> _logger;
        /// <summary>
        /// Filled by OnValueChanged on the notification thread and drained by Read on the caller's
        /// thread. Open replaces it, so bytes left over from an earlier session are dropped.
        /// </summary>
        private BlockingCollection<byte> _received = new BlockingCollection<byte>();
        private BluetoothLEDevice _device;
        private GattCharacteristic _writeCharacteristic;
        private GattCharacteristic _notifyCharacteristic;

        public BleDevice(ILogger<BleDevice> logger, string devicePath)
        {
            _logger = logger;
            DevicePath = devicePath;
            // The first serial number comes from the device path. SetSerialNumber may replace it
            // later, but Open still takes the address from DevicePath.
            SerialNumber = USBHelper.GetSerialNumberFromDevicePath(devicePath);
        }

        public event DeviceDisconnectedEventHandler DeviceDisconnected;

        public bool IsOpen { get; private set; }
        public string DevicePath { get; }
        public string SerialNumber { get; private set; }

        /// <summary>
        /// In milliseconds; 0 waits without limit.
        /// </summary>
        public int ReadTimeout { get; set; }

        public int WriteTimeout { get; set; }

        public void SetSerialNumber(string serialNumber)
        {
            if (string.IsNullOrWhiteSpace(serialNumber)) throw new ArgumentNullException(nameof(serialNumber));
            SerialNumber = serialNumber;
        }

        public async Task Open()
        {
            var contextData = new SerialNumberContextData(SerialNumber, new { DevicePath });
            _logger.LogDebug("Operation started. {@ContextData}.", contextData);
            if (IsOpen) throw new InvalidOperationException("Port already open.");
            // The path segment is parsed as hexadecimal: a segment 001A7DDA7113 gives address
            // 0x001A7DDA7113. A segment that isn't hex throws FormatException before the try
            // block, when nothing needs closing yet.
            var address = ulong.Parse(USBHelper.GetSerialNumberFromDevicePath(DevicePath), NumberStyles.HexNumber);
            _device = await BluetoothLEDevice.FromBluetoothAddressAsync(address);
            if (_device == null) throw new DeviceUnreachableException("No Bluetooth LE device at " + DevicePath);
            try
            {
                var services = await _device.GetGattServicesAsync(BluetoothCacheMode.Uncached);
                if (services.Status != GattCommunicationStatus.Success)
                    throw new DeviceUnreachableException("GATT services not read: " + services.Status);
                // Both characteristics are reassigned for each service, and the loop stops only
                // when one service has both, so the pair never spans two services. If no service
                // qualifies, the check below rejects the partial result left by the last one.
                foreach (var service in services.Services)
                {
                    var characteristics = (await service.GetCharacteristicsAsync(BluetoothCacheMode.Uncached)).Characteristics;
                    _writeCharacteristic = characteristics.FirstOrDefault(c => c.CharacteristicProperties.HasFlag(GattCharacteristicProperties.Write) ||
                                                                               c.CharacteristicProperties.HasFlag(GattCharacteristicProperties.WriteWithoutResponse));
                    _notifyCharacteristic = characteristics.FirstOrDefault(c => c.CharacteristicProperties.HasFlag(GattCharacteristicProperties.Notify));
                    if (_writeCharacteristic != null && _notifyCharacteristic != null) break;
                }

                if (_writeCharacteristic == null || _notifyCharacteristic == null)
                    throw new DeviceUnreachableException("The device has no write and notify characteristics.");

                _received = new BlockingCollection<byte>();
                // The handler is attached before notifications are enabled, so bytes the device
                // sends right after enabling aren't missed.
                _notifyCharacteristic.ValueChanged += OnValueChanged;
                var status = await _notifyCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(
                    GattClientCharacteristicConfigurationDescriptorValue.Notify);
                if (status != GattCommunicationStatus.Success)
                    throw new DeviceUnreachableException("Notifications not enabled: " + status);
                // Disconnects are watched only after setup succeeds, and IsOpen becomes true last,
                // so any failure above leaves the port reporting closed.
                _device.ConnectionStatusChanged += OnConnectionStatusChanged;
                IsOpen = true;
                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "{@ContextData}.", contextData.ChangeContextData(errorInfo: e.GetLogError()));
                // Close undoes whichever steps had completed before the original exception is
                // rethrown.
                await Close();
                throw;
            }
        }

        /// <summary>
        /// Runs synchronously even though it returns a Task. Every step is null-guarded, so it can
        /// also be called on a port that was never opened.
        /// </summary>
        public Task Close()
        {
            if (_notifyCharacteristic != null) _notifyCharacteristic.ValueChanged -= OnValueChanged;
            if (_device != null)
            {
                _device.ConnectionStatusChanged -= OnConnectionStatusChanged;
                _device.Dispose();
            }

            _device = null;
            _writeCharacteristic = null;
            _notifyCharacteristic = null;
            IsOpen = false;
            return Task.CompletedTask;
        }

        public int Read(byte[] buffer, int offset, int size)
        {
            return Read(buffer, offset, size, CancellationToken.None);
        }

        /// <summary>
        /// Waits until size bytes have been notified; a pause longer than ReadTimeout throws
        /// TimeoutException.
        /// </summary>
        public int Read(byte[] buffer, int offset, int size, CancellationToken token)
        {
            if (!IsOpen) throw new InvalidOperationException("The port is closed.");
            // A ReadTimeout of 0 becomes Timeout.Infinite. The limit applies to each byte: with
            // ReadTimeout 200, a steady trickle never times out, but 200 ms without a new byte
            // does.
            var timeout = ReadTimeout == 0 ? Timeout.Infinite : ReadTimeout;
            // Never returns fewer than size bytes. Bytes taken before a timeout are already in
            // buffer and gone from the queue. Cancelling token throws OperationCanceledException
            // from TryTake instead of TimeoutException.
            for (var i = 0; i < size; i++)
                if (!_received.TryTake(out buffer[offset + i], timeout, token))
                    throw new TimeoutException("No data from " + DevicePath);
            return size;
        }

        public int Write(byte[] buffer, int offset, int size)
        {
            return Write(buffer, offset, size, CancellationToken.None);
        }

        public int Write(byte[] buffer, int offset, int size, CancellationToken token)
        {
            if (!IsOpen) throw new InvalidOperationException("The port is closed.");
            var option = _writeCharacteristic.CharacteristicProperties.HasFlag(GattCharacteristicProperties.Write)
                ? GattWriteOption.WriteWithResponse
                : GattWriteOption.WriteWithoutResponse;
            // Blocks the calling thread until the GATT write completes. Cancelling token ends the
            // wait with OperationCanceledException. The whole range goes out as one write.
            var status = _writeCharacteristic.WriteValueAsync(buffer.AsBuffer(offset, size), option).AsTask(token)
                .GetAwaiter().GetResult();
            if (status != GattCommunicationStatus.Success) throw new IOException("Write failed: " + status);
            return size;
        }

        public void Dispose()
        {
            Close().Wait();
        }

        private void OnValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            // Bytes are queued in the order each notification carries them, so one 20-byte
            // notification adds 20 items for Read.
            foreach (var b in args.CharacteristicValue.ToArray()) _received.Add(b);
        }

        private void OnConnectionStatusChanged(BluetoothLEDevice sender, object args)
        {
            // Only the Disconnected status raises the event. IsOpen stays true, so closing the
            // port is left to the subscriber.
            if (sender.ConnectionStatus == BluetoothConnectionStatus.Disconnected) DeviceDisconnected?.Invoke(this);
        }
    }
}
