/*
 * Exposes a device's serial number, readable and writable, and nothing else.
 */
namespace CalreTec.Platforms.Device.Properties
{
    public interface IHasSerialNumberProperties
    {
        string SerialNumber { get; set; }
    }
}
