// Stands in for PortFactory and the USB detectors: the simulated devices plugged into this machine,
// found by their device paths.
using System.Collections.Generic;
using System.Linq;
using CalreTec.FirmwareUpgrader.Factory;
using CalreTec.IO.Ports;

namespace SimulatedDevices
{
    public class SimulatedPortFactory : IPortFactory
    {
        private readonly Dictionary<string, SimulatedCfuDevice> _devices;

        public SimulatedPortFactory(params SimulatedCfuDevice[] devices)
        {
            _devices = devices.ToDictionary(p => p.DevicePath);
        }

        /// <summary>
        /// A new port on the device at the path, as PortFactory opens one per call.
        /// </summary>
        public IPort GetPort(string devicePath)
        {
            return new SimulatedPort(_devices[devicePath]);
        }
    }
}
