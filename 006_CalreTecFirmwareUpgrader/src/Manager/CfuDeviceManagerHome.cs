/*
 * The home-edition device manager limits the device list to a single device and defers every other
 * decision to the base class.
 */
using CalreTec.Types.Application;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Factory;
using CalreTec.FirmwareUpgrader.Types;
using Microsoft.Extensions.Logging;
using CalreTec.Logging.ContextData;
using CalreTec.FirmwareUpgrader.Devices;

namespace CalreTec.FirmwareUpgrader.Manager
{
    public class CfuDeviceManagerHome : CfuDeviceManagerBase
    {
        public CfuDeviceManagerHome(ILogger<CfuDeviceManagerHome> logger,
            IApplicationInformation appInfo, IProgramConfiguration configuration,
            IProgramConfigurationFactory programConfigurationFactory,
            IDevicesFactory devicesFactory,
            ICompositeDeviceBuilder compositeDeviceBuilder,
            IMonitoringClassesFromLicense classes) : base(logger,
                appInfo, configuration, programConfigurationFactory, devicesFactory, compositeDeviceBuilder, classes)
        {
        }

        protected override bool IsAddDevice(IDevice device)
        {
            // The device information is cast to the serial-number interface before the count
            // check. A device without it throws InvalidCastException even when it would be ignored
            // anyway.
            var contextBase = new ContextDataBase<string>(((Platforms.Device.Properties.IHasSerialNumberProperties)device.DeviceInformation).SerialNumber);
            var contextData = NewContextData(contextBase, null, null, null, null);

            // Once any device is in Devices, every later device is logged with its serial number
            // and rejected, which keeps the count at one.
            if (Devices.Count > 0)
            {
                Logger.LogInformation("Device will be ignored (Home Edition) only one device is allowed. {@ContextData}.", contextData);
                return false;
            }

            return base.IsAddDevice(device);
        }
    }
}
