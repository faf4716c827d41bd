/*
 * Holds the identity record of one device and checks each value before storing it. Each Set method
 * throws ArgumentException on a bad value and leaves the record unchanged. SetModel, SetCfu and
 * SetFirmware look up the product attribute of the chosen type. They copy its id and display name,
 * and for CFU and firmware its interface guid as a string. The constructor starts all three types
 * at Unknown. Assigning the public properties directly skips every check, so only the Set methods
 * keep the length and format rules.
 */
using System;

namespace CalreTec.Platforms.Device
{
    /// <summary>
    /// Device identity. The setters check lengths and version formats like the device's own record
    /// and throw ArgumentException on a wrong value; the type setters also fill id, display name and interface guid.
    /// </summary>
    [Serializable]
    public class DeviceInformation : IDeviceInformation
    {
        public const int SerialNumberLength = 15;
        public const int MaxLengthOfDisplayName = 15;
        public const int MaxLengthOfVersionString = 15;

        public string SerialNumber { get; set; }
        public CalreTecDeviceModel.DeviceModelType ModelType { get; set; }
        public ushort ModelId { get; set; }
        public string ModelDisplayName { get; set; }
        public string ModelVersion { get; set; }
        public CalreTecCfu.CfuType CfuType { get; set; }
        public ushort CfuId { get; set; }
        public string CfuDisplayName { get; set; }
        public string CfuVersion { get; set; }
        public string CfuMainInterfaceGuid { get; set; }
        public CalreTecFirmware.FirmwareType FirmwareType { get; set; }
        public ushort FirmwareId { get; set; }
        public string FirmwareDisplayName { get; set; }
        public string FirmwareVersion { get; set; }
        public string FirmwareMainInterfaceGuid { get; set; }
        public string MedicalLibraryVersion { get; set; }
        public string DataDictionaryVersion { get; set; }

        /// <summary>
        /// Display names and guids stay null until a Set method fills them. The Unknown members
        /// must carry an attribute, or GetAttribute(...).Id fails here.
        /// </summary>
        public DeviceInformation()
        {
            ModelType = CalreTecDeviceModel.DeviceModelType.Unknown;
            ModelId = CalreTecDeviceModel.GetAttribute(ModelType).Id;
            CfuType = CalreTecCfu.CfuType.Unknown;
            CfuId = CalreTecCfu.GetAttribute(CfuType).Id;
            FirmwareType = CalreTecFirmware.FirmwareType.Unknown;
            FirmwareId = CalreTecFirmware.GetAttribute(FirmwareType).Id;
        }

        /// <summary>
        /// A shallow copy, but all members are strings, enums or numbers, so changing one copy
        /// never alters the other.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        public void SetSerialNumber(string serialNumber)
        {
            // Null, empty or more than 15 characters throws. Shorter values are padded with
            // leading zeros: "12345" becomes "000000000012345" (ten zeros, 15 characters).
            if (string.IsNullOrEmpty(serialNumber) || serialNumber.Length > SerialNumberLength)
                throw new ArgumentException("Serial number must have 1 to " + SerialNumberLength + " digits or letters.");
            SerialNumber = serialNumber.PadLeft(SerialNumberLength, '0');
        }

        public void SetModel(string modelType)
        {
            SetModel(ParseType<CalreTecDeviceModel.DeviceModelType>(modelType, "model"));
        }

        /// <summary>
        /// The ?? turns a missing attribute into ArgumentException before any field changes. The
        /// display name is overwritten, so call SetModelDisplayName after this to keep a custom
        /// name.
        /// </summary>
        public void SetModel(CalreTecDeviceModel.DeviceModelType type)
        {
            var attribute = CalreTecDeviceModel.GetAttribute(type) ?? throw new ArgumentException("Wrong device's model: " + type);
            ModelType = type;
            ModelId = attribute.Id;
            ModelDisplayName = attribute.DisplayName;
        }

        public void SetModelVersion(string version)
        {
            ModelVersion = ValidateVersion(version);
        }

        public void SetModelDisplayName(string name)
        {
            ModelDisplayName = ValidateDisplayName(name);
        }

        public void SetCfu(string type)
        {
            SetCfu(ParseType<CalreTecCfu.CfuType>(type, "CFU"));
        }

        /// <summary>
        /// Same order rule as SetModel: a later SetCfuDisplayName survives, an earlier one is
        /// replaced by the attribute's name. The guid is stored in Guid's default hyphenated form.
        /// </summary>
        public void SetCfu(CalreTecCfu.CfuType type)
        {
            var attribute = CalreTecCfu.GetAttribute(type) ?? throw new ArgumentException("Wrong CFU: " + type);
            CfuType = type;
            CfuId = attribute.Id;
            CfuDisplayName = attribute.DisplayName;
            CfuMainInterfaceGuid = attribute.UsbDeviceInterfaceGuid.ToString();
        }

        public void SetCfuVersion(string version)
        {
            CfuVersion = ValidateVersion(version);
        }

        public void SetCfuDisplayName(string name)
        {
            CfuDisplayName = ValidateDisplayName(name);
        }

        public void SetFirmware(string firmwareType)
        {
            SetFirmware(ParseType<CalreTecFirmware.FirmwareType>(firmwareType, "firmware"));
        }

        public void SetFirmware(CalreTecFirmware.FirmwareType type)
        {
            var attribute = CalreTecFirmware.GetAttribute(type) ?? throw new ArgumentException("Wrong firmware: " + type);
            FirmwareType = type;
            FirmwareId = attribute.Id;
            FirmwareDisplayName = attribute.DisplayName;
            FirmwareMainInterfaceGuid = attribute.UsbDeviceInterfaceGuid.ToString();
        }

        public void SetFirmwareVersion(string version)
        {
            FirmwareVersion = ValidateVersion(version);
        }

        public void SetFirmwareDisplayName(string name)
        {
            FirmwareDisplayName = ValidateDisplayName(name);
        }

        public void SetMedicalLibraryVersion(string version)
        {
            MedicalLibraryVersion = ValidateVersion(version);
        }

        public void SetDataDictionaryVersion(string version)
        {
            DataDictionaryVersion = ValidateVersion(version);
        }

        /// <summary>
        /// Enum.TryParse here is case-sensitive and also accepts numeric strings, so "3" parses
        /// even when no member has that value. Such values then reach the attribute lookup in the
        /// typed Set method.
        /// </summary>
        private static T ParseType<T>(string name, string what) where T : struct
        {
            if (string.IsNullOrEmpty(name) || !Enum.TryParse(name, out T type))
                throw new ArgumentException(string.Format("Wrong {0} type: {1}.", what, name));
            return type;
        }

        private static string ValidateDisplayName(string name)
        {
            // Whitespace-only names count as empty. A valid name is stored as given, not trimmed.
            if (string.IsNullOrWhiteSpace(name) || name.Length > MaxLengthOfDisplayName)
                throw new ArgumentException("Not valid display name length, max length is : " + MaxLengthOfDisplayName);
            return name;
        }

        /// <summary>
        /// A version has four parts, for example 1.0.0.0.
        /// </summary>
        private static string ValidateVersion(string version)
        {
            if (!Version.TryParse(version, out var v) || v.Build == -1 || v.Revision == -1)
                throw new ArgumentException("Not valid version format, should be in form of: " + new Version(0, 0, 0, 0));
            if (version.Length > MaxLengthOfVersionString)
                throw new ArgumentException("Not valid version string length, max length is : " + MaxLengthOfVersionString);
            return version;
        }
    }
}
