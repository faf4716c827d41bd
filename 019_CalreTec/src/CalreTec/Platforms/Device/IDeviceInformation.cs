/*
 * Contract for a device's identity record, built from ICloneable and the three single-property
 * interfaces for firmware type, CFU type and serial number. Code that needs only one of those can
 * depend on that small interface. Ids, guids, types and the CFU display name are read-only here
 * and change only through the Set methods. Versions and the model and firmware display names can
 * also be assigned directly, without the checks the Set methods apply.
 */
using System;
using CalreTec.Platforms.Device.Properties;

namespace CalreTec.Platforms.Device
{
    /// <summary>
    /// Identity of a device: serial number, model, CFU, firmware and library versions.
    /// </summary>
    public interface IDeviceInformation : ICloneable, IHasFirmwareProperties, IHasCfuProperties, IHasSerialNumberProperties
    {
        CalreTecDeviceModel.DeviceModelType ModelType { get; }
        ushort ModelId { get; }
        string ModelDisplayName { get; set; }
        string ModelVersion { get; set; }
        ushort CfuId { get; }
        string CfuDisplayName { get; }
        string CfuVersion { get; set; }
        string CfuMainInterfaceGuid { get; }
        ushort FirmwareId { get; }
        string FirmwareDisplayName { get; set; }
        string FirmwareVersion { get; set; }
        string FirmwareMainInterfaceGuid { get; }
        string MedicalLibraryVersion { get; set; }
        string DataDictionaryVersion { get; set; }

        /// <summary>
        /// Each Set method in DeviceInformation validates its input and throws ArgumentException
        /// when it is rejected.
        /// </summary>
        void SetSerialNumber(string serialNumber);
        void SetModel(string modelType);
        void SetModel(CalreTecDeviceModel.DeviceModelType type);
        void SetModelVersion(string version);
        void SetModelDisplayName(string name);
        void SetCfu(string type);
        void SetCfu(CalreTecCfu.CfuType type);
        void SetCfuVersion(string version);
        void SetCfuDisplayName(string name);
        void SetFirmware(string firmwareType);
        void SetFirmware(CalreTecFirmware.FirmwareType type);
        void SetFirmwareVersion(string version);
        void SetFirmwareDisplayName(string name);
        void SetMedicalLibraryVersion(string version);
        void SetDataDictionaryVersion(string version);
    }
}
