/*
 * Merges one USB and one BLE registration into a single object that satisfies both interfaces.
 */
using System;

namespace CalreTec.DeviceDetector.RegistrationAPIs
{
    public class CompositeRegistrationObj : IUsbRegistable, IBleRegistable
    {
        public Guid DeviceGuid { get; }
        public bool IsGuidSupported { get; set; }

        public string DeviceDisplayName { get; }
        public bool IsDeviceNameSupported { get; set; }

        public CompositeRegistrationObj(IUsbRegistable usbRegistable, IBleRegistable bleRegistable)
        {
            // Both arguments are read right away. Their GUID, name and support flags are copied at
            // this point, so later changes to the source objects are not reflected here.
            this.DeviceGuid = usbRegistable.DeviceGuid;
            this.DeviceDisplayName = bleRegistable.DeviceDisplayName;

            this.IsGuidSupported = usbRegistable.IsGuidSupported;
            this.IsDeviceNameSupported = bleRegistable.IsDeviceNameSupported;
        }
    }
}
