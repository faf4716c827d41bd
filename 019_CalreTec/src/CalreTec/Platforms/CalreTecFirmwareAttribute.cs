/*
 * Firmware-type attribute that passes id, display name, USB interface guid string and Bluetooth
 * name unchanged to the product attribute.
 */
namespace CalreTec.Platforms
{
    public sealed class CalreTecFirmwareAttribute : CalreTecProductAttribute
    {
        public CalreTecFirmwareAttribute(ushort id, string displayName, string usbDeviceInterfaceGuid, string bluetoothDisplayName)
            : base(id, displayName, usbDeviceInterfaceGuid, bluetoothDisplayName)
        {
        }
    }
}
