/*
 * Describes a device that is reached through a port, queried and updated, and that reports its
 * changes through property-change notification. Open and Close are asynchronous. The other tasks
 * each take a cancellation token and query or update the device's information, license, status and
 * memory mapping table. Two Supports flags are exposed next to the license and status calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.FirmwareUpgrader.Types;
using static CalreTec.FirmwareUpgrader.Types.MemoryMappingElement;
using CalreTec.Actions;
using CalreTec.IO.Ports;
using CalreTec.Platforms.Device;
using CalreTec.FirmwareUpgrader.Types.Device;

namespace CalreTec.FirmwareUpgrader.Devices
{
    public interface IDevice : INotifyPropertyChanged
    {
        ISPPort Port { get; set; }
        IDeviceInformation DeviceInformation { get; }
        LicenseInfo DeviceLicense { get; }
        DeviceStatusInfo DeviceStatus { get; }
        /// <summary>
        /// This property is settable, so code outside the device can also record a failure here.
        /// </summary>
        Exception LastError { get; set; }
        bool IsOpen { get; }
        bool InProcess { get; }
        ArgumentsActionBase CurrentAction { get; }
        bool IsDeviceSupportsLicense { get; }
        bool IsDeviceSupportsStatus { get; }
        /// <summary>
        /// Keyed by record element, so each element maps to at most one memory record.
        /// </summary>
        Dictionary<MemoryMappingRecordElement, DeviceMemoryRegistryRecord> MemoryMapRecords { get; set; }
        
        Task Open();
        Task Close();
        Task RefreshDeviceInformation(CancellationToken token);
        Task GetDeviceLicense(CancellationToken token);
        Task GetDeviceStatus(CancellationToken token);
        Task UpdateDeviceLicense(LicenseInfo licenseInfo, CancellationToken token);
        Task GetDeviceMemoryMappingTable(CancellationToken token);
    }
}
