/*
 * Creates a device manager from the collaborators it needs: a logger, application information, the
 * program configuration and its factory, the device factory, the composite device builder, and the
 * monitoring classes taken from a license.
 */
using CalreTec.FirmwareUpgrader.Actions;
using CalreTec.FirmwareUpgrader.Actions.Validators.Device;
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Devices;
using CalreTec.FirmwareUpgrader.Devices.AiODevices;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.FirmwareUpgrader.Factory;
using Microsoft.Extensions.Logging;
using CalreTec.Logging;
using CalreTec.Types.Application;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.DeviceDetector.RegistrationAPIs;
using CalreTec.DeviceDetector;

namespace CalreTec.FirmwareUpgrader.Manager
{
    public interface ICfuDeviceManagerFactory
    {
        /// <summary>
        /// The type parameter T only sets the logger's category, so any caller can pass its own
        /// ILogger&lt;T&gt;.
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
