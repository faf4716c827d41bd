/*
 * Adds nothing to CalreTecProductAttribute; CalreTecCfu.GetAttribute looks members up by this
 * exact attribute type.
 */
namespace CalreTec.Platforms
{
    public sealed class CalreTecCfuAttribute : CalreTecProductAttribute
    {
        public CalreTecCfuAttribute(ushort id, string displayName, string usbDeviceInterfaceGuid, string bluetoothDisplayName)
            : base(id, displayName, usbDeviceInterfaceGuid, bluetoothDisplayName)
        {
        }
    }
}
