/*
 * Data contracts for the requests and replies of the firmware updater service. They cover user and
 * application instance registration, sign-in, device registration, device status and licences,
 * firmware version lookup and package download, serial number lists and support messages. Requests
 * that need credentials derive from BasicRequest and carry its Authentication member ahead of
 * their own, while others such as SignInRequest, UserRegistrationRequest and ForgetPasswordRequest
 * carry none. Every contract sets its Name and namespace explicitly and members take their
 * property names as element names, so renaming a class keeps the wire format but renaming a
 * property does not.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater
{
    // Request and response data contracts of the FirmwareUpdater operations, in the entities namespace of
    // PingRequestWithCredentials. Each operation wraps its one argument, as in <SignIn><request>...</request></SignIn>.

    /// <summary>
    /// Base of the requests that carry the user's credentials.
    /// </summary>
    [DataContract(Name = "BasicRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class BasicRequest : INotifyPropertyChanged
    {
        /// <summary>
        /// As a base class member it is serialized before the derived class's members. For
        /// LatestFirmwareVersionRequest the order is Authentication, then ApplicationInfo and then
        /// DeviceInfo, which are alphabetical because no Order is given.
        /// </summary>
        [DataMember] public RequestAuthentication Authentication { get; set; }

        /// <summary>
        /// The event is not a data member, so subscribers are neither sent nor restored, and a
        /// deserialized request starts with none.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for derived classes; with no subscriber the null-conditional call
        /// does nothing.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Carries no Authentication. UserUpdateRequest sends the same two members and adds the
    /// credentials.
    /// </summary>
    [DataContract(Name = "UserRegistrationRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class UserRegistrationRequest
    {
        [DataMember] public SimplePersonDetails ContactDetails { get; set; }
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    /// <summary>
    /// UserUniqueIdentifier is an int, so a reply that omits it leaves 0.
    /// </summary>
    [DataContract(Name = "UserRegistrationResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class UserRegistrationResponse
    {
        [DataMember] public int UserUniqueIdentifier { get; set; }
    }

    [DataContract(Name = "UserUpdateRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class UserUpdateRequest : BasicRequest
    {
        [DataMember] public SimplePersonDetails ContactDetails { get; set; }
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    [DataContract(Name = "UnregisterUserRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class UnregisterUserRequest : BasicRequest
    {
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    /// <summary>
    /// Unlike UnregisterUserRequest, it names a user in UserName in addition to the caller's
    /// Authentication.
    /// </summary>
    [DataContract(Name = "UnregisterOtherUserRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class UnregisterOtherUserRequest : BasicRequest
    {
        [DataMember] public string UserName { get; set; }
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    [DataContract(Name = "IsUserRegisteredRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class IsUserRegisteredRequest : BasicRequest
    {
        [DataMember] public string UserName { get; set; }
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    /// <summary>
    /// A reply without IsRegistered deserializes as false.
    /// </summary>
    [DataContract(Name = "IsUserRegisteredResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class IsUserRegisteredResponse
    {
        [DataMember] public bool IsRegistered { get; set; }
    }

    /// <summary>
    /// Sign-in sends its details in SignInData, not through BasicRequest's Authentication.
    /// </summary>
    [DataContract(Name = "SignInRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class SignInRequest
    {
        [DataMember] public SignInDetails SignInData { get; set; }
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    [DataContract(Name = "SignInResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class SignInResponse
    {
        [DataMember] public SimplePersonDetails CustomerDetails { get; set; }
    }

    /// <summary>
    /// Sends only an email string, with no Authentication and no ApplicationInfo.
    /// </summary>
    [DataContract(Name = "ForgetPasswordRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class ForgetPasswordRequest
    {
        [DataMember] public string Email { get; set; }
    }

    [DataContract(Name = "LatestFirmwareVersionRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class LatestFirmwareVersionRequest : BasicRequest
    {
        [DataMember] public DeviceInformation DeviceInfo { get; set; }
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    [DataContract(Name = "LatestFirmwareVersionResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class LatestFirmwareVersionResponse
    {
        [DataMember] public FirmwareVersionInfo VersionInfo { get; set; }
    }

    /// <summary>
    /// Has the same three members as FirmwareVersionPackageBeginReadRequest; the configuration
    /// comes back as a single string in ConfigurationData.
    /// </summary>
    [DataContract(Name = "FirmwareVersionConfigurationRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class FirmwareVersionConfigurationRequest : BasicRequest
    {
        [DataMember] public DeviceInformation DeviceInfo { get; set; }
        [DataMember] public FirmwareVersionInfo VersionInfo { get; set; }
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    [DataContract(Name = "FirmwareVersionConfigurationResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class FirmwareVersionConfigurationResponse
    {
        [DataMember] public string ConfigurationData { get; set; }
    }

    [DataContract(Name = "FirmwareVersionPackageBeginReadRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class FirmwareVersionPackageBeginReadRequest : BasicRequest
    {
        [DataMember] public DeviceInformation DeviceInfo { get; set; }
        [DataMember] public FirmwareVersionInfo VersionInfo { get; set; }
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    /// <summary>
    /// UniqueDownloadIdentifier is nullable, so a reply may leave it out or send it as nil; Name
    /// and BlobSasUri are plain strings.
    /// </summary>
    [DataContract(Name = "FirmwareVersionPackageBeginReadResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class FirmwareVersionPackageBeginReadResponse
    {
        [DataMember] public int? UniqueDownloadIdentifier { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string BlobSasUri { get; set; }
    }

    /// <summary>
    /// Takes the identifier as a plain int while the begin-read reply gives int?, so a null from
    /// that reply must be resolved before this request is built.
    /// </summary>
    [DataContract(Name = "FirmwareVersionPackageEndReadRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class FirmwareVersionPackageEndReadRequest : BasicRequest
    {
        [DataMember] public DeviceInformation DeviceInfo { get; set; }
        [DataMember] public int UniqueDownloadIdentifier { get; set; }
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    /// <summary>
    /// An empty contract that serializes as an element with no children; it still gives the
    /// operation a typed reply.
    /// </summary>
    [DataContract(Name = "FirmwareVersionPackageEndReadResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class FirmwareVersionPackageEndReadResponse
    {
    }

    /// <summary>
    /// The date bounds are plain DateTime, so unset ones go out as DateTime.MinValue, and unset
    /// lists go out as nil rather than as empty lists.
    /// </summary>
    [DataContract(Name = "GetFirmwareVersionsRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class GetFirmwareVersionsRequest : BasicRequest
    {
        [DataMember] public List<int> FirmwareId { get; set; }
        /// <summary>
        /// DataContractSerializer writes each DateTime with its Kind: a Utc value gets a Z suffix,
        /// a Local one its offset, and an Unspecified one neither.
        /// </summary>
        [DataMember] public DateTime MinDate { get; set; }
        [DataMember] public DateTime MaxDate { get; set; }
        [DataMember] public List<string> FirmwareTypes { get; set; }
        [DataMember] public List<string> Regions { get; set; }
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    /// <summary>
    /// Identifies the firmware by FirmwareId together with a Version string.
    /// </summary>
    [DataContract(Name = "DeleteFirmwareVersionRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class DeleteFirmwareVersionRequest : BasicRequest
    {
        [DataMember] public int FirmwareId { get; set; }
        [DataMember] public string Version { get; set; }
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    [DataContract(Name = "DeviceRegistrationRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class DeviceRegistrationRequest : BasicRequest
    {
        [DataMember] public DeviceInformation DeviceInfo { get; set; }
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    [DataContract(Name = "DeviceRegistrationResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class DeviceRegistrationResponse
    {
        [DataMember] public int DeviceUniqueIdentifier { get; set; }
    }

    /// <summary>
    /// Sends the same members as DeviceRegistrationRequest under another contract name, and both
    /// replies return DeviceUniqueIdentifier as an int.
    /// </summary>
    [DataContract(Name = "UpdateRegisteredDeviceRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class UpdateRegisteredDeviceRequest : BasicRequest
    {
        [DataMember] public DeviceInformation DeviceInfo { get; set; }
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    [DataContract(Name = "UpdateRegisteredDeviceResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class UpdateRegisteredDeviceResponse
    {
        [DataMember] public int DeviceUniqueIdentifier { get; set; }
    }

    /// <summary>
    /// Identifies the device by SerialNumber alone rather than by a DeviceInformation.
    /// </summary>
    [DataContract(Name = "DeviceUnregistrationRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class DeviceUnregistrationRequest : BasicRequest
    {
        [DataMember] public string SerialNumber { get; set; }
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    /// <summary>
    /// Implements IExtensibleDataObject and declares no data members, so any elements the service
    /// sends are kept in ExtensionData and written back if the object is serialized again.
    /// </summary>
    [DataContract(Name = "DeviceUnregistrationResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class DeviceUnregistrationResponse : IExtensibleDataObject
    {
        /// <summary>
        /// Filled by the serializer; it is not a data member itself.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    [DataContract(Name = "IsDeviceRegisteredRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class IsDeviceRegisteredRequest : BasicRequest
    {
        [DataMember] public string SerialNumber { get; set; }
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    [DataContract(Name = "IsDeviceRegisteredResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class IsDeviceRegisteredResponse
    {
        [DataMember] public bool IsRegistered { get; set; }
    }

    /// <summary>
    /// Sends SerialNumber and DeviceStatus but, unlike most device requests, no ApplicationInfo.
    /// </summary>
    [DataContract(Name = "UpdateDeviceStatusRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class UpdateDeviceStatusRequest : BasicRequest
    {
        [DataMember] public string SerialNumber { get; set; }
        [DataMember] public DeviceStatusInfo DeviceStatus { get; set; }
    }

    /// <summary>
    /// Offset and PageSize are ints, so unset values go out as 0.
    /// </summary>
    [DataContract(Name = "SerialNumbersRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class SerialNumbersRequest
    {
        [DataMember] public int Offset { get; set; }
        [DataMember] public int PageSize { get; set; }
        [DataMember] public string Search { get; set; }
    }

    [DataContract(Name = "SerialNumbersResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class SerialNumbersResponse
    {
        [DataMember] public List<string> SerialNumbers { get; set; }
    }

    /// <summary>
    /// The contract Name must keep its spelling as it stands, because it is the element name the
    /// service matches.
    /// </summary>
    [DataContract(Name = "FillterSerialNumbersRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class FillterSerialNumbersRequest
    {
        [DataMember] public string Search { get; set; }
    }

    [DataContract(Name = "TotalSerialNumbersResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class TotalSerialNumbersResponse
    {
        [DataMember] public int TotalSerialNumbers { get; set; }
    }

    /// <summary>
    /// Sends the licence held now together with SerialNumber, and the reply returns a LicenseInfo.
    /// </summary>
    [DataContract(Name = "LatestLicenseRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class LatestLicenseRequest : BasicRequest
    {
        [DataMember] public LicenseInfo License { get; set; }
        [DataMember] public string SerialNumber { get; set; }
    }

    [DataContract(Name = "LatestLicenseResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class LatestLicenseResponse
    {
        [DataMember] public LicenseInfo License { get; set; }
    }

    /// <summary>
    /// ExpirationDateTime is a non-nullable DateTime, so an unset expiry is sent as
    /// DateTime.MinValue.
    /// </summary>
    [DataContract(Name = "UpdateLicenseRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class UpdateLicenseRequest : BasicRequest
    {
        [DataMember] public string SerialNumber { get; set; }
        [DataMember] public int AddCount { get; set; }
        [DataMember] public DateTime ExpirationDateTime { get; set; }
    }

    /// <summary>
    /// Carries no Authentication; only SerialNumber is sent.
    /// </summary>
    [DataContract(Name = "LicenseInfoRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class LicenseInfoRequest
    {
        [DataMember] public string SerialNumber { get; set; }
    }

    [DataContract(Name = "DeviceLicenseStatusResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class DeviceLicenseStatusResponse
    {
        [DataMember] public DeviceStatusInfo DeviceStatus { get; set; }
    }

    /// <summary>
    /// Carries no credentials. The instance id comes back as a string, not as an int like the user
    /// and device identifiers.
    /// </summary>
    [DataContract(Name = "ApplicationInstanceRegistrationRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class ApplicationInstanceRegistrationRequest
    {
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    [DataContract(Name = "ApplicationInstanceRegistrationResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class ApplicationInstanceRegistrationResponse
    {
        [DataMember] public string ApplicationInstanceId { get; set; }
    }

    [DataContract(Name = "ApplicationInstanceUnregistrationRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class ApplicationInstanceUnregistrationRequest
    {
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    /// <summary>
    /// Empty, like FirmwareVersionPackageEndReadResponse.
    /// </summary>
    [DataContract(Name = "ApplicationInstanceUnregistrationResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class ApplicationInstanceUnregistrationResponse
    {
    }

    [DataContract(Name = "IsApplicationInstanceRegisteredRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class IsApplicationInstanceRegisteredRequest
    {
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
    }

    [DataContract(Name = "IsApplicationInstanceRegisteredResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class IsApplicationInstanceRegisteredResponse
    {
        [DataMember] public bool IsRegistered { get; set; }
    }

    /// <summary>
    /// The only request that also sends SystemInformation; the property shares its type's name,
    /// which C# allows.
    /// </summary>
    [DataContract(Name = "SupportRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class SupportRequest : BasicRequest
    {
        [DataMember] public ApplicationInformation ApplicationInfo { get; set; }
        [DataMember] public DeviceInformation DeviceInfo { get; set; }
        [DataMember] public string Message { get; set; }
        [DataMember] public SystemInformation SystemInformation { get; set; }
    }

    [DataContract(Name = "SupportResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class SupportResponse
    {
        [DataMember] public int SupportRequestUniqueNumber { get; set; }
    }
}
