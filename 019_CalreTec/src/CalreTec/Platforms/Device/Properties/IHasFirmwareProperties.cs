/*
 * Exposes only a device's firmware type, for code needing nothing more.
 */
namespace CalreTec.Platforms.Device.Properties
{
    public interface IHasFirmwareProperties
    {
        CalreTecFirmware.FirmwareType FirmwareType { get; }
    }
}
