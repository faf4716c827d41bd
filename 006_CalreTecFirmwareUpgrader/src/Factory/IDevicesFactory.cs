using System.Linq;
using CalreTec.FirmwareUpgrader.Devices;

namespace CalreTec.FirmwareUpgrader.Factory
{
    /// <summary>
    /// Produce device product (should be inherited from IDevice)
    /// </summary>
    public interface IDevicesFactory
    {
        /// <summary>
        /// Returns a device for the given device path.
        /// </summary>
        IDevice GetDevice(string devicePath);
    }
}
