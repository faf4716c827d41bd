/*
 * Lets a feature receive a port, write-only, and hold its parent AiO device.
 */
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.SP;

namespace CalreTec.FirmwareUpgrader.Devices.AiODevices
{
    public interface IDeviceFeature
    {
        ISPPort FeaturePort { set; }
        AiODeviceBase Parent { get; set; }
    }
}
