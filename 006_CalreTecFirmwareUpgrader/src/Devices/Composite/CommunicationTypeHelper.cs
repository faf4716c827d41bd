/*
 * Maps a port to a communication type: Bluetooth for BLE ports, serial otherwise.
 */
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.ISP;
using CalreTec.Platforms;

namespace CalreTec.FirmwareUpgrader.Devices.Composite
{
    public static class CommunicationTypeHelper
    {
        public static CommunicationTypes GetCommunicationType(IPort port)
        {
            if (port is IBlePort)
                return CommunicationTypes.AiOBluetooth;
            // Any port that is not an IBlePort, including null, falls through to serial.
            return CommunicationTypes.AiOSerial;
        }
    }
}
