using CalreTec.IO.Ports;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Devices.AiODevices
{
    /// <summary>
    /// A USB device in AiO mode that keeps a licence and statistics.
    /// </summary>
    public class AiODevice : AiODeviceBase
    {
        public AiODevice(ILogger<AiODevice> logger, ISPPort port, IDeviceFeature feature) : base(logger, port, feature)
        {
            IsDeviceSupportsLicense = true;
            IsDeviceSupportsStatus = true;
        }
    }
}
