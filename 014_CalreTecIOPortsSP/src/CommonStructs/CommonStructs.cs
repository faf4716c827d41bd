/*
 * Defines the device information reply, the reset and shutdown request and reply messages, and an
 * attribute for tagging members with a memory name. The messages are exported as wire types with
 * fixed numeric ids. DeviceInformationResponse keeps each enum field (model, CFU, firmware) in
 * step with its numeric id and display name by routing every change through its setters. Those
 * setters look the id and name up from the attribute for the enum value. The enum fields are not
 * serialized, so only ids, names, GUID strings and version strings go on the wire. The serial and
 * version setters validate their input and throw ArgumentException on bad values.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using System.Linq;
using System.Reflection;
using CalreTec.Platforms;
using CalreTec.Serialization;
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;

namespace CalreTec.IO.Ports.SP.CommonStructs
{
    /// <summary>
    /// Wire type 132. Fields marked ProtoBufStyleElement are serialized by element number; the
    /// three NonSerialized enum fields are only set locally by the setters, so the serializer
    /// carries the ids and strings but not the enums.
    /// </summary>
    [Export(typeof(IWireType))]
    [ExportWireType(132, typeof(DeviceInformationResponse))]
    [Serializable]
    public class DeviceInformationResponse : SPMsgBase
    {
        /// <summary>
        /// Fixed width of the stored serial number: SetSerialNumber rejects longer input and
        /// left-pads shorter input with '0' to this length.
        /// </summary>
        public const int SerialNumberLength = 15;
        public const int MaxLengthOfDsiplayName = 15;
        public const int MaxLengthOfVersionString = 15;

        [ProtoBufStyleElement(0)]
        public string SerialNumber;

        /// <summary>
        /// Local counterpart of ModelId; it is not written to the wire and stays in step with
        /// ModelId only through SetModel.
        /// </summary>
        [NonSerialized]
        public CalreTecDeviceModel.DeviceModelType ModelType;

        [ProtoBufStyleElement(1)]
        public ushort ModelId;

        [ProtoBufStyleElement(2)]
        public string ModelDisplayName;

        [ProtoBufStyleElement(3)]
        public string ModelVersion;

        [NonSerialized]
        public CalreTecCfu.CfuType CfuType;

        [ProtoBufStyleElement(4)]
        public ushort CfuId;

        [ProtoBufStyleElement(5)]
        public string CfuDisplayName;

        [ProtoBufStyleElement(6)]
        public string CfuVersion;

        [ProtoBufStyleElement(7)]
        public string CfuMainInterfaceGuid;

        [NonSerialized]
        public CalreTecFirmware.FirmwareType FirmwareType;

        [ProtoBufStyleElement(8)]
        public ushort FirmwareId;

        [ProtoBufStyleElement(9)]
        public string FirmwareDisplayName;

        [ProtoBufStyleElement(10)]
        public string FirmwareVersion;

        [ProtoBufStyleElement(11)]
        public string FirmwareMainInterfaceGuid;

        [ProtoBufStyleElement(12)]
        public string MedicalLibraryVersion;

        [ProtoBufStyleElement(13)]
        public string DataDictionaryVersion;

        public DeviceInformationResponse()
        {
            // Each enum starts as -1 and its id is taken from the lookup for that value, so enum
            // and id agree from the start; display names, GUIDs and versions stay null.
            CfuType = (CalreTecCfu.CfuType)(-1);
            CfuId = CalreTecCfu.GetAttribute(CfuType).Id;
            ModelType = (CalreTecDeviceModel.DeviceModelType)(-1);
            ModelId = CalreTecDeviceModel.GetAttribute(ModelType).Id;
            FirmwareType = (CalreTecFirmware.FirmwareType)(-1);
            FirmwareId = CalreTecFirmware.GetAttribute(FirmwareType).Id;
        }

        public DeviceInformationResponse(string serialNumber,
            ushort modelId, string modelVersion,
            ushort cfuId, string cfuVersion,
            ushort firmwareId, string firmwareVersion,
            string medicalLibraryVersion,
            string dataDictionaryVersion
            ) : this()
        {
            // The ushort ids bind to the int overloads of SetModel, SetCfu and SetFirmware, which
            // resolve the enum and fill id, display name and, for CFU and firmware, the interface
            // GUID; display names are never passed in, and any setter that throws aborts
            // construction.
            SetSerialNumber(serialNumber);
            SetModel(modelId);
            SetModelVersion(modelVersion);
            SetCfu(cfuId);
            SetCfuVersion(cfuVersion);
            SetFirmware(firmwareId);
            SetFirmwareVersion(firmwareVersion);
            SetMedicalLibraryVersion(medicalLibraryVersion);
            SetDataDictionaryVersion(dataDictionaryVersion);
        }

        /// <summary>
        /// Compares every field, including the three enum fields that are not serialized, using
        /// ordinal string equality.
        /// </summary>
        protected bool Equals(DeviceInformationResponse other)
        {
            return
                string.Equals(SerialNumber, other.SerialNumber) &&
                ModelType == other.ModelType &&
                ModelId == other.ModelId &&
                string.Equals(ModelDisplayName, other.ModelDisplayName) &&
                string.Equals(ModelVersion, other.ModelVersion) &&
                CfuType == other.CfuType &&
                CfuId == other.CfuId &&
                string.Equals(CfuDisplayName, other.CfuDisplayName) &&
                string.Equals(CfuVersion, other.CfuVersion) &&
                string.Equals(CfuMainInterfaceGuid, other.CfuMainInterfaceGuid) &&
                FirmwareType == other.FirmwareType &&
                FirmwareId == other.FirmwareId &&
                string.Equals(FirmwareDisplayName, other.FirmwareDisplayName) &&
                string.Equals(FirmwareVersion, other.FirmwareVersion) &&
                string.Equals(FirmwareMainInterfaceGuid, other.FirmwareMainInterfaceGuid) &&
                string.Equals(MedicalLibraryVersion, other.MedicalLibraryVersion) &&
                string.Equals(DataDictionaryVersion, other.DataDictionaryVersion);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so a subclass instance never equals a base
            // instance even with identical fields.
            return obj.GetType() == GetType() && Equals((DeviceInformationResponse)obj);
        }

        public override int GetHashCode()
        {
            // Every instance returns the same hash, which stays consistent with Equals whatever
            // fields change; hash-based collections then decide by Equals on every lookup.
            return 1;
        }

        public DeviceInformationResponse Copy()
        {
            // Shallow copy; every field is a string, ushort or enum, so later setter calls on the
            // copy leave the original unchanged.
            return (DeviceInformationResponse)MemberwiseClone();
        }

        public override string ToString()
        {
            // Comma-separated values in serialization order; the enum fields are left out and null
            // strings print as empty.
            var res = $"{SerialNumber}, ";
            res += $"{ModelId}, ";
            res += $"{ModelDisplayName}, ";
            res += $"{ModelVersion}, ";
            res += $"{CfuId}, ";
            res += $"{CfuDisplayName}, ";
            res += $"{CfuVersion}, ";
            res += $"{CfuMainInterfaceGuid}, ";
            res += $"{FirmwareId}, ";
            res += $"{FirmwareDisplayName}, ";
            res += $"{FirmwareVersion}, ";
            res += $"{FirmwareMainInterfaceGuid}, ";
            res += $"{MedicalLibraryVersion}, ";
            res += $"{DataDictionaryVersion}";
            return res;
        }

        public void SetSerialNumber(string serialNumber)
        {
            // Example: "A123" passes the checks and is stored as "00000000000A123" (11 zeros plus
            // 4 characters); a 16-character input throws.
            if (string.IsNullOrEmpty(serialNumber)) throw new ArgumentException("Serial number can't be a null.");
            if (serialNumber.Length > SerialNumberLength) throw new ArgumentException("Serial number can't be longer than: ." + SerialNumberLength + "digits or letters.");
            if (serialNumber.Length == 0) throw new ArgumentException("Serial number can't be zero length.");
            SerialNumber = serialNumber.PadLeft(SerialNumberLength, '0');
        }

        public void SetModel(string modelType)
        {
            // Enum.TryParse accepts a member name or numeric text; the parsed value then goes
            // through the enum overload.
            if (string.IsNullOrEmpty(modelType)) throw new ArgumentException("Model id can't be a null.");
            CalreTecDeviceModel.DeviceModelType type;
            if (!Enum.TryParse(modelType, out type)) throw new ArgumentException(string.Format("Wrong device's model id: {0}.", modelType));
            SetModel(type);
        }

        public void SetModel(CalreTecDeviceModel.DeviceModelType type)
        {
            ModelType = type;
            // Id and display name come from the attribute lookup for the enum value; the name is
            // not checked against MaxLengthOfDsiplayName here.
            var attribute = CalreTecDeviceModel.GetAttribute(type);
            ModelId = attribute.Id;
            ModelDisplayName = attribute.DisplayName;
        }

        public void SetModelVersion(string version)
        {
            ValidateVersion(version);
            ModelVersion = version;
        }

        public void SetModel(int modelId)
        {
            // The int is cast to ushort, so out-of-range values wrap (65537 becomes 1) before
            // being resolved to an enum; SetModel then rewrites ModelId from that enum's
            // attribute.
            ModelType = CalreTecDeviceModel.GetModelType((ushort)modelId);
            SetModel(ModelType);
        }

        public void SetModelDisplayName(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || name.Length > MaxLengthOfDsiplayName)
                throw new ArgumentException("Not valid display name length, max length is : " + MaxLengthOfDsiplayName);
            ModelDisplayName = name;
        }

        public void SetCfu(string type)
        {
            if (string.IsNullOrEmpty(type)) throw new ArgumentException("CFU id can't be a null.");
            CalreTecCfu.CfuType typed;
            if (!Enum.TryParse(type, out typed)) throw new ArgumentException(string.Format("Wrong CFU id: {0}.", type));
            SetCfu(typed);
        }

        public void SetCfu(CalreTecCfu.CfuType type)
        {
            CfuType = type;
            var attribute = CalreTecCfu.GetAttribute(type);
            CfuId = attribute.Id;
            CfuDisplayName = attribute.DisplayName;
            // The interface GUID from the lookup is stored in string form to match the serialized
            // string field.
            CfuMainInterfaceGuid = attribute.UsbDeviceInterfaceGuid.ToString();
        }

        public void SetCfu(int cfuId)
        {
            CfuType = CalreTecCfu.GetCfuType((ushort)cfuId);
            SetCfu(CfuType);
        }

        public void SetCfuVersion(string version)
        {
            ValidateVersion(version);
            CfuVersion = version;
        }

        public void SetCfuDisplayName(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || name.Length > MaxLengthOfDsiplayName)
                throw new ArgumentException("Not valid display name length, max length is : " + MaxLengthOfDsiplayName);

            CfuDisplayName = name;
        }

        public void SetFirmware(string firmwareType)
        {
            if (string.IsNullOrEmpty(firmwareType)) throw new ArgumentException("Firmware id can't be a null.");
            CalreTecFirmware.FirmwareType type;
            if (!Enum.TryParse(firmwareType, out type)) throw new ArgumentException(string.Format("Wrong firmware id: {0}.", firmwareType));
            SetFirmware(type);
        }

        public void SetFirmware(CalreTecFirmware.FirmwareType type)
        {
            FirmwareType = type;
            var attribute = CalreTecFirmware.GetAttribute(type);
            FirmwareId = attribute.Id;
            FirmwareDisplayName = attribute.DisplayName;
            FirmwareMainInterfaceGuid = attribute.UsbDeviceInterfaceGuid.ToString();
        }

        public void SetFirmware(int firmwareId)
        {
            FirmwareType = CalreTecFirmware.GetFirmwareType((ushort)firmwareId);
            SetFirmware(FirmwareType);
        }

        public void SetFirmwareVersion(string version)
        {
            ValidateVersion(version);
            FirmwareVersion = version;
        }

        public void SetFirmwareDisplayName(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || name.Length > MaxLengthOfDsiplayName)
                throw new ArgumentException("Not valid display name length, max length is : " + MaxLengthOfDsiplayName);
            FirmwareDisplayName = name;
        }

        public void SetMedicalLibraryVersion(string version)
        {
            ValidateVersion(version);
            MedicalLibraryVersion = version;
        }

        public void SetDataDictionaryVersion(string version)
        {
            ValidateVersion(version);
            DataDictionaryVersion = version;
        }

        private void ValidateVersion(string version)
        {
            if (string.IsNullOrEmpty(version)) throw new ArgumentException("Version can't be a null.");
            Version v;
            if (!Version.TryParse(version, out v))
                throw new ArgumentException("Not valid version format, should be in form of: " + new Version(0, 0, 0, 0));
            if (v.Build == -1)
                throw new ArgumentException("Not valid version format, should be in form of: " + new Version(0, 0, 0, 0));
            if (v.Revision == -1)
                throw new ArgumentException("Not valid version format, should be in form of: " + new Version(0, 0, 0, 0));
            if (v.ToString().Length > MaxLengthOfVersionString)
                throw new ArgumentException("Not valid version string length, max length is : " + MaxLengthOfVersionString);
        }
    }


    /// <summary>
    /// Wire type 158, carrying an address and a memory selection; SPPort.BeforeWrite stops its read
    /// loop before this request is written.
    /// </summary>
    [Export(typeof(IWireType))]
    [ExportWireType(158, typeof(DeviceResetRequest))]
    public class DeviceResetRequest : SPMsgBase
    {
        [ProtoBufStyleElement(0)]
        public int Address { get; set; }

        [ProtoBufStyleElement(1)]
        public MemoryType Memory { get; set; }
    }

    /// <summary>
    /// Reply types derive from SPMsgErrorable and carry only the inherited ErrorInfo string.
    /// </summary>
    [Export(typeof(IWireType))]
    [ExportWireType(159, typeof(DeviceResetResponse))]
    public class DeviceResetResponse : SPMsgErrorable
    {
    }

    /// <summary>
    /// Wire type 156 with no payload; like the reset request, it triggers the read cancellation in
    /// SPPort.BeforeWrite.
    /// </summary>
    [Export(typeof(IWireType))]
    [ExportWireType(156, typeof(DeviceShutdownRequest))]
    public class DeviceShutdownRequest : SPMsgBase
    {
    }

    [Export(typeof(IWireType))]
    [ExportWireType(157, typeof(DeviceShutdownResponse))]
    public class DeviceShutdownResponse : SPMsgErrorable
    {
    }


    [AttributeUsage(AttributeTargets.All)]
    public sealed class MemoryAttribute : Attribute
    {
        public string MemoryName { get; set; }

        public MemoryAttribute(string memoryName)
        {
            MemoryName = memoryName;
        }

        public static Dictionary<MemoryAttribute, MemberInfo> GetMembers(Object Object, BindingFlags flags)
        {
            // Keeps only members that carry the attribute, including inherited ones, and keys each
            // by its first MemoryAttribute. Attribute equality compares field values, so two
            // members tagged with the same name give equal keys and ToDictionary throws
            // ArgumentException. The result also contains methods, so it overlaps GetMethods.
            return Object.GetType().GetMembers(flags)
                .Where(f => f.IsDefined(typeof(MemoryAttribute), true))
                .Select(p => new KeyValuePair<MemoryAttribute, MemberInfo>(p.GetCustomAttributes(typeof(MemoryAttribute), true).First() as MemoryAttribute, p))
                .ToDictionary(p => p.Key, p => p.Value);
        }

        public static Dictionary<MemoryAttribute, MethodInfo> GetMethods(Object Object, BindingFlags flags)
        {
            // Same as GetMembers but limited to methods, with the same rule for duplicate names.
            return Object.GetType().GetMethods(flags)
                .Where(f => f.IsDefined(typeof(MemoryAttribute), true))
                .Select(p => new KeyValuePair<MemoryAttribute, MethodInfo>(p.GetCustomAttributes(typeof(MemoryAttribute), true).First() as MemoryAttribute, p))
                .ToDictionary(p => p.Key, p => p.Value);
        }
    }
}
