/*
 * Describes a found device by a display name and an address, both read-only strings.
 */
namespace CalreTec.FirmwareUpgrader.Types.SDK_APIs
{
    public interface IDetectableDevice
    {
        string DeviceDisplayName { get; }
        string DeviceAddress { get; }
    }
}
