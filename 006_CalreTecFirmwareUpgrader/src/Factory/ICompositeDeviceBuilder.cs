using CalreTec.FirmwareUpgrader.Configuration.Configuration.Options;
using CalreTec.FirmwareUpgrader.Configuration.Configuration.Records;
using CalreTec.FirmwareUpgrader.Devices;
using CalreTec.FirmwareUpgrader.Devices.AiODevices;
using CalreTec.FirmwareUpgrader.Devices.AiODevices.Factories;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.Platforms;
using CalreTec.DataDictionary;
using System.Threading.Tasks;
using CalreTec.FirmwareUpgrader.Devices.AiODevices.Resolver;
using Microsoft.Extensions.Logging;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices.Factories;
using CalreTec.Platforms.Device;

using CalreTec.FirmwareUpgrader.Actions.Validators.Device;
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using CalreTec.FirmwareUpgrader.Actions;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Devices.AiODevices.Markers;

namespace CalreTec.FirmwareUpgrader.Factory
{
    public interface ICompositeDeviceBuilder
    {
        /// <summary>
        /// Asynchronous, because building a composite device may involve talking to the device.
        /// </summary>
        Task<CompositeDevice> Build(IDevice device);
    }
}
