/*
 * Registration data that names a USB device interface class by its GUID.
 */
using System;

namespace CalreTec.DeviceDetector.RegistrationAPIs
{
    public class UsbRegistrationObj : IUsbRegistable
    {
        public Guid DeviceGuid { get; }
        public bool IsGuidSupported { get; set; }

        public UsbRegistrationObj(Guid deviceGuid, bool isGuidSupported = true)
        {
            this.DeviceGuid = deviceGuid;
            // A false value makes the USB detector skip this object in Register and Unregister.
            this.IsGuidSupported = isGuidSupported;
        }
    }
}
