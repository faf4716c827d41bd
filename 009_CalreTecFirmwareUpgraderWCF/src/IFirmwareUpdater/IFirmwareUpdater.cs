namespace CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater {
    using System.ServiceModel;
    using CalreTec.FirmwareUpgrader.WCF.IRegionServices;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveFirmwareVersionRequest", WrapperNamespace="http://www.calretec.example/FirmwareUpdater/entities/2013/10/", IsWrapped=true)]
    public class SaveFirmwareVersionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.calretec.example/FirmwareUpdater/service/2013/10/", Order=0)]
        public FirmwareVersionDesignated Version;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.calretec.example/FirmwareUpdater/service/2013/10/", Order=1)]
        public RemoteStream Package;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.calretec.example/FirmwareUpdater/service/2013/10/", Order=2)]
        public ApplicationInformation ApplicationInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.calretec.example/FirmwareUpdater/service/2013/10/", Order=3)]
        public RequestAuthentication Authentication;
        
        public SaveFirmwareVersionRequest() {
        }
        
        public SaveFirmwareVersionRequest(FirmwareVersionDesignated Version, RemoteStream Package, ApplicationInformation ApplicationInfo, RequestAuthentication Authentication) {
            this.Version = Version;
            this.Package = Package;
            this.ApplicationInfo = ApplicationInfo;
            this.Authentication = Authentication;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateFirmwareVersionRequest", WrapperNamespace="http://www.calretec.example/FirmwareUpdater/entities/2013/10/", IsWrapped=true)]
    public class UpdateFirmwareVersionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.calretec.example/FirmwareUpdater/service/2013/10/", Order=0)]
        public FirmwareVersionDesignated Version;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.calretec.example/FirmwareUpdater/service/2013/10/", Order=1)]
        public RemoteStream Package;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.calretec.example/FirmwareUpdater/service/2013/10/", Order=2)]
        public ApplicationInformation ApplicationInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.calretec.example/FirmwareUpdater/service/2013/10/", Order=3)]
        public RequestAuthentication Authentication;
        
        public UpdateFirmwareVersionRequest() {
        }
        
        public UpdateFirmwareVersionRequest(FirmwareVersionDesignated Version, RemoteStream Package, ApplicationInformation ApplicationInfo, RequestAuthentication Authentication) {
            this.Version = Version;
            this.Package = Package;
            this.ApplicationInfo = ApplicationInfo;
            this.Authentication = Authentication;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class FirmwareUpdaterClient : System.ServiceModel.ClientBase<FirmwareUpdater>, FirmwareUpdater {
        
        public FirmwareUpdaterClient() {
        }
        
        public FirmwareUpdaterClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public FirmwareUpdaterClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FirmwareUpdaterClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FirmwareUpdaterClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PingResponse1 FirmwareUpdater.Ping(PingRequest1 request) {
            return base.Channel.Ping(request);
        }
        
        public PingResponse Ping(PingRequest request) {
            PingRequest1 inValue = new PingRequest1();
            inValue.request = request;
            PingResponse1 retVal = ((FirmwareUpdater)(this)).Ping(inValue);
            return retVal.PingResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PingResponse1> FirmwareUpdater.PingAsync(PingRequest1 request) {
            return base.Channel.PingAsync(request);
        }
        
        public System.Threading.Tasks.Task<PingResponse1> PingAsync(PingRequest request) {
            PingRequest1 inValue = new PingRequest1();
            inValue.request = request;
            return ((FirmwareUpdater)(this)).PingAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PingWithCredentialsResponse FirmwareUpdater.PingWithCredentials(PingWithCredentialsRequest request) {
            return base.Channel.PingWithCredentials(request);
        }
        
        public PingResponse PingWithCredentials(PingRequestWithCredentials request) {
            PingWithCredentialsRequest inValue = new PingWithCredentialsRequest();
            inValue.request = request;
            PingWithCredentialsResponse retVal = ((FirmwareUpdater)(this)).PingWithCredentials(inValue);
            return retVal.PingWithCredentialsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PingWithCredentialsResponse> FirmwareUpdater.PingWithCredentialsAsync(PingWithCredentialsRequest request) {
            return base.Channel.PingWithCredentialsAsync(request);
        }
        
        public System.Threading.Tasks.Task<PingWithCredentialsResponse> PingWithCredentialsAsync(PingRequestWithCredentials request) {
            PingWithCredentialsRequest inValue = new PingWithCredentialsRequest();
            inValue.request = request;
            return ((FirmwareUpdater)(this)).PingWithCredentialsAsync(inValue);
        }
        
        public UserRegistrationResponse RegisterUser(UserRegistrationRequest data) {
            return base.Channel.RegisterUser(data);
        }
        
        public System.Threading.Tasks.Task<UserRegistrationResponse> RegisterUserAsync(UserRegistrationRequest data) {
            return base.Channel.RegisterUserAsync(data);
        }
        
        public void UpdateUserDetails(UserUpdateRequest data) {
            base.Channel.UpdateUserDetails(data);
        }
        
        public System.Threading.Tasks.Task UpdateUserDetailsAsync(UserUpdateRequest data) {
            return base.Channel.UpdateUserDetailsAsync(data);
        }
        
        public void UnregisterUser(UnregisterUserRequest request) {
            base.Channel.UnregisterUser(request);
        }
        
        public System.Threading.Tasks.Task UnregisterUserAsync(UnregisterUserRequest request) {
            return base.Channel.UnregisterUserAsync(request);
        }
        
        public void UnregisterOtherUser(UnregisterOtherUserRequest request) {
            base.Channel.UnregisterOtherUser(request);
        }
        
        public System.Threading.Tasks.Task UnregisterOtherUserAsync(UnregisterOtherUserRequest request) {
            return base.Channel.UnregisterOtherUserAsync(request);
        }
        
        public IsUserRegisteredResponse IsUserRegistered(IsUserRegisteredRequest request) {
            return base.Channel.IsUserRegistered(request);
        }
        
        public System.Threading.Tasks.Task<IsUserRegisteredResponse> IsUserRegisteredAsync(IsUserRegisteredRequest request) {
            return base.Channel.IsUserRegisteredAsync(request);
        }
        
        public SignInResponse SignIn(SignInRequest request) {
            return base.Channel.SignIn(request);
        }
        
        public System.Threading.Tasks.Task<SignInResponse> SignInAsync(SignInRequest request) {
            return base.Channel.SignInAsync(request);
        }
        
        public void ForgetPassword(ForgetPasswordRequest request) {
            base.Channel.ForgetPassword(request);
        }
        
        public System.Threading.Tasks.Task ForgetPasswordAsync(ForgetPasswordRequest request) {
            return base.Channel.ForgetPasswordAsync(request);
        }
        
        public LatestFirmwareVersionResponse GetLatestFirmwareVersionInfo(LatestFirmwareVersionRequest request) {
            return base.Channel.GetLatestFirmwareVersionInfo(request);
        }
        
        public System.Threading.Tasks.Task<LatestFirmwareVersionResponse> GetLatestFirmwareVersionInfoAsync(LatestFirmwareVersionRequest request) {
            return base.Channel.GetLatestFirmwareVersionInfoAsync(request);
        }
        
        public FirmwareVersionConfigurationResponse GetFirmwareVersionConfiguration(FirmwareVersionConfigurationRequest request) {
            return base.Channel.GetFirmwareVersionConfiguration(request);
        }
        
        public System.Threading.Tasks.Task<FirmwareVersionConfigurationResponse> GetFirmwareVersionConfigurationAsync(FirmwareVersionConfigurationRequest request) {
            return base.Channel.GetFirmwareVersionConfigurationAsync(request);
        }
        
        public FirmwareVersionPackageBeginReadResponse FirmwareVersionPackageBeginRead(FirmwareVersionPackageBeginReadRequest request) {
            return base.Channel.FirmwareVersionPackageBeginRead(request);
        }
        
        public System.Threading.Tasks.Task<FirmwareVersionPackageBeginReadResponse> FirmwareVersionPackageBeginReadAsync(FirmwareVersionPackageBeginReadRequest request) {
            return base.Channel.FirmwareVersionPackageBeginReadAsync(request);
        }
        
        public FirmwareVersionPackageEndReadResponse FirmwareVersionPackageEndRead(FirmwareVersionPackageEndReadRequest request)
        {
            return base.Channel.FirmwareVersionPackageEndRead(request);
        }
        
        public System.Threading.Tasks.Task<FirmwareVersionPackageEndReadResponse> FirmwareVersionPackageEndReadAsync(FirmwareVersionPackageEndReadRequest request)
        {
            return base.Channel.FirmwareVersionPackageEndReadAsync(request);
        }

        public System.Collections.Generic.List<FirmwareVersionDesignated> GetFirmwareVersions(GetFirmwareVersionsRequest request) {
            return base.Channel.GetFirmwareVersions(request);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<FirmwareVersionDesignated>> GetFirmwareVersionsAsync(GetFirmwareVersionsRequest request) {
            return base.Channel.GetFirmwareVersionsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SaveFirmwareVersionResponse FirmwareUpdater.SaveFirmwareVersion(SaveFirmwareVersionRequest request) {
            return base.Channel.SaveFirmwareVersion(request);
        }
        
        public FirmwareVersionDesignated SaveFirmwareVersion(FirmwareVersionDesignated Version, RemoteStream Package, ApplicationInformation ApplicationInfo, RequestAuthentication Authentication) {
            SaveFirmwareVersionRequest inValue = new SaveFirmwareVersionRequest();
            inValue.Version = Version;
            inValue.Package = Package;
            inValue.ApplicationInfo = ApplicationInfo;
            inValue.Authentication = Authentication;
            SaveFirmwareVersionResponse retVal = ((FirmwareUpdater)(this)).SaveFirmwareVersion(inValue);
            return retVal.Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SaveFirmwareVersionResponse> FirmwareUpdater.SaveFirmwareVersionAsync(SaveFirmwareVersionRequest request) {
            return base.Channel.SaveFirmwareVersionAsync(request);
        }
        
        public System.Threading.Tasks.Task<SaveFirmwareVersionResponse> SaveFirmwareVersionAsync(FirmwareVersionDesignated Version, RemoteStream Package, ApplicationInformation ApplicationInfo, RequestAuthentication Authentication) {
            SaveFirmwareVersionRequest inValue = new SaveFirmwareVersionRequest();
            inValue.Version = Version;
            inValue.Package = Package;
            inValue.ApplicationInfo = ApplicationInfo;
            inValue.Authentication = Authentication;
            return ((FirmwareUpdater)(this)).SaveFirmwareVersionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateFirmwareVersionResponse FirmwareUpdater.UpdateFirmwareVersion(UpdateFirmwareVersionRequest request) {
            return base.Channel.UpdateFirmwareVersion(request);
        }
        
        public FirmwareVersionDesignated UpdateFirmwareVersion(FirmwareVersionDesignated Version, RemoteStream Package, ApplicationInformation ApplicationInfo, RequestAuthentication Authentication) {
            UpdateFirmwareVersionRequest inValue = new UpdateFirmwareVersionRequest();
            inValue.Version = Version;
            inValue.Package = Package;
            inValue.ApplicationInfo = ApplicationInfo;
            inValue.Authentication = Authentication;
            UpdateFirmwareVersionResponse retVal = ((FirmwareUpdater)(this)).UpdateFirmwareVersion(inValue);
            return retVal.Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateFirmwareVersionResponse> FirmwareUpdater.UpdateFirmwareVersionAsync(UpdateFirmwareVersionRequest request) {
            return base.Channel.UpdateFirmwareVersionAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateFirmwareVersionResponse> UpdateFirmwareVersionAsync(FirmwareVersionDesignated Version, RemoteStream Package, ApplicationInformation ApplicationInfo, RequestAuthentication Authentication) {
            UpdateFirmwareVersionRequest inValue = new UpdateFirmwareVersionRequest();
            inValue.Version = Version;
            inValue.Package = Package;
            inValue.ApplicationInfo = ApplicationInfo;
            inValue.Authentication = Authentication;
            return ((FirmwareUpdater)(this)).UpdateFirmwareVersionAsync(inValue);
        }

        public void DeleteFirmwareVersion(DeleteFirmwareVersionRequest request) {
            base.Channel.DeleteFirmwareVersion(request);
        }
        
        public System.Threading.Tasks.Task DeleteFirmwareVersionAsync(DeleteFirmwareVersionRequest request) {
            return base.Channel.DeleteFirmwareVersionAsync(request);
        }
        
        public DeviceRegistrationResponse RegisterDevice(DeviceRegistrationRequest request) {
            return base.Channel.RegisterDevice(request);
        }
        
        public System.Threading.Tasks.Task<DeviceRegistrationResponse> RegisterDeviceAsync(DeviceRegistrationRequest request) {
            return base.Channel.RegisterDeviceAsync(request);
        }
        
        public UpdateRegisteredDeviceResponse UpateRegisteredDevice(UpdateRegisteredDeviceRequest request) {
            return base.Channel.UpateRegisteredDevice(request);
        }
        
        public System.Threading.Tasks.Task<UpdateRegisteredDeviceResponse> UpateRegisteredDeviceAsync(UpdateRegisteredDeviceRequest request) {
            return base.Channel.UpateRegisteredDeviceAsync(request);
        }
        
        public DeviceUnregistrationResponse UnregisterDevice(DeviceUnregistrationRequest request) {
            return base.Channel.UnregisterDevice(request);
        }
        
        public System.Threading.Tasks.Task<DeviceUnregistrationResponse> UnregisterDeviceAsync(DeviceUnregistrationRequest request) {
            return base.Channel.UnregisterDeviceAsync(request);
        }
        
        public IsDeviceRegisteredResponse IsDeviceRegistered(IsDeviceRegisteredRequest request) {
            return base.Channel.IsDeviceRegistered(request);
        }
        
        public System.Threading.Tasks.Task<IsDeviceRegisteredResponse> IsDeviceRegisteredAsync(IsDeviceRegisteredRequest request) {
            return base.Channel.IsDeviceRegisteredAsync(request);
        }
        
        public void UpdateDeviceStatus(UpdateDeviceStatusRequest request) {
            base.Channel.UpdateDeviceStatus(request);
        }
        
        public System.Threading.Tasks.Task UpdateDeviceStatusAsync(UpdateDeviceStatusRequest request) {
            return base.Channel.UpdateDeviceStatusAsync(request);
        }
        
        public SerialNumbersResponse GetSerialNumbers(SerialNumbersRequest request) {
            return base.Channel.GetSerialNumbers(request);
        }
        
        public System.Threading.Tasks.Task<SerialNumbersResponse> GetSerialNumbersAsync(SerialNumbersRequest request) {
            return base.Channel.GetSerialNumbersAsync(request);
        }
        
        public TotalSerialNumbersResponse GetTotalSerialNumbers(FillterSerialNumbersRequest request) {
            return base.Channel.GetTotalSerialNumbers(request);
        }
        
        public System.Threading.Tasks.Task<TotalSerialNumbersResponse> GetTotalSerialNumbersAsync(FillterSerialNumbersRequest request) {
            return base.Channel.GetTotalSerialNumbersAsync(request);
        }
        
        public LatestLicenseResponse GetLicense(LatestLicenseRequest request) {
            return base.Channel.GetLicense(request);
        }
        
        public System.Threading.Tasks.Task<LatestLicenseResponse> GetLicenseAsync(LatestLicenseRequest request) {
            return base.Channel.GetLicenseAsync(request);
        }
        
        public bool UpdateLicense(UpdateLicenseRequest request) {
            return base.Channel.UpdateLicense(request);
        }
        
        public System.Threading.Tasks.Task<bool> UpdateLicenseAsync(UpdateLicenseRequest request) {
            return base.Channel.UpdateLicenseAsync(request);
        }
        
        public LatestLicenseResponse GetLicenseInfo(LicenseInfoRequest request) {
            return base.Channel.GetLicenseInfo(request);
        }
        
        public System.Threading.Tasks.Task<LatestLicenseResponse> GetLicenseInfoAsync(LicenseInfoRequest request) {
            return base.Channel.GetLicenseInfoAsync(request);
        }
        
        public DeviceLicenseStatusResponse GetDeviceLicenseStatus(LicenseInfoRequest request) {
            return base.Channel.GetDeviceLicenseStatus(request);
        }
        
        public System.Threading.Tasks.Task<DeviceLicenseStatusResponse> GetDeviceLicenseStatusAsync(LicenseInfoRequest request) {
            return base.Channel.GetDeviceLicenseStatusAsync(request);
        }
        
        public ApplicationInstanceRegistrationResponse RegisterApplicationInstance(ApplicationInstanceRegistrationRequest request) {
            return base.Channel.RegisterApplicationInstance(request);
        }
        
        public System.Threading.Tasks.Task<ApplicationInstanceRegistrationResponse> RegisterApplicationInstanceAsync(ApplicationInstanceRegistrationRequest request) {
            return base.Channel.RegisterApplicationInstanceAsync(request);
        }
        
        public ApplicationInstanceUnregistrationResponse UnregisterApplicationInstance(ApplicationInstanceUnregistrationRequest request) {
            return base.Channel.UnregisterApplicationInstance(request);
        }
        
        public System.Threading.Tasks.Task<ApplicationInstanceUnregistrationResponse> UnregisterApplicationInstanceAsync(ApplicationInstanceUnregistrationRequest request) {
            return base.Channel.UnregisterApplicationInstanceAsync(request);
        }
        
        public IsApplicationInstanceRegisteredResponse IsApplicationInstanceRegistered(IsApplicationInstanceRegisteredRequest request) {
            return base.Channel.IsApplicationInstanceRegistered(request);
        }
        
        public System.Threading.Tasks.Task<IsApplicationInstanceRegisteredResponse> IsApplicationInstanceRegisteredAsync(IsApplicationInstanceRegisteredRequest request) {
            return base.Channel.IsApplicationInstanceRegisteredAsync(request);
        }
        
        public SupportResponse AddSupportRequest(SupportRequest request) {
            return base.Channel.AddSupportRequest(request);
        }
        
        public System.Threading.Tasks.Task<SupportResponse> AddSupportRequestAsync(SupportRequest request) {
            return base.Channel.AddSupportRequestAsync(request);
        }
    }
}
