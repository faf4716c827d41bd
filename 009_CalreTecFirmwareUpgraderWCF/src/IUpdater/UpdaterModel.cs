/*
 * Wraps the firmware-updater and region WCF clients behind one object that turns platform-side
 * types into service contract types, attaches the shared application details and credentials,
 * calls the service and writes a structured log entry for each operation. Most operations follow
 * the same steps: take a start time, optionally run CheckParamsValidity, build the request through
 * the AutoMapper instance, await the call, clear the credentials on the request object, and log a
 * NewDataContext snapshot. Shared state is ApplicationInfo, whose ApplicationInstanceId is filled
 * in by RegisterApplicationInstance, and Authentication, which SetAuthentication replaces. Both
 * clients are opened in the constructor and closed by Dispose. A caller has to set credentials and
 * an application instance id before it uses the device and firmware operations that validate them.
 */
using System;
using System.IO;
using System.ServiceModel;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using System.Threading.Tasks;
using System.Collections.Generic;
using CalreTec.Platforms.Device.Properties;
using System.Runtime.CompilerServices;
using System.Text;
using CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater;
using CalreTec.FirmwareUpgrader.WCF.IRegionServices;
using CalreTec.FirmwareUpgrader.Types.Device;
using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;
using CalreTec.FirmwareUpgrader.Types.Firmware;
using Microsoft.Extensions.Logging;
using CalreTec.Types.Authentication;
using CalreTec.FirmwareUpgrader.Configuration;
using AutoMapper;
using CalreTec.Types.Application;
using Serilog;
using Microsoft.Extensions.Logging.Abstractions;
using CalreTec.AzureStorage;
using ApplicationInformation = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.ApplicationInformation;
using RequestAuthentication = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.RequestAuthentication;
using DeviceInformation = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.DeviceInformation;
using FirmwareVersionInfo = CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionInfo;
using FirmwareVersionDesignated = CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionDesignated;
using LicenseInfo = CalreTec.FirmwareUpgrader.Types.Device.LicenseInfo;
using DeviceStatusInfo = CalreTec.FirmwareUpgrader.Types.Device.DeviceStatusInfo;
using MemoryStream = System.IO.MemoryStream;

namespace CalreTec.FirmwareUpgrader.WCF.IUpdater
{
    public class UpdaterModel : IUpdaterModel, IDisposable, ICloneable
    {
        /// <summary>
        /// Built once per instance in the constructor and used by every operation to translate
        /// between platform types and service contract types in both directions.
        /// </summary>
        private readonly IMapper _mapper;
        /// <summary>
        /// Used only by GetFirmwareVersionConfigurationAsync, to turn the configuration text
        /// returned by the service into an IProgramConfiguration.
        /// </summary>
        private readonly IProgramConfigurationFactory _configurationFactory;
        /// <summary>
        /// Created at the end of the constructor, so it is available to every operation but not
        /// while the clients are being opened.
        /// </summary>
        public readonly ILogger<UpdaterModel> Logger;
        //------------------------------
        public CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.FirmwareUpdaterClient UpdaterClient { get; private set; }
        /// <summary>
        /// Assigned and opened by the constructor, closed by Dispose(true) and set to null by
        /// either Dispose path.
        /// </summary>
        public CalreTec.FirmwareUpgrader.WCF.IRegionServices.RegionServicesClient RegionClient { get; private set; }
        /// <summary>
        /// Get-only, but the object it holds is changed in place when RegisterApplicationInstance
        /// stores the instance id the service returned. CheckParamsValidity reads it when
        /// application checks are requested.
        /// </summary>
        public ApplicationInformation ApplicationInfo { get; }
        /// <summary>
        /// The same object is attached to every authenticated request. Setting a request's
        /// Authentication to null after a call only clears that request's reference and leaves this
        /// property as it was.
        /// </summary>
        public RequestAuthentication Authentication { get; private set; }


        /// <summary>
        /// The optional authentication argument lets a model be built before the user signs in;
        /// SetAuthentication can supply credentials later.
        /// </summary>
        public UpdaterModel(CalreTec.Types.Application.IApplicationInformation applicationInfo, IProgramConfigurationFactory configurationFactory, CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.FirmwareUpdaterClient updaterClient, CalreTec.FirmwareUpgrader.WCF.IRegionServices.RegionServicesClient regionServices, CalreTec.Types.Authentication.IRequestAuthentication authentication = null)       
        {
            // Each UpdaterModel builds its own mapper, so the mapping setup runs again for every
            // new instance.
            _mapper = TypeMapper.InitializeMapper();
            ApplicationInfo = _mapper.Map<ApplicationInformation>(applicationInfo);
            Authentication = _mapper.Map<RequestAuthentication>(authentication);
            _configurationFactory = configurationFactory;
            UpdaterClient = updaterClient;
            RegionClient = regionServices;
            // Both channels are opened synchronously here, so an exception from Open escapes the
            // constructor before Logger is assigned and no half-built object is returned.
            UpdaterClient.Open();
            RegionClient.Open();
            // A new LoggerFactory with the Serilog provider added, so entries written through
            // Logger go to whatever Serilog sink the process has set up globally.
            var serilogFactory = new LoggerFactory();

            serilogFactory.AddSerilog();
            Logger = serilogFactory.CreateLogger<UpdaterModel>();
        }

        /// <summary>
        /// Runs the managed cleanup path and then suppresses the finalizer, because the clients are
        /// already closed and the finalizer would have nothing left to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, so the WCF clients are not closed from the finalizer thread,
        /// where they may already have been finalized. Only the references are cleared.
        /// </summary>
        ~UpdaterModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Always throws NotImplementedException, so any caller that clones through ICloneable gets
        /// that exception.
        /// </summary>
        public object Clone()
        {
            throw new NotImplementedException();
        }


        public object NewDataContext(DateTime startTime, Object request, Object response)
        {
            var contextData = new
            {
                ElapsedMilliseconds = (int)DateTime.Now.Subtract(startTime).TotalMilliseconds,
                RequestMessage = request,
                ResponseMessage = response
            };
            return contextData;
        }

        /// <summary>
        /// Closes the clients only when disposing is true, but clears both references on either
        /// path. After disposal, any operation that reaches UpdaterClient throws
        /// NullReferenceException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                CloseClient(UpdaterClient);
                CloseClient(RegionClient);
            }

            if (UpdaterClient != null) UpdaterClient = null;
            if (RegionClient != null) RegionClient = null;
        }

        /// <summary>
        /// A null client is ignored. Other exception types than the two caught here pass to the
        /// caller.
        /// </summary>
        private static void CloseClient(ICommunicationObject client)
        {
            if (client == null) return;
            try
            {
                // A faulted channel cannot be closed gracefully, so it is aborted. Close on a
                // healthy channel can still throw CommunicationException or TimeoutException, and
                // the catch blocks abort the channel so its resources are released anyway.
                if (client.State == CommunicationState.Faulted) client.Abort();
                else client.Close();
            }
            catch (CommunicationException) { client.Abort(); }
            catch (TimeoutException) { client.Abort(); }
        }


        /// <summary>
        /// Replaces the credentials used by every later call. Calls already in flight keep the
        /// object they were given when their request was built.
        /// </summary>
        public void SetAuthentication(CalreTec.Types.Authentication.RequestAuthentication authentication)
        {
            Authentication = _mapper.Map<RequestAuthentication>(authentication);
        }




        /// <summary>
        /// Ping Updater host.
        /// </summary>
        /// <returns> Task{bool}</returns>
        public async Task<bool> Ping()
        {
            // Uses the credential ping only when application details exist and the user name has a
            // non-whitespace character. A name of "  " or a null Authentication falls through to
            // the anonymous ping.
            if (ApplicationInfo != null && !string.IsNullOrWhiteSpace(Authentication?.UserName))
                return await PingWithCredentials();

            // The result is true whenever a response object comes back. A failed call throws
            // instead of returning false.
            var response = await UpdaterClient.PingAsync(new PingRequest());
            return response != null;
        }

        /// <summary>
        /// Pings the server with Credentials.
        /// </summary>
        /// <returns>Task</returns>
        protected async Task<bool> PingWithCredentials()
        {
            // Sends the stored application details and credentials together, so the service can
            // check them as well as answer.
            var request = new PingRequestWithCredentials { ApplicationInfo = ApplicationInfo, Authentication = Authentication };
            var response = await UpdaterClient.PingWithCredentialsAsync(request);
            return response != null;
        }


        /// <summary>
        /// Registers the user to the FirmwareUpdater service and returns user unique identifier.
        /// </summary>
        /// <param name="userInfo">The UserDetails.</param>
        public async Task<int> RegisterUser(RegistrationForm userInfo)
        {
            // Needs no credentials and runs no parameter checks, since the user does not exist
            // yet. The whole registration request, contact details included, is written to the log
            // with the result.
            var startTime = DateTime.Now;

            var data = new UserRegistrationRequest
            {
                ContactDetails = _mapper.Map<CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.SimplePersonDetails>(userInfo),
                ApplicationInfo = ApplicationInfo
            };

            var result = await UpdaterClient.RegisterUserAsync(data);

            var contextData = NewDataContext(startTime, data, result);
            Logger.LogInformation("Register User: {@ContextData}", contextData);

            return result.UserUniqueIdentifier;
        }

        
        /// <summary>
        /// Uses the credentials passed in, mapped to the contract type, instead of the stored
        /// Authentication, so it can act for a user other than the one currently set.
        /// </summary>
        public async Task UnregisterUser(CalreTec.Types.Authentication.RequestAuthentication authentication)
        {
            var startTime = DateTime.Now;

            var request = new UnregisterUserRequest
            {
                ApplicationInfo = ApplicationInfo,
                Authentication = _mapper.Map<RequestAuthentication>(authentication)
            };

            await UpdaterClient.UnregisterUserAsync(request);

            // Cleared after the call, because the service needs the credentials, and before
            // logging, so they are not serialized into the log entry. Most of the methods below
            // repeat this order.
            request.Authentication = null;

            var contextData = NewDataContext(startTime, request, null);
            Logger.LogInformation("Unregister User: {@ContextData}", contextData);

        }

        
        /// <summary>
        /// Calls the separate UnregisterOtherUser operation with the stored credentials. The
        /// default null userName is passed to the service unchanged.
        /// </summary>
        public async Task UnregisterUser(string userName = null)
        {
            var startTime = DateTime.Now;

            var request = new UnregisterOtherUserRequest
            {
                UserName = userName,
                ApplicationInfo = ApplicationInfo,
                Authentication = Authentication
            };

            await UpdaterClient.UnregisterOtherUserAsync(request);

            request.Authentication = null;

            var contextData = NewDataContext(startTime, request, null);
            Logger.LogInformation("Unregister User: {@ContextData}", contextData);
        }

        
        public async Task UpdateUserDetails(RegistrationForm userInfo)
        {
            var startTime = DateTime.Now;

            // Only the form's Username is checked; device and application checks are skipped. A
            // null userInfo fails here with NullReferenceException before any validation message.
            CheckParamsValidity(userInfo.Username, null, false, false);

            var data = new UserUpdateRequest
            {
                ContactDetails = _mapper.Map<CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.SimplePersonDetails>(userInfo),
                ApplicationInfo = ApplicationInfo,
                Authentication = Authentication
            };

            await UpdaterClient.UpdateUserDetailsAsync(data);

            data.Authentication = null;

            var contextData = NewDataContext(startTime, data, null);
            Logger.LogInformation("Update User Details: {@ContextData}", contextData);
        }

        
        /// <summary>
        /// Does not store the returned details or change Authentication, so a caller that wants
        /// later calls to use the new identity has to call SetAuthentication itself.
        /// </summary>
        public async Task<CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms.SimplePersonDetails> SignIn(CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms.SignInDetails signInInfo)
        {
            var startTime = DateTime.Now;

            CheckParamsValidity(signInInfo.UserName, null, false, false);

            var request = new SignInRequest { SignInData = _mapper.Map<CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.SignInDetails>(signInInfo), ApplicationInfo = ApplicationInfo };

            // ConfigureAwait(false) lets the rest of the method run on a pool thread. The code
            // after it touches no UI or synchronization-context state.
            var response = await UpdaterClient.SignInAsync(request).ConfigureAwait(false);
            var result = _mapper.Map<CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms.SimplePersonDetails>(response.CustomerDetails);

            // The sign-in data is removed from the request before it is logged, and only the
            // returned user name is logged as the response.
            request.SignInData = null;
            var contextData = NewDataContext(startTime, request, result.Username);
            Logger.LogInformation("Sign In: {@ContextData}", contextData);

            return result;
        }

        
        public async Task<bool> IsUserExists(string userName, CalreTec.Types.Authentication.RequestAuthentication authentication = null)
        {
            var startTime = DateTime.Now;

            CheckParamsValidity(userName, null, false, false);

            // Explicit credentials, when given, take priority over the stored Authentication, and
            // only for this one call.
            var auth = authentication == null ? Authentication : _mapper.Map<RequestAuthentication>(authentication);

            var request = new IsUserRegisteredRequest
            {
                UserName = userName,
                Authentication = auth,
                ApplicationInfo = ApplicationInfo
            };

            var result = await UpdaterClient.IsUserRegisteredAsync(request);

            request.Authentication = null;
            var contextData = NewDataContext(startTime, request, result);
            Logger.LogInformation("Is User Exists: {@ContextData}", contextData);

            return result.IsRegistered;
        }

        
        /// <summary>
        /// Sends only the email address, with no application details or credentials, so it can be
        /// used before sign-in. The email is included in the log entry.
        /// </summary>
        public async Task ForgetPassword(string email)
        {
            var startTime = DateTime.Now;

            var request = new ForgetPasswordRequest
            {
                Email = email
            };
            await UpdaterClient.ForgetPasswordAsync(request);

            var contextData = NewDataContext(startTime, request, null);
            Logger.LogInformation("Forget Password: {@ContextData}", contextData);
        }



        
        /// <summary>
        /// Preconditions: Authentication must not be null, since its UserName is read before
        /// validation runs. The device needs model, firmware and serial values, and ApplicationInfo
        /// needs a name and an instance id.
        /// </summary>
        public async Task<FirmwareVersionInfo> GetLatestFirmwareVersionInfoAsync(CalreTec.Platforms.Device.IDeviceInformation deviceInfo)
        {
            var startTime = DateTime.Now;

            CheckParamsValidity(Authentication.UserName, deviceInfo, true, true);

            var request = new LatestFirmwareVersionRequest
            {
                DeviceInfo = _mapper.Map<DeviceInformation>(deviceInfo),
                ApplicationInfo = ApplicationInfo,
                Authentication = Authentication
            };

            var response = await UpdaterClient.GetLatestFirmwareVersionInfoAsync(request);
            // The contract's version info is mapped back to the platform FirmwareVersionInfo that
            // callers work with.
            var result = _mapper.Map<FirmwareVersionInfo>(response.VersionInfo);

            request.Authentication = null;

            var contextData = NewDataContext(startTime, request, result);
            Logger.LogInformation("Get Latest Firmware Version Info: {@ContextData}", contextData);

            return result;
        }

        
        /// <summary>
        /// Starts a package download. The service returns a download id and a blob SAS URI, and the
        /// package bytes are then fetched from blob storage. The id in the result is the one
        /// FirmwareVersionPackageEndRead expects later.
        /// </summary>
        public async Task<FirmwareVersionPackageBeginReadStruct> FirmwareVersionPackageBeginRead(FirmwareVersionInfo versionInfo, CalreTec.Platforms.Device.IDeviceInformation deviceInfo)
        {
            var startTime = DateTime.Now;

            CheckParamsValidity(Authentication.UserName, deviceInfo, true, true);

            var request = new FirmwareVersionPackageBeginReadRequest
            {
                Authentication = Authentication,
                ApplicationInfo = ApplicationInfo,
                DeviceInfo = _mapper.Map<DeviceInformation>(deviceInfo),
                VersionInfo = _mapper.Map<CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.FirmwareVersionInfo>(versionInfo)
            };

            // This service call is synchronous and blocks the calling thread even though the
            // method is async. Only the blob download below is awaited.
            var response = UpdaterClient.FirmwareVersionPackageBeginRead(request);

            request.Authentication = null;
            // The identifier is nullable, and both null and zero count as no download being
            // granted. The attempt is logged and ArgumentException is thrown, so no blob request
            // is made.
            if (response.UniqueDownloadIdentifier == null || response.UniqueDownloadIdentifier == 0)
            {
                var err = NewDataContext(startTime, request, response.UniqueDownloadIdentifier);
                Logger.LogInformation("Firmware Version Package Begin Read: {@ContextData}", err);

                throw new ArgumentException("uniqueDownloadIdentifier is null or zero.");
            }

            var uniqueDownloadIdentifier = response.UniqueDownloadIdentifier.Value;
            var BlobSasUri = response.BlobSasUri;
            
            // The package is read in full into a MemoryStream taken from the SAS URI and handed to
            // the caller inside the result. Nothing in this method disposes it.
            MemoryStream stream = await Blob.DownloadBlob(BlobSasUri);
            var result = new FirmwareVersionPackageBeginReadStruct(response.Name, stream, uniqueDownloadIdentifier);

            var contextData = NewDataContext(startTime, request, result);
            Logger.LogInformation("Firmware Version Package Begin Read: {@ContextData}", contextData);

            return result;
        }

        
        /// <summary>
        /// Ends the download that FirmwareVersionPackageBeginRead started and is called with the
        /// identifier from that result. The call to the service is synchronous.
        /// </summary>
        public void FirmwareVersionPackageEndRead(CalreTec.Platforms.Device.IDeviceInformation deviceInfo, int uniqueDownloadIdentifier)
        {
            var startTime = DateTime.Now;

            CheckParamsValidity(Authentication.UserName, deviceInfo, true, true);

            // A zero identifier is rejected locally and logged as an error before any request is
            // built, so the service never sees it.
            if (uniqueDownloadIdentifier == 0)
            {
                var err = NewDataContext(startTime, deviceInfo, uniqueDownloadIdentifier);
                Logger.LogError("Firmware Version Package End Read: {@ContextData}", err);

                throw new ArgumentException("uniqueDownloadIdentifier can't be zero.");
            }

            var request = new FirmwareVersionPackageEndReadRequest
            {
                ApplicationInfo = ApplicationInfo,
                DeviceInfo = _mapper.Map<DeviceInformation>(deviceInfo),
                UniqueDownloadIdentifier = uniqueDownloadIdentifier,
                Authentication = Authentication
            };

            // The end-read response is logged but not returned, so the method gives the caller no
            // success or failure value other than an exception.
            var response = UpdaterClient.FirmwareVersionPackageEndRead(request);

            request.Authentication = null;
            var contextData = NewDataContext(startTime, request, response);
            Logger.LogInformation("Firmware Version Package End Read: {@ContextData}", contextData);
        }

       
        /// <summary>
        /// Fetches the configuration for a firmware version as text and parses it through the
        /// configuration factory. Before parsing, it points the static
        /// ProgramConfiguration.ConfigurationFilePath at the local package folder for that version.
        /// </summary>
        public async Task<IProgramConfiguration> GetFirmwareVersionConfigurationAsync(FirmwareVersionInfo versionInfo, CalreTec.Platforms.Device.IDeviceInformation deviceInfo)
        {
            var startTime = DateTime.Now;

            CheckParamsValidity(Authentication.UserName, deviceInfo, true, true);

            var request = new FirmwareVersionConfigurationRequest
            {
                ApplicationInfo = ApplicationInfo,
                DeviceInfo = _mapper.Map<DeviceInformation>(deviceInfo),
                VersionInfo = _mapper.Map<CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.FirmwareVersionInfo>(versionInfo),
                Authentication = Authentication
            };

            var response = await UpdaterClient.GetFirmwareVersionConfigurationAsync(request);

            // FirmwareId is cast directly to the FirmwareType enum. An id with no named member
            // prints as its number in the path built below.
            CalreTec.Platforms.CalreTecFirmware.FirmwareType firmwareType = (CalreTec.Platforms.CalreTecFirmware.FirmwareType)versionInfo.FirmwareId;
            request.Authentication = null;

            // The path is the expanded packages location, the firmware type name with dots
            // replaced by underscores, an underscore, the version string and then \CFU.cfu. With a
            // location of C:\Pkgs\, type Alpha and version 1.2.3 it is
            // C:\Pkgs\Alpha_1.2.3\CFU.cfu. No separator is added after the location, so it must
            // end with a backslash. The static is shared by every instance.
            ProgramConfiguration.ConfigurationFilePath = System.Environment.ExpandEnvironmentVariables(ProgramConfiguration.FirmwarePackagesLocation) + firmwareType.ToString().Replace(".","_") + "_" + request.VersionInfo.VersionString + "\\CFU.cfu";

            // The configuration text is encoded as UTF-8 bytes because the factory loads from
            // bytes.
            var cfg = _configurationFactory.Load(Encoding.UTF8.GetBytes(response.ConfigurationData));

            // The log entry holds the version info and the full configuration text, not the
            // request, so credentials are not included.
            var contextData = NewDataContext(startTime, request.VersionInfo, response.ConfigurationData);
            Logger.LogInformation("Get Firmware Version Configuration: {@ContextData}", contextData);

            return cfg;
        }

        
        /// <summary>
        /// Filter lists and date bounds go to the service unchanged and are not checked here. The
        /// whole response object is mapped to an array of designated versions.
        /// </summary>
        public async Task<IEnumerable<CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionDesignated>> GetFirmwareVersionsFiltered(List<int> firmwareId, DateTime minDate, DateTime maxDate, List<String> firmwaretypes, List<String> regions)
        {
            var startTime = DateTime.Now;

            var request = new GetFirmwareVersionsRequest
            {
                Authentication = Authentication,
                FirmwareId = firmwareId,
                ApplicationInfo = ApplicationInfo,
                MinDate = minDate,
                MaxDate = maxDate,
                FirmwareTypes = firmwaretypes,
                Regions = regions
            };

            var response = await UpdaterClient.GetFirmwareVersionsAsync(request);
            var result = _mapper.Map<FirmwareVersionDesignated[]>(response);

            request.Authentication = null;

            var contextData = NewDataContext(startTime, request, result);
            Logger.LogInformation("Get Firmware Versions Filtered: {@ContextData}", contextData);

            return result;
        }

        
        /// <summary>
        /// The service call takes the version, package stream, application details and credentials
        /// as separate arguments. The log records the caller's version object and the mapped
        /// result, not the credentials.
        /// </summary>
        public async Task<CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionDesignated> SaveFirmwareVersion(CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionDesignated version, CalreTec.IO.WCF.RemoteStream stream)
        {
            var startTime = DateTime.Now;

            var localVersion = _mapper.Map<CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.FirmwareVersionDesignated>(version);
            var localRemote = _mapper.Map<CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.RemoteStream>(stream);

            var response = await UpdaterClient.SaveFirmwareVersionAsync(localVersion, localRemote, ApplicationInfo, Authentication);
            var result = _mapper.Map<CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionDesignated>(response.Result);

            var contextData = NewDataContext(startTime, version, result);
            Logger.LogInformation("Save Firmware Version: {@ContextData}", contextData);

            return result;
        }
        
        /// <summary>
        /// The request object is built only for the log entry; the service is called with separate
        /// arguments.
        /// </summary>
        public async Task<CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionDesignated>  UpdateFirmwareVersion(CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionDesignated version, CalreTec.IO.WCF.RemoteStream stream)
        {
            var startTime = DateTime.Now;
            var localVersion = _mapper.Map<CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.FirmwareVersionDesignated>(version);
            var localRemote = _mapper.Map<CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.RemoteStream>(stream);

            var request = new UpdateFirmwareVersionRequest
            {
                Version = localVersion,
                Package = localRemote,
                ApplicationInfo = ApplicationInfo,
                Authentication = Authentication
            };

            // Any exception from the call or the mapping is caught and logged, and the method then
            // returns null, so callers must check for a null result instead of catching
            // exceptions.
            try
            {
                var response = await UpdaterClient.UpdateFirmwareVersionAsync(localVersion, localRemote, ApplicationInfo, Authentication);
                var result = _mapper.Map<CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionDesignated>(response.Result);

                request.Authentication = null;

                var contextData = NewDataContext(startTime, request, result);
                Logger.LogInformation("Update Firmware Version: {@ContextData}", contextData);
                return result;
            }
            catch (Exception e)
            {
                Logger.LogError("Update Firmware Version: {@Exception}", e);
            }

            // The failure path also clears the credentials before logging, the same as the success
            // path.
            request.Authentication = null;

            var contextData_1 = NewDataContext(startTime, request, null);
            Logger.LogInformation("Update Firmware Version: {@ContextData}", contextData_1);
            return null;
        }

        
        /// <summary>
        /// Blocking version of SaveFirmwareVersion. The synchronous client call returns the
        /// contract object directly, so the response itself is mapped instead of a Result property.
        /// </summary>
        public CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionDesignated SaveFirmwareVersionSync(CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionDesignated version, CalreTec.IO.WCF.RemoteStream stream)
        {
            var startTime = DateTime.Now;

            var localVersion = _mapper.Map<CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.FirmwareVersionDesignated>(version);
            var localRemote = _mapper.Map<CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.RemoteStream>(stream);
            var response = UpdaterClient.SaveFirmwareVersion(localVersion, localRemote, ApplicationInfo, Authentication);

            var result = _mapper.Map<CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionDesignated>(response);

            var contextData = NewDataContext(startTime, version, result);
            Logger.LogInformation("Save Firmware Version Sync: {@ContextData}", contextData);

            return result;
        }

        
        /// <summary>
        /// The version goes to the service as the string form of firmwareInfo.Version, so the
        /// server must parse that same format.
        /// </summary>
        public async Task DeleteFirmwareVersion(FirmwareVersionInfo firmwareInfo)
        {
            var startTime = DateTime.Now;

            var request = new DeleteFirmwareVersionRequest
            {
                FirmwareId = firmwareInfo.FirmwareId,
                Version = firmwareInfo.Version.ToString(),
                ApplicationInfo = ApplicationInfo,
                Authentication = Authentication
            };

            await UpdaterClient.DeleteFirmwareVersionAsync(request);

            request.Authentication = null;

            // Nothing comes back from the delete, so a fixed message stands in as the response in
            // the log entry.
            var contextData = NewDataContext(startTime, request, "Delete Firmware Version Finished");
            Logger.LogInformation("Delete Firmware Version: {@ContextData}", contextData);

        }


        public async Task<int> RegisterDevice(CalreTec.Platforms.Device.IDeviceInformation deviceInfo)
        {
            var startTime = DateTime.Now;

            var request = new DeviceRegistrationRequest
            {
                DeviceInfo = _mapper.Map<DeviceInformation>(deviceInfo),
                ApplicationInfo = ApplicationInfo,
                Authentication = Authentication
            };

            var response = await UpdaterClient.RegisterDeviceAsync(request);

            request.Authentication = null;

            // A zero device id counts as failure. The attempt is logged and a plain Exception is
            // thrown, so callers never receive 0.
            if (response.DeviceUniqueIdentifier == 0)
            {
                var errorcontextData = NewDataContext(startTime, request, response.DeviceUniqueIdentifier);
                Logger.LogInformation("Failed register device. DeviceUniqueIdentifier can't be zero: {@ContextData}", errorcontextData);
                throw new Exception("Failed register device. DeviceUniqueIdentifier can't be zero");
            }

            var contextData = NewDataContext(startTime, request, response.DeviceUniqueIdentifier);
            Logger.LogInformation("Register Device: {@ContextData}", contextData);

            return response.DeviceUniqueIdentifier;
        }

        
        /// <summary>
        /// Same contract as RegisterDevice but for a device already known to the service. A zero id
        /// again throws after logging.
        /// </summary>
        public async Task<int> UpdateRegisteredDevice(CalreTec.Platforms.Device.IDeviceInformation deviceInfo)
        {
            var startTime = DateTime.Now;
            
            var request = new UpdateRegisteredDeviceRequest
            {
                DeviceInfo = _mapper.Map<DeviceInformation>(deviceInfo),
                ApplicationInfo = ApplicationInfo,
                Authentication = Authentication
            };
            
            var response = await UpdaterClient.UpateRegisteredDeviceAsync(request); ;

            request.Authentication = null;

            if (response.DeviceUniqueIdentifier == 0)
            {
                var errorcontextData = NewDataContext(startTime, request, response);
                Logger.LogInformation("Failed update registered device. DeviceUniqueIdentifier can't be zero: {@ContextData}", errorcontextData);
                throw new Exception("Failed update registered device. DeviceUniqueIdentifier can't be zero");
            }

            var contextData = NewDataContext(startTime, request, response);
            Logger.LogInformation("Update Registered Device: {@ContextData}", contextData);

            return response.DeviceUniqueIdentifier;
        }


        /// <summary>
        /// Makes two service calls: the registration check, then either RegisterDevice or
        /// UpdateRegisteredDevice. The device id from either branch is logged but not returned, and
        /// exceptions from either branch pass to the caller.
        /// </summary>
        public async Task RegisterOrUpdateDevice(CalreTec.Platforms.Device.IDeviceInformation deviceInfo)
        {
            var startTime = DateTime.Now;

            if (!await IsDeviceRegistered(deviceInfo))
            {
                var result = await RegisterDevice(deviceInfo);

                var contextData = NewDataContext(startTime, deviceInfo, result);
                Logger.LogInformation("Register Or Update Device: {@ContextData}", contextData);
            }
            else
            {
                var result = await UpdateRegisteredDevice(deviceInfo);

                var contextData = NewDataContext(startTime, deviceInfo, result);
                Logger.LogInformation("Register Or Update Device: {@ContextData}", contextData);
            }
        }

        
        /// <summary>
        /// Identifies the device to the service by serial number alone. The response's
        /// ExtensionData is logged as the outcome.
        /// </summary>
        public async Task UnregisterDevice(CalreTec.Platforms.Device.IDeviceInformation deviceInfo)
        {
            var startTime = DateTime.Now;

            var request = new DeviceUnregistrationRequest
            {
                SerialNumber = deviceInfo.SerialNumber,
                ApplicationInfo = ApplicationInfo,
                Authentication = Authentication
            };

            var result = await UpdaterClient.UnregisterDeviceAsync(request);

            request.Authentication = null;

            var contextData = NewDataContext(startTime, request, result.ExtensionData);
            Logger.LogInformation("Unregister Device: {@ContextData}", contextData);
        }

        
        /// <summary>
        /// RegisterOrUpdateDevice uses this to choose its branch. The lookup is by serial number
        /// only.
        /// </summary>
        public async Task<bool> IsDeviceRegistered(CalreTec.Platforms.Device.IDeviceInformation deviceInfo)
        {
            var startTime = DateTime.Now;

            var request = new IsDeviceRegisteredRequest
            {
                SerialNumber = deviceInfo.SerialNumber,
                ApplicationInfo = ApplicationInfo,
                Authentication = Authentication
            };

            var response = await UpdaterClient.IsDeviceRegisteredAsync(request);

            request.Authentication = null;

            var contextData = NewDataContext(startTime, request, response.IsRegistered);
            Logger.LogInformation("Is Device Registered: {@ContextData}", contextData);

            return response.IsRegistered;
        }

        
        public async Task UpdateDeviceStatus(string serialNumber, CalreTec.FirmwareUpgrader.Types.Device.DeviceStatusInfo deviceStatusInfo)
        {
            var startTime = DateTime.Now;

            // Only CurrentMeasurementsCount is copied into the contract status object, so other
            // status fields the platform type may have are not sent.
            var devStatusInfo = new CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.DeviceStatusInfo
            {
                CurrentMeasurementsCount = deviceStatusInfo.CurrentMeasurementsCount
            };

            // Unlike most requests here, no application details are sent, only the credentials,
            // serial number and status.
            var request = new UpdateDeviceStatusRequest
            {
                Authentication = Authentication,
                SerialNumber = serialNumber,
                DeviceStatus = devStatusInfo
            };

            await UpdaterClient.UpdateDeviceStatusAsync(request);

            request.Authentication = null;

            var contextData = NewDataContext(startTime, request, null);
            Logger.LogInformation("Update Device Status: {@ContextData}", contextData);
        }

        /// <summary>
        /// Pages through serial numbers with the offset, page size and search text passed straight
        /// to the service. No credentials or application details are attached.
        /// </summary>
        public async Task<List<string>> GetSerialNumber(int offset, int pageSize, string search)
        {
            var startTime = DateTime.Now;
            var request = new SerialNumbersRequest
            {
                Offset = offset,
                PageSize = pageSize,
                Search = search
            };
            var response = await UpdaterClient.GetSerialNumbersAsync(request);
            var contextData = NewDataContext(startTime, request, response.SerialNumbers);
            Logger.LogInformation("Get Serial Number: {@ContextData}", contextData);

            return response.SerialNumbers;
        }


        /// <summary>
        /// Returns how many serial numbers match the same search text. A caller can pair it with
        /// GetSerialNumber for paging.
        /// </summary>
        public async Task<int> GetTotalSerialNumber(string search)
        {
            var startTime = DateTime.Now;
            var request = new FillterSerialNumbersRequest
            {
                Search = search
            };
            var response = await UpdaterClient.GetTotalSerialNumbersAsync(request);
            var contextData = NewDataContext(startTime, request.Search, response.TotalSerialNumbers);
            Logger.LogInformation("Get Total Serial Number: {@ContextData}", contextData);
            return response.TotalSerialNumbers;
        }

        /// <summary>
        /// A null expiration becomes default(DateTime), the minimum DateTime value, because the
        /// request field is not nullable. The bool the service returns is passed back unchanged.
        /// </summary>
        public async Task<bool> UpdateDeviceLicense(string serialNumber, int addCount, DateTime? expirationDateTime = null)
        {
            var startTime = DateTime.Now;
            var request = new UpdateLicenseRequest
            {
                SerialNumber = serialNumber,
                Authentication = Authentication,
                AddCount = addCount,
                ExpirationDateTime = expirationDateTime.GetValueOrDefault()
            };

            var result = await UpdaterClient.UpdateLicenseAsync(request);

            request.Authentication = null;

            var contextData = NewDataContext(startTime, request, result);
            Logger.LogInformation("Update Device License: {@ContextData}", contextData);

            return result;
        }

       
        public async Task<CalreTec.Platforms.Device.IDeviceLicense> GetDeviceLicense(CalreTec.Platforms.Device.IDeviceInformation deviceInfo, CalreTec.Platforms.Device.IDeviceLicense deviceLicense)
        {
            var startTime = DateTime.Now;

            // Needs the same credentials, device details and application instance id as the
            // firmware operations.
            CheckParamsValidity(Authentication.UserName, deviceInfo, true, true);

            // A direct cast, so an IDeviceLicense that is not a LicenseInfo throws
            // InvalidCastException. A null license passes and sends an empty contract license.
            var license = (LicenseInfo)deviceLicense;

            var licenseInfo = license == null ? new CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.LicenseInfo() :
               new CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.LicenseInfo
               {
                   CRC = license.CRC,
                   ExpirationDateTime = license.ExpirationDateTime,
                   MeasurementCount = license.MeasurementCount,
                   ModifiedDateTime = license.ModifiedDateTime
               };

            var request = new LatestLicenseRequest
            {
                License = licenseInfo,
                SerialNumber = deviceInfo.SerialNumber,
                Authentication = Authentication
            };

            var response = await UpdaterClient.GetLicenseAsync(request);
            CalreTec.FirmwareUpgrader.Types.Device.LicenseInfo result = null;



            
          
            
                // The result stays null only when the service returns no response object.
                // Otherwise it is rebuilt from the returned license's count, expiration, modified
                // time and CRC.
                if (response != null)
                {
                    result = new LicenseInfo(response.License.MeasurementCount, response.License.ExpirationDateTime, response.License.ModifiedDateTime, response.License.CRC);
                
            }


            request.Authentication = null;

            var contextData = NewDataContext(startTime, request, result);
            Logger.LogInformation("Get Device License: {@ContextData}", contextData);

            return result;
        }


        /// <summary>
        /// Reads license details by serial number without credentials. A null response is logged
        /// and returned as null instead of throwing.
        /// </summary>
        public async Task<LicenseInfo> GetLicenseInfoAsync(string serialNumber)
        {
            var startTime = DateTime.Now;

            var request = new LicenseInfoRequest { SerialNumber = serialNumber };
            var response = await UpdaterClient.GetLicenseInfoAsync(request);

            if (response == null)
            {
                var err = NewDataContext(startTime, request.SerialNumber, null);
                Logger.LogInformation("Get Device License Info: {@ContextData}", err);

                return null;
            }
            // Copies the four license fields one by one instead of using the mapper.
            var result = new LicenseInfo
            {
                ExpirationDateTime = response.License.ExpirationDateTime,
                MeasurementCount = response.License.MeasurementCount,
                ModifiedDateTime = response.License.ModifiedDateTime,
                CRC = response.License.CRC
            };

            var contextData = NewDataContext(startTime, request.SerialNumber, response.License);
            Logger.LogInformation("Get Device License Info: {@ContextData}", contextData);
            return result;
        }

        
        /// <summary>
        /// Sends the same serial-number request as GetLicenseInfoAsync to a different operation and
        /// keeps only the current measurement count from the device status.
        /// </summary>
        public async Task<DeviceStatusInfo> GetDeviceLicenseStatus(string serialNumber)
        {
            var startTime = DateTime.Now;

            var request = new LicenseInfoRequest { SerialNumber = serialNumber };
            var response = await UpdaterClient.GetDeviceLicenseStatusAsync(request);


            if (response == null)
            {
                var err = NewDataContext(startTime, request.SerialNumber, null);
                Logger.LogInformation("Get Device License Status: {@ContextData}", err);

                return null;
            }

            

            var result = new DeviceStatusInfo { CurrentMeasurementsCount = response.DeviceStatus.CurrentMeasurementsCount };

            var contextData = NewDataContext(startTime, request.SerialNumber, result.CurrentMeasurementsCount);
            Logger.LogInformation("Get Device License Status: {@ContextData}", contextData);

            return result;
        }

        
        /// <summary>
        /// Registers either the stored application details or the given ones, mapped. An empty
        /// instance id from the service throws a plain Exception.
        /// </summary>
        public async Task<string> RegisterApplicationInstance(CalreTec.Types.Application.ApplicationInformation applicationInfo = null)
        {
            var startTime = DateTime.Now;

            var request = new ApplicationInstanceRegistrationRequest
            {
                ApplicationInfo = applicationInfo == null ? ApplicationInfo : _mapper.Map<ApplicationInformation>(applicationInfo)
            };

            var response = await UpdaterClient.RegisterApplicationInstanceAsync(request);

            if (string.IsNullOrEmpty(response.ApplicationInstanceId))
                throw new Exception("Failed register device. ApplicationInstanceId can't be null or empty");

            // The returned id is always written onto the stored ApplicationInfo, even when
            // different application details were passed in. That meets the AppInstanceId check in
            // CheckParamsValidity for later calls.
            ApplicationInfo.ApplicationInstanceId = response.ApplicationInstanceId;

            var contextData = NewDataContext(startTime, request.ApplicationInfo, response.ApplicationInstanceId);
            Logger.LogInformation("Register Application Instance: {@ContextData}", contextData);
            return response.ApplicationInstanceId;
        }


        /// <summary>
        /// Does not clear the stored ApplicationInstanceId, so later validation still passes
        /// locally after the instance is unregistered.
        /// </summary>
        public async Task UnregisterApplicationInstance(CalreTec.Types.Application.ApplicationInformation applicationInfo = null)
        {
            var startTime = DateTime.Now;

            var request = new ApplicationInstanceUnregistrationRequest
            {
                ApplicationInfo = (applicationInfo == null) ? ApplicationInfo : _mapper.Map<ApplicationInformation>(applicationInfo)
            };

            var result = await UpdaterClient.UnregisterApplicationInstanceAsync(request);

            var contextData = NewDataContext(startTime, request.ApplicationInfo, result);
            Logger.LogInformation("Unregister Application Instance: {@ContextData}", contextData);

        }

        
        /// <summary>
        /// Checks the stored application details unless others are passed, in which case those are
        /// mapped and sent instead.
        /// </summary>
        public async Task<bool> IsApplicationInstanceRegistered(CalreTec.Types.Application.ApplicationInformation applicationInfo = null)
        {
            var startTime = DateTime.Now;

            var request = new IsApplicationInstanceRegisteredRequest
            {
                ApplicationInfo = (applicationInfo == null) ? ApplicationInfo : _mapper.Map<ApplicationInformation>(applicationInfo)
            };

            var result = await UpdaterClient.IsApplicationInstanceRegisteredAsync(request);

            var contextData = NewDataContext(startTime, request.ApplicationInfo, result.IsRegistered);
            Logger.LogInformation("Is Application Instance Registered: {@ContextData}", contextData);
            
            return result.IsRegistered;
        }

        
        /// <summary>
        /// Checks only that a user name is set. Authentication must not be null, since its UserName
        /// is read first.
        /// </summary>
        public async Task<int> SendSupportRequest(SupportRequestForm supportDetails)
        {
            var startTime = DateTime.Now;

            CheckParamsValidity(Authentication.UserName, null, false, false);

            // Application and device details come from the support form, not from the stored
            // ApplicationInfo, while the credentials are the stored ones.
            var data = new CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.SupportRequest
            {
                ApplicationInfo = _mapper.Map<CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.ApplicationInformation>(supportDetails.ApplicationInfo),
                DeviceInfo = _mapper.Map<CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.DeviceInformation>(supportDetails.DeviceInfo),
                Message = supportDetails.Message,
                SystemInformation = _mapper.Map<CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.SystemInformation>(supportDetails.SystemInfo),
                Authentication = Authentication
            };

            var response = await UpdaterClient.AddSupportRequestAsync(data);

            data.Authentication = null;

            var contextData = NewDataContext(startTime, data, response.SupportRequestUniqueNumber);
            Logger.LogInformation("Send Support Request: {@ContextData}", contextData);

            return response.SupportRequestUniqueNumber;
        }

        /// <summary>
        /// Checks the validity of the parameters.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="deviceInfo">The device information.</param>
        /// <param name="validateDeviceInfo">if set to <c>true</c> [validate device information].</param>
        /// <param name="validateApplicationInfo">if set to <c>true</c> [validate application information].</param>
        /// <exception cref="System.ArgumentNullException">userName</exception>
        /// <exception cref="System.ArgumentException">
        /// User name can't be null or empty string.
        /// or
        /// Device info can't be  null.
        /// or
        /// Application info can't be  null.
        /// or
        /// ModelDisplayName can't be empty or null.
        /// or
        /// FirmwareDisplayName can't be empty or null.
        /// or
        /// Device SerialNumber can't be empty or null.
        /// or
        /// ApplicationName can't be empty or null.
        /// or
        /// AppInstanceId can't null.
        /// </exception>
        private void CheckParamsValidity(string userName, CalreTec.Platforms.Device.IDeviceInformation deviceInfo, bool validateDeviceInfo, bool validateApplicationInfo)
        {
            // Checks run in a fixed order: user name, then device, then application, and the first
            // failing check throws. Null gives ArgumentNullException and an empty string gives
            // ArgumentException. A whitespace-only name such as "  " passes.
            if (userName == null)
                throw new System.ArgumentNullException("userName");
            if (String.IsNullOrEmpty(userName))
                throw new System.ArgumentException("User name can't be null or empty string.");

            // When device checks are off, deviceInfo is never read, so callers may pass null.
            if (validateDeviceInfo)
            {
                if (deviceInfo == null)
                    throw new System.ArgumentException("Device info can't be  null.");
                if (String.IsNullOrEmpty(deviceInfo.ModelDisplayName))
                    throw new System.ArgumentException("ModelDisplayName can't be empty or null.");
                if (String.IsNullOrEmpty(deviceInfo.FirmwareDisplayName))
                    throw new System.ArgumentException("FirmwareDisplayName can't be empty or null.");
                if (String.IsNullOrEmpty(deviceInfo.SerialNumber))
                    throw new System.ArgumentException("Device SerialNumber can't be empty or null.");
            }

            if (validateApplicationInfo)
            {
                if (ApplicationInfo == null)
                    throw new System.ArgumentException("Application info can't be  null.");
                if (String.IsNullOrEmpty(ApplicationInfo.ApplicationName))
                    throw new System.ArgumentException("ApplicationName can't be empty or null.");
                // The instance id is only tested for null, so an empty string passes this check.
                if (ApplicationInfo.ApplicationInstanceId == null)
                    throw new System.ArgumentException("AppInstanceId can't null.");
            }
        }
    }
}
