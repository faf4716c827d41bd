/*
 * Declares the operations a client model offers: user accounts and sign-in, firmware lookup,
 * download and configuration, firmware catalog upload and deletion, device registration and
 * licensing, application instance registration, and support requests. Nearly every member returns
 * a Task, so results arrive asynchronously; SetAuthentication and FirmwareVersionPackageEndRead
 * return void and SaveFirmwareVersionSync returns its result directly.
 */
using CalreTec.FirmwareUpgrader.Types.Firmware;
using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;
using CalreTec.Platforms.Device;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalreTec.FirmwareUpgrader.Configuration;

namespace CalreTec.FirmwareUpgrader.WCF.IUpdater
{
    using Types = CalreTec.FirmwareUpgrader.Types;

    /// <summary>
    /// Inheriting IDisposable and ICloneable makes each implementer supply Dispose and a Clone that
    /// returns object, so callers must cast a clone back to IUpdaterModel.
    /// </summary>
    public interface IUpdaterModel : IDisposable, ICloneable
    {
        void SetAuthentication(CalreTec.Types.Authentication.RequestAuthentication authentication);
        Task<bool> Ping();
        
        Task<int> RegisterUser(RegistrationForm userInfo);
        Task UnregisterUser(string userName = null);
        Task UpdateUserDetails(RegistrationForm userInfo);
        Task<SimplePersonDetails> SignIn(SignInDetails signInInfo);
        /// <summary>
        /// The authentication argument defaults to null, letting this call take credentials other
        /// than those given to SetAuthentication.
        /// </summary>
        Task<bool> IsUserExists(string userName, CalreTec.Types.Authentication.RequestAuthentication authentication = null);
        Task ForgetPassword(string email);

        
        Task<FirmwareVersionInfo> GetLatestFirmwareVersionInfoAsync(IDeviceInformation deviceInfo);
        Task<FirmwareVersionPackageBeginReadStruct> FirmwareVersionPackageBeginRead(
            FirmwareVersionInfo versionInfo,
            IDeviceInformation deviceInfo);
        /// <summary>
        /// Unlike BeginRead this is synchronous and takes an int download identifier rather than
        /// the struct that BeginRead returns.
        /// </summary>
        void FirmwareVersionPackageEndRead(
            IDeviceInformation deviceInfo,
            int uniqueDownloadIdentifier);
        Task<IProgramConfiguration> GetFirmwareVersionConfigurationAsync(
            FirmwareVersionInfo versionInfo, 
            IDeviceInformation deviceInfo);

        /// <summary>
        /// The interface does not say whether null or empty filter lists mean no filtering; that is
        /// left to the implementer.
        /// </summary>
        Task<IEnumerable<FirmwareVersionDesignated>> GetFirmwareVersionsFiltered(List<int> firmwareId
            , DateTime MinDate
            , DateTime MaxDate
            , List<string> Firmwaretypes
            , List<string> Regions);
        Task<FirmwareVersionDesignated> SaveFirmwareVersion(FirmwareVersionDesignated version, CalreTec.IO.WCF.RemoteStream stream);
        Task<FirmwareVersionDesignated> UpdateFirmwareVersion(FirmwareVersionDesignated version, CalreTec.IO.WCF.RemoteStream stream);
        /// <summary>
        /// Blocking counterpart of SaveFirmwareVersion; the three save and update members all take
        /// the firmware content as a RemoteStream alongside its metadata.
        /// </summary>
        FirmwareVersionDesignated SaveFirmwareVersionSync(FirmwareVersionDesignated version, CalreTec.IO.WCF.RemoteStream stream);
        Task DeleteFirmwareVersion(FirmwareVersionInfo firmwareInfo);


        Task<int> RegisterDevice(IDeviceInformation deviceInfo);
        Task<int> UpdateRegisteredDevice(IDeviceInformation deviceInfo);
        Task RegisterOrUpdateDevice(IDeviceInformation deviceInfo);
        Task UnregisterDevice(IDeviceInformation deviceInfo);
        Task<bool> IsDeviceRegistered(IDeviceInformation deviceInfo);
        Task UpdateDeviceStatus(string serialNumber, Types.Device.DeviceStatusInfo deviceStatusInfo);
        /// <summary>
        /// Pages serial numbers by offset and pageSize. With the same search, GetTotalSerialNumber
        /// gives the count for paging: 45 results at pageSize 20 means offsets 0, 20 and 40.
        /// </summary>
        Task<List<string>> GetSerialNumber(int offset, int pageSize,string search);
        Task<int> GetTotalSerialNumber(string search);
        Task<IDeviceLicense> GetDeviceLicense(IDeviceInformation deviceInfo, IDeviceLicense license);
        Task<Types.Device.LicenseInfo> GetLicenseInfoAsync(string serialNumber);
        Task<bool> UpdateDeviceLicense(string serialNumber, int addCount, DateTime? expirationDateTime = null);
        Task<Types.Device.DeviceStatusInfo> GetDeviceLicenseStatus(string serialNumber);
        
        /// <summary>
        /// Each of the three application instance members takes an optional ApplicationInformation
        /// that defaults to null.
        /// </summary>
        Task<string> RegisterApplicationInstance(CalreTec.Types.Application.ApplicationInformation applicationInfo = null);
        Task UnregisterApplicationInstance(CalreTec.Types.Application.ApplicationInformation applicationInfo = null);
        Task<bool> IsApplicationInstanceRegistered(CalreTec.Types.Application.ApplicationInformation applicationInfo = null);

        Task<int> SendSupportRequest(SupportRequestForm supportDetails);
    }
}
