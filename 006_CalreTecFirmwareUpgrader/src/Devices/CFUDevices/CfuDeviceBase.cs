using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.FirmwareUpgrader.Types.Device;
using CalreTec.IO.MemDotH;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.Platforms.Device;
using CalreTec.Serializers.ProtoBufStyle;
using Microsoft.Extensions.Logging;
using static CalreTec.FirmwareUpgrader.Types.MemoryMappingElement;

namespace CalreTec.FirmwareUpgrader.Devices.CFUDevices
{
    /// <summary>
    /// A device in firmware upgrade mode. Its information, licence and memory mapping table are
    /// records in its memory, read and written through MemDotH.
    /// </summary>
    public abstract class CfuDeviceBase : CDeviceBase
    {
        /// <summary>
        /// Bytes read for one record; a record is a ProtoBufStyle message and ignores what follows it.
        /// </summary>
        private const uint RecordSize = 0x100;

        private readonly ProtoBufStyleSerializer _recordSerializer;

        protected abstract int DeviceInformationAddress { get; }

        protected abstract int DeviceLicenseAddress { get; }

        protected abstract MemoryType DeviceInformationMemoryLocation { get; }

        protected abstract MemoryType DeviceLicenseMemoryLocation { get; }

        public IDeviceMemoryInterface MemDotH { get; }

        protected CfuDeviceBase(ILogger<IDevice> logger, ISPPort port, IDeviceMemoryInterface memDotH) : base(logger, port)
        {
            MemDotH = memDotH;
            _recordSerializer = new ProtoBufStyleSerializer();
            _recordSerializer.AddCatalog(typeof(DeviceInformationResponse).Assembly);
            _recordSerializer.AddCatalog(typeof(LicenseInfo).Assembly);
        }

        /// <summary>
        /// The memory interface learns the device's memories before any record is read.
        /// </summary>
        protected override Task OnISPPortOpened()
        {
            return MemDotH.Initialize();
        }

        /// <summary>
        /// Throws DeviceInformationMissingExceptionException when the device holds no readable record.
        /// </summary>
        public override async Task RefreshDeviceInformation(CancellationToken token)
        {
            var data = await MemDotH.Memcpy((uint)DeviceInformationAddress, DeviceInformationMemoryLocation, RecordSize, null, token);
            DeviceInformationResponse record;
            try
            {
                record = _recordSerializer.Deserialize(data) as DeviceInformationResponse;
            }
            catch (Exception e)
            {
                throw new DeviceInformationMissingExceptionException("Device information record is unreadable.", e);
            }

            if (record == null)
                throw new DeviceInformationMissingExceptionException("Device information record is missing.");

            await UpdateDeviceInformationWithoutRefresh(TypeMapper.Mapper.Map<DeviceInformation>(record), token);
        }

        /// <summary>
        /// Writes the information record to the device, then holds the written values.
        /// </summary>
        public virtual async Task UpdateDeviceInformation(IDeviceInformation deviceInformation, CancellationToken token)
        {
            var data = _recordSerializer.Serialize(TypeMapper.Mapper.Map<DeviceInformationResponse>(deviceInformation));
            await MemDotH.Memcpy((uint)DeviceInformationAddress, DeviceInformationMemoryLocation, data, 0, (uint)data.Length, null, token);
            await UpdateDeviceInformationWithoutRefresh(deviceInformation, token);
        }

        /// <summary>
        /// Holds the given information without reading the device again.
        /// </summary>
        protected Task UpdateDeviceInformationWithoutRefresh(IDeviceInformation deviceInformation, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            DeviceInformation = deviceInformation;
            AddDeviceInformationIntoChache();
            return Task.CompletedTask;
        }

        public override async Task UpdateDeviceLicense(LicenseInfo licenseInfo, CancellationToken token)
        {
            var data = _recordSerializer.Serialize(licenseInfo);
            await MemDotH.Memcpy((uint)DeviceLicenseAddress, DeviceLicenseMemoryLocation, data, 0, (uint)data.Length, null, token);
            DeviceLicense = licenseInfo;
        }

        /// <summary>
        /// Reads every slot of the table named by the MemoryMapping record; a slot whose CRC does not
        /// match keeps its default record.
        /// </summary>
        public override async Task GetDeviceMemoryMappingTable(CancellationToken token)
        {
            var table = MemoryMapRecords[MemoryMappingRecordElement.MemoryMapping];
            var tableAddress = uint.Parse(table.DestAddress.Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
            var slots = Enum.GetValues(typeof(MemoryMappingRecordElement)).Cast<MemoryMappingRecordElement>()
                .Where(p => p <= MemoryMappingRecordElement.MemoryMappingTable).Distinct().ToArray();
            var data = await MemDotH.Memcpy(tableAddress, table.DestMemoryType, (uint)(slots.Length * table.RecordByteSize), null, token);

            foreach (var slot in slots)
            {
                var recordData = data.Skip((sbyte)slot * table.RecordByteSize).Take(table.RecordByteSize).ToArray();
                var record = new DeviceMemoryRegistryRecord(recordData);
                if (record.CRCCompare(recordData))
                    MemoryMapRecords[slot] = record;
            }
        }

        /// <summary>
        /// Adds where the device keeps its memory mapping table.
        /// </summary>
        protected override void InitMemoryMapWithDefaultValue()
        {
            base.InitMemoryMapWithDefaultValue();
            MemoryMapRecords[MemoryMappingRecordElement.MemoryMapping] =
                new DeviceMemoryRegistryRecord("0x00010000", MemoryType.InternalFlash, "0x00010000", MemoryType.InternalFlash, 0x100);
        }

        /// <summary>
        /// A reset without a boot address starts the device's application, which comes back in AiO
        /// mode.
        /// </summary>
        public Task SwitchToAiOMode()
        {
            return Port.WriteAsync(new DeviceResetRequest { Address = 0, Memory = (MemoryType)(-1) });
        }
    }
}
