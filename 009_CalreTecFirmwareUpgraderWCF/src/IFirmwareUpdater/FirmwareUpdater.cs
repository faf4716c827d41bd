using CalreTec.IO.WCF;

namespace CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.calretec.com/FirmwareUpdater/service/2013/10/", ConfigurationName="IFirmwareUpdater.FirmwareUpdater")]
    public interface FirmwareUpdater
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiceBase/Ping", ReplyAction="http://tempuri.org/IServiceBase/PingResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://tempuri.org/IServiceBase/PingSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://tempuri.org/IServiceBase/PingReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        PingResponse1 Ping(PingRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiceBase/Ping", ReplyAction="http://tempuri.org/IServiceBase/PingResponse")]
        System.Threading.Tasks.Task<PingResponse1> PingAsync(PingRequest1 request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiceBase/PingWithCredentials", ReplyAction="http://tempuri.org/IServiceBase/PingWithCredentialsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://tempuri.org/IServiceBase/PingWithCredentialsSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://tempuri.org/IServiceBase/PingWithCredentialsReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        PingWithCredentialsResponse PingWithCredentials(PingWithCredentialsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiceBase/PingWithCredentials", ReplyAction="http://tempuri.org/IServiceBase/PingWithCredentialsResponse")]
        System.Threading.Tasks.Task<PingWithCredentialsResponse> PingWithCredentialsAsync(PingWithCredentialsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterUser", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterUserResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterUserSenderFaultD" +
            "etailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterUserReceiverF" +
            "aultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        UserRegistrationResponse RegisterUser(UserRegistrationRequest data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterUser", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterUserResp" +
            "onse")]
        System.Threading.Tasks.Task<UserRegistrationResponse> RegisterUserAsync(UserRegistrationRequest data);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateUserDetails", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateUserDetailsR" +
            "esponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateUserDetailsSend" +
            "erFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateUserDetailsRecei" +
            "verFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        void UpdateUserDetails(UserUpdateRequest data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateUserDetails", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateUserDetailsR" +
            "esponse")]
        System.Threading.Tasks.Task UpdateUserDetailsAsync(UserUpdateRequest data);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterUser", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterUser" +
            "Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterUserSenderFa" +
            "ultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterUserReceive" +
            "rFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        void UnregisterUser(UnregisterUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterUser", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterUser" +
            "Response")]
        System.Threading.Tasks.Task UnregisterUserAsync(UnregisterUserRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterOtherUser" +
            "", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterOtherU" +
            "serResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterOtherUserS" +
            "enderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterOtherUserR" +
            "eceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        void UnregisterOtherUser(UnregisterOtherUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterOtherUser" +
            "", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterOtherU" +
            "serResponse")]
        System.Threading.Tasks.Task UnregisterOtherUserAsync(UnregisterOtherUserRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsUserRegistered", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsUserRegisteredR" +
            "esponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsUserRegisteredSender" +
            "FaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsUserRegisteredRece" +
            "iverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        IsUserRegisteredResponse IsUserRegistered(IsUserRegisteredRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsUserRegistered", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsUserRegisteredR" +
            "esponse")]
        System.Threading.Tasks.Task<IsUserRegisteredResponse> IsUserRegisteredAsync(IsUserRegisteredRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/SignIn", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/SignInResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/SignInSenderFaultDetai" +
            "lFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/SignInReceiverFaul" +
            "tDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        SignInResponse SignIn(SignInRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/SignIn", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/SignInResponse" +
            "")]
        System.Threading.Tasks.Task<SignInResponse> SignInAsync(SignInRequest request);

        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/ForgetPassword")]
        void ForgetPassword(ForgetPasswordRequest request);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/ForgetPassword")]
        System.Threading.Tasks.Task ForgetPasswordAsync(ForgetPasswordRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLatestFirmwareVersionInfo", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLatestFirmwareVersion" +
            "InfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLatestFirmwareVersi" +
            "onInfoSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLatestFirmwareVersio" +
            "nInfoReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        LatestFirmwareVersionResponse GetLatestFirmwareVersionInfo(LatestFirmwareVersionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLatestFirmwareVersionInfo", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLatestFirmwareVersion" +
            "InfoResponse")]
        System.Threading.Tasks.Task<LatestFirmwareVersionResponse> GetLatestFirmwareVersionInfoAsync(LatestFirmwareVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetFirmwareVersionConfig" +
            "uration", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetFirmware" +
            "VersionConfigurationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetFirmwareVersionCon" +
            "figurationSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetFirmwareVersion" +
            "ConfigurationReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        FirmwareVersionConfigurationResponse GetFirmwareVersionConfiguration(FirmwareVersionConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetFirmwareVersionConfig" +
            "uration", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetFirmware" +
            "VersionConfigurationResponse")]
        System.Threading.Tasks.Task<FirmwareVersionConfigurationResponse> GetFirmwareVersionConfigurationAsync(FirmwareVersionConfigurationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/FirmwareVersionPackageBeg" +
            "inRead", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/FirmwareVersion" +
            "PackageBeginReadResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/FirmwareVersionPa" +
            "ckageBeginReadSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/FirmwareVersionPac" +
            "kageBeginReadReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        FirmwareVersionPackageBeginReadResponse FirmwareVersionPackageBeginRead(FirmwareVersionPackageBeginReadRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/FirmwareVersionPackageBeg" +
            "inRead", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/FirmwareVersion" +
            "PackageBeginReadResponse")]
        System.Threading.Tasks.Task<FirmwareVersionPackageBeginReadResponse> FirmwareVersionPackageBeginReadAsync(FirmwareVersionPackageBeginReadRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/FirmwareVersionPackageEnd" +
            "Read", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/FirmwareVersion" +
            "PackageEndReadResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/FirmwareVersionPa" +
            "ckageEndReadSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/FirmwareVersionPac" +
            "kageEndReadReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        FirmwareVersionPackageEndReadResponse FirmwareVersionPackageEndRead(FirmwareVersionPackageEndReadRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/FirmwareVersionPackageEnd" +
            "Read", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/FirmwareVersion" +
            "PackageEndReadResponse")]
        System.Threading.Tasks.Task<FirmwareVersionPackageEndReadResponse> FirmwareVersionPackageEndReadAsync(FirmwareVersionPackageEndReadRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetFirmwareVersions", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetFirmwareVersio" +
            "nsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetFirmwareVersionsS" +
            "enderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetFirmwareVersion" +
            "sReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        System.Collections.Generic.List<FirmwareVersionDesignated> GetFirmwareVersions(GetFirmwareVersionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetFirmwareVersions", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetFirmwareVersio" +
            "nsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<FirmwareVersionDesignated>> GetFirmwareVersionsAsync(GetFirmwareVersionsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/SaveFirmwareVersion", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/SaveFirmwareVer" +
            "sionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/SaveFirmwareVersio" +
            "nSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/SaveFirmwareVers" +
            "ionReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        SaveFirmwareVersionResponse SaveFirmwareVersion(SaveFirmwareVersionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/SaveFirmwareVersion", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/SaveFirmwareVer" +
            "sionResponse")]
        System.Threading.Tasks.Task<SaveFirmwareVersionResponse> SaveFirmwareVersionAsync(SaveFirmwareVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateFirmwareVersion" +
            "", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateFirmwareV" +
            "ersionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateFirmwareVersi" +
            "onSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateFirmwareVersio" +
            "nReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        UpdateFirmwareVersionResponse UpdateFirmwareVersion(UpdateFirmwareVersionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateFirmwareVersion" +
            "", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateFirmwareV" +
            "ersionResponse")]
        System.Threading.Tasks.Task<UpdateFirmwareVersionResponse> UpdateFirmwareVersionAsync(UpdateFirmwareVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/DeleteFirmwareVersion", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/DeleteFirmwareVe" +
            "rsionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/DeleteFirmwareVersio" +
            "nSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/DeleteFirmwareVers" +
            "ionReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        void DeleteFirmwareVersion(DeleteFirmwareVersionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/DeleteFirmwareVersion", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/DeleteFirmwareVe" +
            "rsionResponse")]
        System.Threading.Tasks.Task DeleteFirmwareVersionAsync(DeleteFirmwareVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterDevice", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterDeviceRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterDeviceSenderF" +
            "aultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterDeviceReceiv" +
            "erFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        DeviceRegistrationResponse RegisterDevice(DeviceRegistrationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterDevice", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterDeviceRes" +
            "ponse")]
        System.Threading.Tasks.Task<DeviceRegistrationResponse> RegisterDeviceAsync(DeviceRegistrationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpateRegisteredDevic" +
            "e", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpateRegisteredD" +
            "eviceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpateRegisteredDevi" +
            "ceSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpateRegisteredDev" +
            "iceReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        UpdateRegisteredDeviceResponse UpateRegisteredDevice(UpdateRegisteredDeviceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpateRegisteredDevic" +
            "e", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpateRegisteredD" +
            "eviceResponse")]
        System.Threading.Tasks.Task<UpdateRegisteredDeviceResponse> UpateRegisteredDeviceAsync(UpdateRegisteredDeviceRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterDevice", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterDeviceR" +
            "esponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterDeviceSende" +
            "rFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterDeviceRece" +
            "iverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        DeviceUnregistrationResponse UnregisterDevice(DeviceUnregistrationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterDevice", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterDeviceR" +
            "esponse")]
        System.Threading.Tasks.Task<DeviceUnregistrationResponse> UnregisterDeviceAsync(DeviceUnregistrationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsDeviceRegistered", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsDeviceRegister" +
            "edResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsDeviceRegisteredS" +
            "enderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsDeviceRegistered" +
            "ReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        IsDeviceRegisteredResponse IsDeviceRegistered(IsDeviceRegisteredRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsDeviceRegistered", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsDeviceRegister" +
            "edResponse")]
        System.Threading.Tasks.Task<IsDeviceRegisteredResponse> IsDeviceRegisteredAsync(IsDeviceRegisteredRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateDeviceStatus", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateDeviceStatu" +
            "sResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateDeviceStatusS" +
            "enderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateDeviceStatus" +
            "ReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        void UpdateDeviceStatus(UpdateDeviceStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateDeviceStatus", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateDeviceStatu" +
            "sResponse")]
        System.Threading.Tasks.Task UpdateDeviceStatusAsync(UpdateDeviceStatusRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetSerialNumbers", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetSerialNumbers" +
            "Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetSerialNumbersSend" +
            "erFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetSerialNumbersRece" +
            "iverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        SerialNumbersResponse GetSerialNumbers(SerialNumbersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetSerialNumbers", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetSerialNumbers" +
            "Response")]
        System.Threading.Tasks.Task<SerialNumbersResponse> GetSerialNumbersAsync(SerialNumbersRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetTotalSerialNumbers" +
            "", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetTotalSerial" +
            "NumbersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetTotalSerialNumbe" +
            "rsSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetTotalSerialNumbe" +
            "rsReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        TotalSerialNumbersResponse GetTotalSerialNumbers(FillterSerialNumbersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetTotalSerialNumbers" +
            "", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetTotalSerial" +
            "NumbersResponse")]
        System.Threading.Tasks.Task<TotalSerialNumbersResponse> GetTotalSerialNumbersAsync(FillterSerialNumbersRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLicense", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLicenseResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLicenseSenderFaultD" +
            "etailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLicenseReceiverFa" +
            "ultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        LatestLicenseResponse GetLicense(LatestLicenseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLicense", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLicenseResponse" +
            "")]
        System.Threading.Tasks.Task<LatestLicenseResponse> GetLicenseAsync(LatestLicenseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateLicense", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateLicenseRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateLicenseSenderFa" +
            "ultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateLicenseReceiv" +
            "erFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        bool UpdateLicense(UpdateLicenseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateLicense", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UpdateLicenseRespo" +
            "nse")]
        System.Threading.Tasks.Task<bool> UpdateLicenseAsync(UpdateLicenseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLicenseInfo", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLicenseInfoR" +
            "esponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLicenseInfoSender" +
            "FaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLicenseInfoRece" +
            "iverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        LatestLicenseResponse GetLicenseInfo(LicenseInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLicenseInfo", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetLicenseInfoR" +
            "esponse")]
        System.Threading.Tasks.Task<LatestLicenseResponse> GetLicenseInfoAsync(LicenseInfoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetDeviceLicenseStat" +
            "us", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetDeviceLicen" +
            "seStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetDeviceLicenseS" +
            "tatusSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetDeviceLicense" +
            "StatusReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        DeviceLicenseStatusResponse GetDeviceLicenseStatus(LicenseInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetDeviceLicenseStat" +
            "us", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/GetDeviceLicen" +
            "seStatusResponse")]
        System.Threading.Tasks.Task<DeviceLicenseStatusResponse> GetDeviceLicenseStatusAsync(LicenseInfoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterApplicationInst" +
            "ance", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterAppl" +
            "icationInstanceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterApplicationI" +
            "nstanceSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterApplicationIn" +
            "stanceReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        ApplicationInstanceRegistrationResponse RegisterApplicationInstance(ApplicationInstanceRegistrationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterApplicationInst" +
            "ance", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/RegisterAppl" +
            "icationInstanceResponse")]
        System.Threading.Tasks.Task<ApplicationInstanceRegistrationResponse> RegisterApplicationInstanceAsync(ApplicationInstanceRegistrationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterApplication" +
            "Instance", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/Unregiste" +
            "rApplicationInstanceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterApplicat" +
            "ionInstanceSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterApplicatio" +
            "nInstanceReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        ApplicationInstanceUnregistrationResponse UnregisterApplicationInstance(ApplicationInstanceUnregistrationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/UnregisterApplication" +
            "Instance", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/Unregiste" +
            "rApplicationInstanceResponse")]
        System.Threading.Tasks.Task<ApplicationInstanceUnregistrationResponse> UnregisterApplicationInstanceAsync(ApplicationInstanceUnregistrationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsApplicationInstanc" +
            "eRegistered", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsAppl" +
            "icationInstanceRegisteredResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsApplicationIn" +
            "stanceRegisteredSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsApplicationInstan" +
            "ceRegisteredReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        IsApplicationInstanceRegisteredResponse IsApplicationInstanceRegistered(IsApplicationInstanceRegisteredRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsApplicationInstanc" +
            "eRegistered", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/IsAppl" +
            "icationInstanceRegisteredResponse")]
        System.Threading.Tasks.Task<IsApplicationInstanceRegisteredResponse> IsApplicationInstanceRegisteredAsync(IsApplicationInstanceRegisteredRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/AddSupportRequest", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/AddSupportRequ" +
            "estResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(SenderFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/AddSupportRequestSen" +
            "derFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [System.ServiceModel.FaultContractAttribute(typeof(ReceiverFaultDetail), Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/AddSupportRequestRec" +
            "eiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        SupportResponse AddSupportRequest(SupportRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/AddSupportRequest", ReplyAction="http://www.calretec.com/FirmwareUpdater/service/2013/10/FirmwareUpdater/AddSupportRequ" +
            "estResponse")]
        System.Threading.Tasks.Task<SupportResponse> AddSupportRequestAsync(SupportRequest request);
    }
}
