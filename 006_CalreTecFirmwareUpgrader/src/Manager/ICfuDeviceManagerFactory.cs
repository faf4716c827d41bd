using CalreTec.Configuration;
using CalreTec.DataDictionary;
using CalreTec.FirmwareUpgrader.Actions;
using CalreTec.FirmwareUpgrader.Actions.Validators.Configuration;
using CalreTec.FirmwareUpgrader.Actions.Validators.Device;
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Configuration.Configuration.Options;
using CalreTec.FirmwareUpgrader.Configuration.Configuration.Records;
using CalreTec.FirmwareUpgrader.Devices;
using CalreTec.FirmwareUpgrader.Devices.AiODevices;
using CalreTec.FirmwareUpgrader.Devices.AiODevices.Factories;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices.Factories;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.FirmwareUpgrader.Factory;
using Microsoft.Extensions.Logging;
using CalreTec.FirmwareUpgrader.Threading;
using CalreTec.Logging;
using CalreTec.Types.Application;
using CalreTec.Types.Platform;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.FirmwareUpgrader.Manager.BL;
using CalreTec.DeviceDetector.UsbManager;
using CalreTec.FirmwareUpgrader.Types.Machines;
using CalreTec.DeviceDetector.RegistrationAPIs;
using CalreTec.DeviceDetector;
using CalreTec.FirmwareUpgrader.Application;

namespace CalreTec.FirmwareUpgrader.Manager
{
    public interface ICfuDeviceManagerFactory
    {
        /// <summary>
        /// Collects every dependency the manager needs in one call. The type parameter only selects
        /// the logger category.
        /// </summary>
        ICfuDeviceManager Create<T>(ILogger<T> logger,
                                    IApplicationInformation appInfo,
                                    IProgramConfiguration configuration,
                                    IProgramConfigurationFactory configurationFactory,
                                    IDevicesFactory devicesFactory,
                                    ICompositeDeviceBuilder compositeDeviceBuilder,
                                    IMonitoringClassesFromLicense classes);
    }
}
