/*
 * Declares a single call that returns the information describing a device.
 */
using CalreTec.Platforms.Device;

namespace CalreTec.FirmwareUpgrader.Actions
{
    public interface IDeviceInformationProvider
    {
        IDeviceInformation GetDeviceInformation();
    }
}
