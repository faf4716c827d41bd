using System;

namespace CalreTec.Platforms
{
    /// <summary>
    /// Identifies a product type: USB product id, display name, USB device interface and Bluetooth advertised name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class CalreTecProductAttribute : Attribute
    {
        public ushort Id { get; }
        public string DisplayName { get; }
        public Guid UsbDeviceInterfaceGuid { get; }
        public string BluetoothDisplayName { get; }

        protected CalreTecProductAttribute(ushort id, string displayName, string usbDeviceInterfaceGuid, string bluetoothDisplayName)
        {
            Id = id;
            DisplayName = displayName;
            UsbDeviceInterfaceGuid = new Guid(usbDeviceInterfaceGuid);
            BluetoothDisplayName = bluetoothDisplayName;
        }
    }
}
