/*
 * Extends the support request with application, device and system information, so one object
 * carries the message, the sender's details and the environment.
 */
using CalreTec.Platforms.Device;
using CalreTec.Types.Application;
using CalreTec.Types.System;

namespace CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms
{
    public class SupportRequestForm : SimpleSupportRequestForm
    {
        public ApplicationInformation ApplicationInfo { get; set; }
        public IDeviceInformation DeviceInfo { get; set; }
        public SystemInformation SystemInfo { get; set; }

        /// <summary>
        /// Fills all three info members with new default objects, using DeviceInformation as the
        /// concrete IDeviceInformation.
        /// </summary>
        public SupportRequestForm()
        {
            SystemInfo = new SystemInformation();
            DeviceInfo = new DeviceInformation();
            ApplicationInfo = new ApplicationInformation();
        }

        /// <summary>
        /// Stores the three info objects as given, so any may be null.
        /// </summary>
        public SupportRequestForm(SimplePersonDetails personDetails, IDeviceInformation deviceInfo,
            ApplicationInformation applicationInfo, SystemInformation systemInfo, string message):
            base(personDetails, message)
        {
            SystemInfo = systemInfo;
            DeviceInfo = deviceInfo;
            ApplicationInfo = applicationInfo;
        }
    }
}
