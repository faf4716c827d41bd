using CalreTec.IO.Ports;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Devices.AiODevices
{
    /// <summary>
    /// An AiO device without battery, arm cuff, licence, statistics or capabilities.
    /// </summary>
    public class AiODeviceLite : AiODeviceBase
    {
        public AiODeviceLite(ILogger<AiODeviceLite> logger, ISPPort port, IDeviceFeature feature) : base(logger, port, feature)
        {
        }

        protected override object CreateCapabilitiesRequest() => null;
    }
}
