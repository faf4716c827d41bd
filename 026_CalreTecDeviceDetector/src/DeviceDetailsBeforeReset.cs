/*
 * Holds a device serial number as a single read-only value.
 */
namespace CalreTec.DeviceDetector
{
    public class DeviceDetailsBeforeReset
    {
        public string SerialNumber { get; }

        public DeviceDetailsBeforeReset(string serialNumber)
        {
            SerialNumber = serialNumber;
        }
    }
}
