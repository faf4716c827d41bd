/*
 * Fetches a device's license from the updater service and checks it against the device's current
 * measurement count. It then writes the license to the device and logs the device data, the old
 * license and the new license.
 */
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.FirmwareUpgrader.Types.Device;
using CalreTec.FirmwareUpgrader.WCF.IUpdater;
using CalreTec.Logging.ContextData;
using CalreTec.Platforms.Device;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace CalreTec.FirmwareUpgrader.Types
{
    public static class Helper
    {
        /// <summary>
        /// Throws DeviceLicenseExpiredException before anything is written when the count has
        /// reached the server limit: 100 of 100 throws, while 99 of 100 lets the update run. A null
        /// DeviceStatus skips the check, a null server license skips both check and write, and the
        /// log still runs.
        /// </summary>
        public static async Task UpdateDeviceLicense(CompositeDevice compDevice, IUpdaterModel updater, ILogger logger)
        {
            var deviceInfo = compDevice.DeviceInformation;
            var licenseInfo = compDevice.DeviceLicense;

            compDevice.ServerLicense = await updater.GetDeviceLicense(deviceInfo, licenseInfo);

            if (compDevice.ServerLicense != null)
            {
                var licenseMeasurement = compDevice.ServerLicense != null ? ((LicenseInfo)compDevice.ServerLicense).MeasurementCount : licenseInfo.MeasurementCount;
                if (compDevice.DeviceStatus != null && compDevice.DeviceStatus.CurrentMeasurementsCount >= licenseMeasurement)
                {
                    var error = new DeviceLicenseExpiredException(
                                    "License Expired!",
                                    new DeviceLicenseUpdateFailedException("license max measurement count is less than device current count."));
                    throw error;
                }

                // The write uses CancellationToken.None, so it can't be cancelled from here.
                await compDevice.UpdateDeviceLicense((LicenseInfo)compDevice.ServerLicense, System.Threading.CancellationToken.None);
            }

            var parameters = new { deviceInfo, licenseInfo, compDevice.ServerLicense };

            ContextDataWithProgress contextData = NewContextData(info: parameters);
            logger.LogInformation("Operation completed. {@ContextData}.", contextData);
        }

        /// <summary>
        /// Passes every argument to ContextDataWithProgress, with its last argument null; only info
        /// is used in this file.
        /// </summary>
        private static ContextDataWithProgress NewContextData(object request = null, object response = null, object status = null, Error errorInfo = null, object info = null)
        {
            return new ContextDataWithProgress(request, response, status, errorInfo, info, null);
        }
    }
}
