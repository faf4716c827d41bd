using CalreTec.FirmwareUpgrader.Types.SDK_APIs;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.USB;
using CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Requests;
using CalreTec.WinWrappers.WinUSB;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Devices.AiODevices
{
    /// <summary>
    /// An AiO device found by a Bluetooth LE scan; its address is the one in its device path.
    /// </summary>
    public class AiOBleDevice : AiODeviceBase, IDetectableDevice
    {
        public AiOBleDevice(ILogger<AiOBleDevice> logger, ISPPort port, IDeviceFeature feature) : base(logger, port, feature)
        {
        }

        public string DeviceDisplayName => DeviceInformation.FirmwareDisplayName;

        public string DeviceAddress => USBHelper.GetSerialNumberFromDevicePath(Port.Port.DevicePath);

        /// <summary>
        /// The BLE message sets ask for the information with their own request.
        /// </summary>
        protected override object CreateInformationRequest() => new GetBLEDeviceInformationMessage();

        protected override object CreateCapabilitiesRequest() => null;
    }
}
