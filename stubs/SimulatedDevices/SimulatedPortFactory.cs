// Stands in for PortFactory and the USB and BLE detectors: the simulated devices plugged into this
// machine, found by their device paths, and the paths reported as they come and go.
using System;
using System.Collections.Concurrent;
using System.Linq;
using CalreTec.FirmwareUpgrader.Factory;
using CalreTec.IO.Ports;

namespace SimulatedDevices
{
    public class SimulatedPortFactory : IPortFactory
    {
        private readonly ConcurrentDictionary<string, ISimulatedDevice> _devices;

        public SimulatedPortFactory(params ISimulatedDevice[] devices)
        {
            _devices = new ConcurrentDictionary<string, ISimulatedDevice>(devices.ToDictionary(p => p.DevicePath));
        }

        /// <summary>
        /// The device path of a device plugged in, as the detectors report it.
        /// </summary>
        public event Action<string> DeviceArrived;

        public event Action<string> DeviceRemoved;

        public void Plug(ISimulatedDevice device)
        {
            _devices[device.DevicePath] = device;
            DeviceArrived?.Invoke(device.DevicePath);
        }

        public void Unplug(ISimulatedDevice device)
        {
            if (_devices.TryRemove(device.DevicePath, out _)) DeviceRemoved?.Invoke(device.DevicePath);
        }

        /// <summary>
        /// A new port on the device at the path, as PortFactory opens one per call.
        /// </summary>
        public IPort GetPort(string devicePath)
        {
            return _devices[devicePath].NewPort();
        }
    }
}
