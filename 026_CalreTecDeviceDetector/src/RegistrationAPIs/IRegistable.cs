/*
 * Marker interface with USB and BLE variants, carrying a device GUID or display name plus a flag
 * saying whether it applies.
 */
using System;

namespace CalreTec.DeviceDetector.RegistrationAPIs
{
	public interface IRegistable
	{
	}

	public interface IUsbRegistable : IRegistable
	{
        Guid DeviceGuid { get; }
        bool IsGuidSupported { get; set; }
    }

	public interface IBleRegistable : IRegistable
	{
        string DeviceDisplayName { get; }
        bool IsDeviceNameSupported { get; set; }
    }
}
