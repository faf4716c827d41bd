/*
 * The professional edition adds no overrides to CfuDeviceManagerBase, so it uses the base rules
 * for accepting devices. Unlike the home edition, it sets no one-device limit.
 * CfuDeviceManagerManufacturer derives from this class.
 */
using CalreTec.Types.Application;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Factory;
using CalreTec.FirmwareUpgrader.Types;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Manager
{
    public class CfuDeviceManagerProfessional : CfuDeviceManagerBase
    {
        public CfuDeviceManagerProfessional(ILogger<CfuDeviceManagerProfessional> logger,
            IApplicationInformation appInfo, IProgramConfiguration configuration,
            IProgramConfigurationFactory programConfigurationFactory,
            IDevicesFactory devicesFactory,
            ICompositeDeviceBuilder compositeDeviceBuilder,
            IMonitoringClassesFromLicense classes) : base(logger,
                appInfo, configuration, programConfigurationFactory, devicesFactory, compositeDeviceBuilder, classes)
        {
        }
    }
}
