/*
 * Builds a CompositeDevice from a single IDevice.
 */
using CalreTec.FirmwareUpgrader.Devices;
using CalreTec.FirmwareUpgrader.Devices.AiODevices;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.Platforms;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CalreTec.Platforms.Device;

using CalreTec.FirmwareUpgrader.Actions.Validators.Device;
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using CalreTec.FirmwareUpgrader.Actions;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;

namespace CalreTec.FirmwareUpgrader.Factory
{
    public interface ICompositeDeviceBuilder
    {
        /// <summary>
        /// Returns a Task, so callers must await it before using the composite. The same input
        /// device is passed in whatever mode it runs in.
        /// </summary>
        Task<CompositeDevice> Build(IDevice device);
    }
}
