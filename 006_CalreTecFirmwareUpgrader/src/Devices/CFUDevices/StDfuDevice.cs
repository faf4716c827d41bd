using System;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.IO.MemDotH;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.USB;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.Platforms.Device;
using Microsoft.Extensions.Logging;
using static CalreTec.FirmwareUpgrader.Types.MemoryMappingElement;

namespace CalreTec.FirmwareUpgrader.Devices.CFUDevices
{
    /// <summary>
    /// A device in ST DFU mode: its memories are the flash sectors its DFU descriptor lists, read and
    /// written through MemDotH, and its areas are CDeviceBase's default records at 0x0800xxxx. Nothing
    /// places an information record, a licence or a memory mapping table on it, so none is read or
    /// written: it holds the information it was made with (with the serial number of its device path), or the one a
    /// configuration gives it.
    /// </summary>
    public class StDfuDevice : CfuDeviceBase
    {
        private const string NoRecord = "Nothing places an information or licence record on an ST DFU device.";

        public StDfuDevice(ILogger<StDfuDevice> logger, ISPPort port, IDeviceMemoryInterface memDotH) : base(logger, port, memDotH)
        {
        }

        protected override int DeviceInformationAddress => throw new NotSupportedException(NoRecord);

        protected override int DeviceLicenseAddress => throw new NotSupportedException(NoRecord);

        protected override MemoryType DeviceInformationMemoryLocation => throw new NotSupportedException(NoRecord);

        protected override MemoryType DeviceLicenseMemoryLocation => throw new NotSupportedException(NoRecord);

        /// <summary>
        /// The serial number is the USB one in the device path, as DFUWrapper reads it.
        /// </summary>
        public override Task RefreshDeviceInformation(CancellationToken token)
        {
            if (string.IsNullOrEmpty(DeviceInformation.SerialNumber)) DeviceInformation.SerialNumber = USBHelper.GetSerialNumberFromDevicePath(Port.Port.DevicePath);
            return UpdateDeviceInformationWithoutRefresh(DeviceInformation, token);
        }

        /// <summary>
        /// With no record to write, the information (a configuration's package version) is only held.
        /// </summary>
        public override Task UpdateDeviceInformation(IDeviceInformation deviceInformation, CancellationToken token) => UpdateDeviceInformationWithoutRefresh(deviceInformation, token);

        public override Task GetDeviceLicense(CancellationToken token) => Task.CompletedTask;

        public override Task GetDeviceStatus(CancellationToken token) => Task.CompletedTask;

        public override Task GetDeviceMemoryMappingTable(CancellationToken token) => Task.CompletedTask;

        protected override void InitMemoryMapWithDefaultValue()
        {
            base.InitMemoryMapWithDefaultValue();
            MemoryMapRecords.Remove(MemoryMappingRecordElement.MemoryMapping);
        }
    }
}
