using AutoMapper;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.FirmwareUpgrader.Types.Device;
using CalreTec.FirmwareUpgrader.Types.Firmware;
using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;
using CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater;
using CalreTec.FirmwareUpgrader.WCF.IRegionServices;
using CalreTec.Platforms.Device;
using CalreTec.Platforms.Device.Properties;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FirmwareVersionDesignated = CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionDesignated;
using FirmwareVersionInfo = CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionInfo;
using SimplePersonDetails = CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms.SimplePersonDetails;
using SimpleAddress = CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms.SimpleAddress;
using SignInDetails = CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms.SignInDetails;
using DeviceStatusInfo = CalreTec.FirmwareUpgrader.Types.Device.DeviceStatusInfo;
using LicenseInfo = CalreTec.FirmwareUpgrader.Types.Device.LicenseInfo;
using DeviceInformation = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.DeviceInformation;

namespace CalreTec.FirmwareUpgrader.WCF.IUpdater
{
    /// <summary>
    /// This Updater is use only for test
    /// </summary>
    public class UpdaterTest : IUpdaterModel, IDisposable, ICloneable
    {
        // Dependencies =============================================================================
        private readonly IMapper _mapper;
        private IProgramConfigurationFactory _configurationFactory;
        private readonly ILogger<UpdaterModel> _logger;
        public FirmwareUpdaterClient UpdaterClient { get; private set; }
        public RegionServicesClient RegionClient { get; private set; }
        public ApplicationInformation ApplicationInfo { get; }

        public RequestAuthentication Authentication { get; private set; }


        /// <summary>
        /// Initializes the service and open the communication channel with the server.
        /// </summary>
        public UpdaterTest(CalreTec.Types.Application.IApplicationInformation applicationInfo,
            IProgramConfigurationFactory configurationFactory, FirmwareUpdaterClient updaterClient, RegionServicesClient regionServices,
            CalreTec.Types.Authentication.IRequestAuthentication authentication = null)
        {
            _mapper = TypeMapper.InitializeMapper();

            ApplicationInfo = _mapper.Map<ApplicationInformation>(applicationInfo);
            Authentication = _mapper.Map<RequestAuthentication>(authentication);
            _configurationFactory = configurationFactory;

            UpdaterClient = updaterClient;
            RegionClient = regionServices;

            // Open the communication channel with the server.
            UpdaterClient.Open();
            RegionClient.Open();
        }

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~UpdaterTest()
        {
            Dispose(false);

        }
        //  =============================================================================
        #endregion

        #region ICloneable
        public object Clone()
        {
            throw new NotSupportedException();
        }
        //  =============================================================================
        #endregion

        // =============================================================================
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Free other state (managed objects).
            }
            if (UpdaterClient != null)
            {
                UpdaterClient = null;
            }
            if (RegionClient != null)
            {
                RegionClient = null;
            }
        }

        /// <summary>
        /// Sets the authentication tokens to be used with the service client.
        /// </summary>
        public void SetAuthentication(CalreTec.Types.Authentication.RequestAuthentication authentication)
        {
            Authentication = _mapper.Map<RequestAuthentication>(authentication);
        }



        public Task<bool> Ping()
        {
            return Task.FromResult(true);
        }

        public Task<FirmwareVersionDesignated> UpdateFirmwareVersion(FirmwareVersionDesignated version,
            IO.WCF.RemoteStream stream )
        {
            return null;
        }

    

        public Task<int> RegisterUser(RegistrationForm userInfo)
        {
            return Task.FromResult(-1);
        }


        public Task UnregisterUser(CalreTec.Types.Authentication.RequestAuthentication authentication)

        {
            return Task.CompletedTask;
        }

        public Task UnregisterUser(string userName = null)

        {
            return Task.CompletedTask;
        }

        public Task UpdateUserDetails(RegistrationForm userInfo)

        {
            CheckParamsValidity(userInfo.Username, null, false, false);
            return Task.CompletedTask;
        }

        public Task<SimplePersonDetails> SignIn(SignInDetails signInInfo)
        {
            var person = new SimplePersonDetails()
            {
                Email = "jane.doe@mail.example",
                FirstName = "Jane",
                LastName = "Doe",
                MiddleName = "---",
                Password = "<PASSWORD_HASH>",
                PhoneNumber = 5550100,
                Username = "jane.doe@mail.example",
                  Address = new SimpleAddress
                  {
                      City = "Springfield",
                      Country = new Localization.CRegionInfo { Id = 101 },
                     
                    State =  null,
                    Street = "1 Example Street",
                    ZipCode = "00000"
                }
            };

            return Task.FromResult(person);
        }

        public Task<bool> IsUserExists(string userName, CalreTec.Types.Authentication.RequestAuthentication authentication = null)
        {
            return Task.FromResult(true);
        }

        public Task ForgetPassword(string email)
        {
            return Task.CompletedTask;
        }

        public Task<FirmwareVersionInfo> GetLatestFirmwareVersionInfoAsync(IDeviceInformation deviceInfo)
        {
            return Task.FromResult(new FirmwareVersionInfo ());
        }


        public Task<FirmwareVersionPackageBeginReadStruct> FirmwareVersionPackageBeginRead(FirmwareVersionInfo versionInfo, IDeviceInformation deviceInfo)

        {
            CheckParamsValidity(Authentication.UserName, deviceInfo, true, true);
            return null;
        }

        public void FirmwareVersionPackageEndRead(IDeviceInformation deviceInfo,
            int uniqueDownloadIdentifier)
        {
            CheckParamsValidity(Authentication.UserName, deviceInfo, true, true);
        }

        public Task<IProgramConfiguration> GetFirmwareVersionConfigurationAsync(FirmwareVersionInfo versionInfo, IDeviceInformation deviceInfo)
        {
            CheckParamsValidity(Authentication.UserName, deviceInfo, true, true);
            return null;
        }



        public Task<IEnumerable<FirmwareVersionDesignated>> GetFirmwareVersionsFiltered(List<int> firmwareId, DateTime minDate, DateTime MaxDate, List<string> Firmwaretypes, List<string> Regions)
        {
            return null;
        }

        private bool IsSutableVersion(FirmwareVersionDesignated response, DateTime minDate, IEnumerable<string> firmwaretypes)
        {
            if (response.CreatedDateTime >= minDate)
                if(IsVersionOnList(response.ProductName, firmwaretypes))
                    return true;
                 return false;
        }

        /// <summary>
        /// Check if device is on list of allow devices 
        /// </summary>
        private static bool IsVersionOnList(string productName, IEnumerable<string> firmware)
        {
            var isOnList = false ;
            foreach (var version in firmware)
            {
                if (productName.StartsWith(version))
                {
                    isOnList = true;
                    break;

                }
            }
            return isOnList;

        }

        public async Task<FirmwareVersionDesignated> SaveFirmwareVersion(FirmwareVersionDesignated version, IO.WCF.RemoteStream stream)
        {
            
            var localVersion = _mapper.Map<IFirmwareUpdater.FirmwareVersionDesignated>(version);
            var localRemote = _mapper.Map<RemoteStream>(stream);
            var response = await UpdaterClient.SaveFirmwareVersionAsync(localVersion, localRemote, ApplicationInfo, Authentication);
            return _mapper.Map<FirmwareVersionDesignated>(response.Result);
        }

        public FirmwareVersionDesignated SaveFirmwareVersionSync(FirmwareVersionDesignated version, IO.WCF.RemoteStream stream)
        {
            
               var localVersion = _mapper.Map<IFirmwareUpdater.FirmwareVersionDesignated>(version);
                var localRemote = _mapper.Map<RemoteStream>(stream);
                  var response = UpdaterClient.SaveFirmwareVersion(localVersion, localRemote, ApplicationInfo, Authentication);
                    return _mapper.Map<FirmwareVersionDesignated>(response);

           
        }

        public async Task DeleteFirmwareVersion(FirmwareVersionInfo firmwareInfo)
        {
            var request = new DeleteFirmwareVersionRequest
            {
                FirmwareId = firmwareInfo.FirmwareId,
                Version = firmwareInfo.Version.ToString(),
                ApplicationInfo = ApplicationInfo, Authentication = Authentication
            };

            await UpdaterClient.DeleteFirmwareVersionAsync(request);

        }

        public async Task<int> RegisterDevice(IDeviceInformation deviceInfo)
        {
            var request = new DeviceRegistrationRequest
            {
                DeviceInfo = _mapper.Map<DeviceInformation>(deviceInfo),
                ApplicationInfo = ApplicationInfo,
                Authentication = Authentication
            };
            var response = await UpdaterClient.RegisterDeviceAsync(request);
            if (response.DeviceUniqueIdentifier == 0)
                throw new Exception("Failed register device. DeviceUniqueIdentifier can't be zero");
            return response.DeviceUniqueIdentifier;
        }

        /// <summary>
        ///  Registers or updates a device to the service, making it ready to receive platform upgradeFramework packages.
        /// </summary>
        public async Task<int> UpdateRegisteredDevice(IDeviceInformation deviceInfo)
        {
            var request = new UpdateRegisteredDeviceRequest
            {
                DeviceInfo = _mapper.Map<DeviceInformation>(deviceInfo),
                ApplicationInfo = ApplicationInfo,
                Authentication = Authentication
            };
            var response = await UpdaterClient.UpateRegisteredDeviceAsync(request);
            if (response.DeviceUniqueIdentifier == 0)
                throw new Exception("Failed update registered device. DeviceUniqueIdentifier can't be zero");
            return response.DeviceUniqueIdentifier;
        }

        /// <summary>
        /// Registers or updates a device to the service, making it ready to receive platform upgradeFramework packages.
        /// </summary>
        /// <param name="deviceInfo">All the information required to register the current device</param>
        public async Task RegisterOrUpdateDevice(IDeviceInformation deviceInfo)
        {
            if (!await IsDeviceRegistered(deviceInfo))
            {
                await RegisterDevice(deviceInfo);
            }
            else
            {
                await UpdateRegisteredDevice(deviceInfo);
            }
        }


        /// <summary>
        /// Unregisters the device from the service, making it cease to receive platform upgradeFramework packages.
        /// </summary>
        /// <param name="deviceInfo">All the information required to identify the current device, should match the information provided at registration</param>
        public async Task UnregisterDevice(IDeviceInformation deviceInfo)
        {
            var request = new FirmwareUpgrader.WCF.IFirmwareUpdater.DeviceUnregistrationRequest
            {
                SerialNumber = deviceInfo.SerialNumber,
                ApplicationInfo = ApplicationInfo,
                Authentication = Authentication
            };
            await UpdaterClient.UnregisterDeviceAsync(request);
        }

        /// <summary>
        /// Queries the service for device registration status
        /// </summary>
        public async Task<bool> IsDeviceRegistered(IDeviceInformation deviceInfo)
        {
            var request = new FirmwareUpgrader.WCF.IFirmwareUpdater.IsDeviceRegisteredRequest
            {
                SerialNumber = deviceInfo.SerialNumber,
                ApplicationInfo = ApplicationInfo,
                Authentication = Authentication
            };
            var response = await UpdaterClient.IsDeviceRegisteredAsync(request);
            return response.IsRegistered;
        }
        public Task UpdateDeviceStatus(string serialNumber, DeviceStatusInfo deviceStatusInfo)
        {
            throw new NotSupportedException();
        }

        public async Task<string> RegisterApplicationInstance(CalreTec.Types.Application.ApplicationInformation applicationInfo = null)
        {
            var request = new ApplicationInstanceRegistrationRequest
            {
                ApplicationInfo = (applicationInfo == null) ? ApplicationInfo : _mapper.Map<IFirmwareUpdater.ApplicationInformation>(applicationInfo)
            };
            var response = await UpdaterClient.RegisterApplicationInstanceAsync(request);
            if (string.IsNullOrEmpty(response.ApplicationInstanceId))
                throw new Exception("Failed register device. ApplicationInstanceId can't be null or empty");

            // We update the global application info. We would like to use it for other api functions.
            ApplicationInfo.ApplicationInstanceId = response.ApplicationInstanceId;

            return response.ApplicationInstanceId;
        }

        public async Task UnregisterApplicationInstance(CalreTec.Types.Application.ApplicationInformation applicationInfo = null)
        {
            var request = new ApplicationInstanceUnregistrationRequest
            {
                ApplicationInfo = (applicationInfo == null) ? ApplicationInfo : _mapper.Map<IFirmwareUpdater.ApplicationInformation>(applicationInfo)
            };
            await UpdaterClient.UnregisterApplicationInstanceAsync(request);
        }

        public async Task<bool> IsApplicationInstanceRegistered(CalreTec.Types.Application.ApplicationInformation applicationInfo = null)
        {
            var request = new IsApplicationInstanceRegisteredRequest
            {
                ApplicationInfo = (applicationInfo == null) ? ApplicationInfo : _mapper.Map<IFirmwareUpdater.ApplicationInformation>(applicationInfo)
            };
            var result = await UpdaterClient.IsApplicationInstanceRegisteredAsync(request);
            return result.IsRegistered;
        }

        public async Task<int> SendSupportRequest(SupportRequestForm supportDetails)
        {
            CheckParamsValidity(Authentication.UserName, null, false, false);

            var data = new SupportRequest
            {
                ApplicationInfo = _mapper.Map<ApplicationInformation>(supportDetails.ApplicationInfo),
                DeviceInfo = _mapper.Map<DeviceInformation>(supportDetails.DeviceInfo),
                Message = supportDetails.Message,
                SystemInformation = _mapper.Map<SystemInformation>(supportDetails.SystemInfo),
                Authentication = Authentication
            };
            var response = await UpdaterClient.AddSupportRequestAsync(data);
            return response.SupportRequestUniqueNumber;
        }




 


        /// <summary>
        /// Checks validation of input arguments
        /// </summary>
        private void CheckParamsValidity(string userName, IDeviceInformation deviceInfo, bool validateDeviceInfo, bool validateApplicationInfo)
        {
#if (!DEBUG)
            if (userName == null)
                throw new ArgumentNullException(nameof(userName));
            if (string.IsNullOrEmpty(userName))
                throw new ArgumentException("User name can't be null or empty string.");
            if (validateDeviceInfo)
            {
                if (deviceInfo == null)
                    throw new ArgumentException("Device info can't be  null.");
                if (string.IsNullOrEmpty(deviceInfo.ModelDisplayName))
                    throw new ArgumentException("ModelDisplayName can't be empty or null.");
                if (string.IsNullOrEmpty(deviceInfo.FirmwareDisplayName))
                    throw new ArgumentException("FirmwareDisplayName can't be empty or null.");
                if (string.IsNullOrEmpty(deviceInfo.SerialNumber))
                    throw new ArgumentException("Device SerialNumber can't be empty or null.");
            }
            if (validateApplicationInfo)
            {
                if (ApplicationInfo == null)
                    throw new ArgumentException("Application info can't be  null.");
                if (string.IsNullOrEmpty(ApplicationInfo.ApplicationName))
                    throw new ArgumentException("ApplicationName can't be empty or null.");
                if (ApplicationInfo.ApplicationInstanceId == null)
                    throw new ArgumentException("AppInstanceId can't null.");
            }
#endif
        }

        public Task<IDeviceLicense> GetDeviceLicense(IDeviceInformation deviceInfo, IDeviceLicense deviceLicense)
        {
            throw new NotSupportedException();
        }

        public Task<List<string>> GetSerialNumber(int offset, int pageSize, string seaarch)
        {
            throw new NotSupportedException();
        }


        public Task<bool> UpdateDeviceLicense(string serialNumber, int addCount, DateTime? expirationDateTime)
        {
            throw new NotSupportedException();
        }

        public Task<LicenseInfo> GetLicenseInfoAsync(string serialNumber)
        {
            throw new NotSupportedException();
        }

        public Task<int> GetTotalSerialNumber(string seaarch)
        {
            throw new NotSupportedException();
        }

        public Task<DeviceStatusInfo> GetDeviceLicenseStatus(string serialNumber)
        {
            throw new NotSupportedException();
        }

        // =============================================================================
    }
}
