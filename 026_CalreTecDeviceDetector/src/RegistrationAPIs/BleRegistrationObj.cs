/*
 * Registration data that names a Bluetooth LE device by its display name.
 */
using System;

namespace CalreTec.DeviceDetector.RegistrationAPIs
{
    public class BleRegistrationObj : IBleRegistable
    {
        public string DeviceDisplayName { get; }
        public bool IsDeviceNameSupported { get; set; }

        public BleRegistrationObj(string deviceDisplayName, bool isDeviceNameSupported = true)
        {
            // Rejects empty names and whitespace-only names such as "   " with ArgumentException.
            // The name is stored untrimmed.
            if (String.IsNullOrEmpty(deviceDisplayName.Trim()))
            {
                throw new ArgumentException("deviceDisplayName invalid value.");
            }

            this.DeviceDisplayName = deviceDisplayName;
            this.IsDeviceNameSupported = isDeviceNameSupported;
        }
    }
}
