/*
 * The manufacturer edition inherits all behaviour from the professional manager and overrides
 * nothing. It exists as a separate type so that CfuDeviceManagerFactory can create it for its own
 * type argument and give it a logger of its own category.
 */
using CalreTec.Types.Application;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Factory;
using CalreTec.FirmwareUpgrader.Types;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Manager
{
    public class CfuDeviceManagerManufacturer : CfuDeviceManagerProfessional
    {
        public CfuDeviceManagerManufacturer(ILogger<CfuDeviceManagerManufacturer> logger,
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
