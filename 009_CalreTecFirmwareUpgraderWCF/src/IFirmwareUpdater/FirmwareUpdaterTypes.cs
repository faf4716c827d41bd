/*
 * Data-contract classes that give the firmware-updater service's messages their wire shapes:
 * sign-in and person details, device and firmware-version records, license and status values, and
 * a firmware package with its bytes. None of them has behaviour; the data-contract serializer
 * reads and writes them by matching the contract Name and Namespace on each class and each
 * member's name. A member whose name stops matching is left at its default instead of failing.
 * Members marked IsRequired are the exception: if one is missing from an incoming message,
 * deserialization throws. Inside this namespace, the local Version and MemoryStream classes take
 * precedence over the System types of the same names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater
{
    // Data contracts of the FirmwareUpdater service. Where the service shares one of the program's own
    // types (008, 023, 030), the copy here keeps that type's contract name and namespace; TypeMapper maps
    // between the two.

    [DataContract(Name = "ApplicationInformation", Namespace = "http://www.calretec.com/FirmwareUpdater/entities/2013/10/")]
    public class ApplicationInformation
    {
        [DataMember] public string ApplicationName { get; set; }
        [DataMember] public string ApplicationInstanceId { get; set; }
    }

    /// <summary>
    /// Both members are IsRequired, so a message that leaves out UserName or Password fails to
    /// deserialize instead of reading them as null.
    /// </summary>
    [DataContract(Name = "RequestAuthentication", Namespace = "http://www.CalreTec.Types.com")]
    public class RequestAuthentication
    {
        [DataMember(IsRequired = true)] public string UserName { get; set; }
        [DataMember(IsRequired = true)] public string Password { get; set; }
    }

    /// <summary>
    /// Has the same two members as RequestAuthentication but a different contract name and
    /// namespace, so the two are distinct on the wire and can't stand in for each other. Neither
    /// member is required here.
    /// </summary>
    [DataContract(Name = "SignInDetails", Namespace = "http://schemas.datacontract.org/2004/07/CalreTec.Types.DetailsForms")]
    public class SignInDetails
    {
        [DataMember] public string UserName { get; set; }
        [DataMember] public string Password { get; set; }
    }

    [DataContract(Name = "SimplePersonDetails", Namespace = "http://schemas.datacontract.org/2004/07/CalreTec.Types.DetailsForms")]
    public class SimplePersonDetails
    {
        [DataMember] public string Username { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public string FirstName { get; set; }
        [DataMember] public string MiddleName { get; set; }
        [DataMember] public string LastName { get; set; }
        /// <summary>
        /// Held as a decimal, so only the numeric value travels: 0049 and 49 arrive as the same
        /// number.
        /// </summary>
        [DataMember] public decimal PhoneNumber { get; set; }
        [DataMember] public string Email { get; set; }
        [DataMember] public SimpleAddress Address { get; set; }
    }

    [DataContract(Name = "SimpleAddress", Namespace = "http://schemas.datacontract.org/2004/07/CalreTec.Types.DetailsForms")]
    public class SimpleAddress
    {
        [DataMember] public CRegionInfo Country { get; set; }
        [DataMember] public CRegionInfo State { get; set; }
        [DataMember] public string City { get; set; }
        [DataMember] public string ZipCode { get; set; }
        [DataMember] public string Street { get; set; }
    }

    [DataContract(Name = "CRegionInfo", Namespace = "http://schemas.datacontract.org/2004/07/CalreTec.Globalization")]
    public class CRegionInfo
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string CulturedName { get; set; }
        [DataMember] public string ThreeLetterISOLanguageName { get; set; }
        [DataMember] public ushort InternationalPhoneCode { get; set; }
        [DataMember] public string TwoLetterISORegionName { get; set; }
        [DataMember] public bool IsTwoLettersSupportedByWindows { get; set; }
    }

    /// <summary>
    /// The device as the service knows it: the identifying strings and ids of CalreTec.Platforms.Device.IDeviceInformation.
    /// </summary>
    [DataContract(Name = "DeviceInformation", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class DeviceInformation
    {
        /// <summary>
        /// No member is required, so a device record missing any of them deserializes with null for
        /// strings and 0 for the ushort ids.
        /// </summary>
        [DataMember] public string SerialNumber { get; set; }
        [DataMember] public ushort ModelId { get; set; }
        [DataMember] public string ModelDisplayName { get; set; }
        [DataMember] public string ModelVersion { get; set; }
        [DataMember] public ushort CfuId { get; set; }
        [DataMember] public string CfuDisplayName { get; set; }
        [DataMember] public string CfuVersion { get; set; }
        [DataMember] public string CfuMainInterfaceGuid { get; set; }
        [DataMember] public ushort FirmwareId { get; set; }
        [DataMember] public string FirmwareDisplayName { get; set; }
        [DataMember] public string FirmwareVersion { get; set; }
        [DataMember] public string FirmwareMainInterfaceGuid { get; set; }
        [DataMember] public string MedicalLibraryVersion { get; set; }
        [DataMember] public string DataDictionaryVersion { get; set; }
    }

    /// <summary>
    /// System.Version as the service writes it: its serialized fields.
    /// </summary>
    [DataContract(Name = "Version", Namespace = "http://schemas.datacontract.org/2004/07/System")]
    public class Version
    {
        [DataMember(IsRequired = true)] public int _Build { get; set; }
        [DataMember(IsRequired = true)] public int _Major { get; set; }
        [DataMember(IsRequired = true)] public int _Minor { get; set; }
        [DataMember(IsRequired = true)] public int _Revision { get; set; }
    }

    /// <summary>
    /// KnownType lets a member typed FirmwareVersionInfo carry a FirmwareVersionDesignated. Without
    /// it, the serializer rejects the derived type when it meets one.
    /// </summary>
    [DataContract(Name = "FirmwareVersionInfo", Namespace = "http://www.CalreTec.Types.com")]
    [KnownType(typeof(FirmwareVersionDesignated))]
    public class FirmwareVersionInfo
    {
        [DataMember] public string ProductName { get; set; }
        /// <summary>
        /// Resolves to the Version contract above, not System.Version, because types in the
        /// enclosing namespace win over the using directive.
        /// </summary>
        [DataMember] public Version Version { get; set; }
        [DataMember] public int FirmwareId { get; set; }
        [DataMember] public string VersionString { get; set; }
    }

    [DataContract(Name = "FirmwareVersionDesignated", Namespace = "http://www.CalreTec.Types.com")]
    public class FirmwareVersionDesignated : FirmwareVersionInfo
    {
        [DataMember] public bool IsPublic { get; set; }
        [DataMember] public List<FirmwareVersionDesignationRule> DesignationRules { get; set; }
        /// <summary>
        /// Neither DateTime member is required; when one is absent it reads as DateTime.MinValue.
        /// </summary>
        [DataMember] public DateTime CreatedDateTime { get; set; }
        [DataMember] public DateTime ModifiedDateTime { get; set; }
    }

    /// <summary>
    /// Carries no members: TypeMapper's version converters send and read designation rules as empty lists.
    /// </summary>
    [DataContract(Name = "FirmwareVersionDesignationRule", Namespace = "http://www.CalreTec.Types.com")]
    public class FirmwareVersionDesignationRule
    {
    }

    /// <summary>
    /// A firmware package as the service reads it: CalreTec.IO.WCF.RemoteStream with its bytes in a MemoryStream.
    /// </summary>
    [DataContract(Name = "RemoteStream", Namespace = "http://schemas.datacontract.org/2004/07/CalreTec.IO.WCF")]
    public class RemoteStream
    {
        [DataMember] public long Length { get; set; }
        [DataMember] public string Name { get; set; }
        /// <summary>
        /// Refers to the MemoryStream contract declared below in this namespace, not
        /// System.IO.MemoryStream.
        /// </summary>
        [DataMember] public MemoryStream Stream { get; set; }
    }

    /// <summary>
    /// System.IO.MemoryStream as the service writes it: its serialized fields.
    /// </summary>
    [DataContract(Name = "MemoryStream", Namespace = "http://schemas.datacontract.org/2004/07/System.IO")]
    public class MemoryStream
    {
        /// <summary>
        /// These names mirror System.IO.MemoryStream's serialized fields and must stay as spelled.
        /// _buffer can be longer than _length, because a stream's capacity can exceed its length,
        /// so only the first _length bytes are content. For example, capacity 256 with 100 bytes
        /// written gives a 256-byte _buffer and a _length of 100.
        /// </summary>
        [DataMember(IsRequired = true)] public byte[] _buffer { get; set; }
        [DataMember(IsRequired = true)] public int _capacity { get; set; }
        [DataMember(IsRequired = true)] public bool _isOpen { get; set; }
        [DataMember(IsRequired = true)] public int _length { get; set; }
    }

    [DataContract(Name = "DeviceStatusInfo", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class DeviceStatusInfo
    {
        [DataMember] public uint CurrentMeasurementsCount { get; set; }
    }

    [DataContract(Name = "LicenseInfo", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class LicenseInfo
    {
        /// <summary>
        /// All four are raw uint values; nothing in this contract converts them to dates or counts.
        /// </summary>
        [DataMember] public uint MeasurementCount { get; set; }
        [DataMember] public uint ExpirationDateTime { get; set; }
        [DataMember] public uint ModifiedDateTime { get; set; }
        [DataMember] public uint CRC { get; set; }
    }

    /// <summary>
    /// Only these two members are read; any other elements the service sends under this contract
    /// are ignored during deserialization.
    /// </summary>
    [DataContract(Name = "SystemInformation", Namespace = "http://schemas.datacontract.org/2004/07/CalreTec.Information")]
    public class SystemInformation
    {
        [DataMember] public string OSServicePack { get; set; }
        [DataMember] public string DotNetFramework { get; set; }
    }
}
