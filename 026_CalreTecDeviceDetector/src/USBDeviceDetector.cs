/*
 * USB detector that turns a registration object's class GUID into a device-interface notification
 * filter. It then registers or unregisters that filter through the base class. Scanning is a flag
 * only, and detection stays active between registration and unregistration.
 */
using System;
using CalreTec.DeviceDetector.RegistrationAPIs;
using CalreTec.WinWrappers.DBT;

namespace CalreTec.DeviceDetector
{
    public class USBDeviceDetector :  DeviceDetectorBase
    {
        public sealed override bool IsScanning { get; protected set; }
        public sealed override int ScanningDuration { get; protected set; }

        public USBDeviceDetector()
        {
            IsScanning = false;
            // Int32.MaxValue serves as the duration because notifications are not time-limited.
            ScanningDuration = Int32.MaxValue;
        }

        public override void StartScan()
        {
            IsScanning = true;
        }

        public override void StopScan()
        {
            IsScanning = false;
        }

        public override void Register(IRegistable registrationData)
        {
            // The argument must implement IUsbRegistable, or this cast throws
            // InvalidCastException.
            var usbRegistable = (IUsbRegistable) registrationData;
            // Objects with GUID support turned off are ignored silently, with no registration and
            // no exception.
            if (usbRegistable.IsGuidSupported == false) return;

            var guid = usbRegistable.DeviceGuid;
            var usbReg = new DevBroadcastDeviceinterface()
            {
                dbch_devicetype = DbtDevtyp.DeviceInterface,
                dbcc_classguid = guid
            };
            // Turns the base method's false result into an exception that names the GUID.
            // Registering an already-registered filter returns true and does not throw.
            if (RegisterDeviceHdr(usbReg) == false)
                throw new ClassRegistrationFailedException($"Failed register device: {guid}");
        }

        public override void Unregister(IRegistable registrationData)
        {
            var usbRegistable = (IUsbRegistable)registrationData;
            if (usbRegistable.IsGuidSupported == false) return;

            var guid = usbRegistable.DeviceGuid;
            // Builds a filter equal in type and GUID to the one made in Register so the dictionary
            // lookup can find that entry; unmatched filters are ignored.
            var usbReg = new DevBroadcastDeviceinterface()
            {
                dbch_devicetype = DbtDevtyp.DeviceInterface,
                dbcc_classguid = guid
            };
            UnregisterDeviceHdr(usbReg);
        }
    }
}
