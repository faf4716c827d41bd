using CalreTec.Types.Authentication;
using CalreTec.IO.WCF;
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Threading.Tasks;

namespace CalreTec.FirmwareUpgrader.WCF.IRegionServices
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName="IRegionServices.IRegionServices")]
    public interface IRegionServices
    {
        [OperationContract(Action="http://tempuri.org/IServiceBase/Ping", ReplyAction="http://tempuri.org/IServiceBase/PingResponse")]
        [FaultContract(typeof(SenderFaultDetail), Action="http://tempuri.org/IServiceBase/PingSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [FaultContract(typeof(ReceiverFaultDetail), Action="http://tempuri.org/IServiceBase/PingReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        PingResponse Ping(PingRequest request);
        
        [OperationContract(Action="http://tempuri.org/IServiceBase/Ping", ReplyAction="http://tempuri.org/IServiceBase/PingResponse")]
        System.Threading.Tasks.Task<PingResponse> PingAsync(PingRequest request);
        
        [OperationContract(Action="http://tempuri.org/IServiceBase/PingWithCredentials", ReplyAction="http://tempuri.org/IServiceBase/PingWithCredentialsResponse")]
        [FaultContract(typeof(SenderFaultDetail), Action="http://tempuri.org/IServiceBase/PingWithCredentialsSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [FaultContract(typeof(ReceiverFaultDetail), Action="http://tempuri.org/IServiceBase/PingWithCredentialsReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        PingResponse PingWithCredentials(PingRequestWithCredentials request);
        
        [OperationContract(Action="http://tempuri.org/IServiceBase/PingWithCredentials", ReplyAction="http://tempuri.org/IServiceBase/PingWithCredentialsResponse")]
        System.Threading.Tasks.Task<PingResponse> PingWithCredentialsAsync(PingRequestWithCredentials request);
        
        [OperationContract(Action="http://tempuri.org/IRegionServices/GetCountries", ReplyAction="http://tempuri.org/IRegionServices/GetCountriesResponse")]
        [FaultContract(typeof(SenderFaultDetail), Action="http://tempuri.org/IRegionServices/GetCountriesSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [FaultContract(typeof(ReceiverFaultDetail), Action="http://tempuri.org/IRegionServices/GetCountriesReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        GetCountriesResponse GetCountries(GetCountriesRequest request);
        
        [OperationContract(Action="http://tempuri.org/IRegionServices/GetCountries", ReplyAction="http://tempuri.org/IRegionServices/GetCountriesResponse")]
        System.Threading.Tasks.Task<GetCountriesResponse> GetCountriesAsync(GetCountriesRequest request);
        
        [OperationContract(Action="http://tempuri.org/IRegionServices/GetStates", ReplyAction="http://tempuri.org/IRegionServices/GetStatesResponse")]
        [FaultContract(typeof(SenderFaultDetail), Action="http://tempuri.org/IRegionServices/GetStatesSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [FaultContract(typeof(ReceiverFaultDetail), Action="http://tempuri.org/IRegionServices/GetStatesReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        GetStatesResponse GetStates(GetStatesRequest request);
        
        [OperationContract(Action="http://tempuri.org/IRegionServices/GetStates", ReplyAction="http://tempuri.org/IRegionServices/GetStatesResponse")]
        System.Threading.Tasks.Task<GetStatesResponse> GetStatesAsync(GetStatesRequest request);
        
        [OperationContract(Action="http://tempuri.org/IRegionServices/GetRegions", ReplyAction="http://tempuri.org/IRegionServices/GetRegionsResponse")]
        [FaultContract(typeof(SenderFaultDetail), Action="http://tempuri.org/IRegionServices/GetRegionsSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [FaultContract(typeof(ReceiverFaultDetail), Action="http://tempuri.org/IRegionServices/GetRegionsReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        GetRegionsResponse GetRegions(GetRegionsRequest request);
        
        [OperationContract(Action="http://tempuri.org/IRegionServices/GetRegions", ReplyAction="http://tempuri.org/IRegionServices/GetRegionsResponse")]
        System.Threading.Tasks.Task<GetRegionsResponse> GetRegionsAsync(GetRegionsRequest request);
        
        [OperationContract(Action="http://tempuri.org/IRegionServices/GetRegionByName", ReplyAction="http://tempuri.org/IRegionServices/GetRegionByNameResponse")]
        [FaultContract(typeof(SenderFaultDetail), Action="http://tempuri.org/IRegionServices/GetRegionByNameSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [FaultContract(typeof(ReceiverFaultDetail), Action="http://tempuri.org/IRegionServices/GetRegionByNameReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        GetRegionByNameResponse GetRegionByName(GetRegionByNameRequest request);
        
        [OperationContract(Action="http://tempuri.org/IRegionServices/GetRegionByName", ReplyAction="http://tempuri.org/IRegionServices/GetRegionByNameResponse")]
        System.Threading.Tasks.Task<GetRegionByNameResponse> GetRegionByNameAsync(GetRegionByNameRequest request);
        
        [OperationContract(Action="http://tempuri.org/IRegionServices/GetRegionByCode", ReplyAction="http://tempuri.org/IRegionServices/GetRegionByCodeResponse")]
        [FaultContract(typeof(SenderFaultDetail), Action="http://tempuri.org/IRegionServices/GetRegionByCodeSenderFaultDetailFault", Name="SenderFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        [FaultContract(typeof(ReceiverFaultDetail), Action="http://tempuri.org/IRegionServices/GetRegionByCodeReceiverFaultDetailFault", Name="ReceiverFaultDetail", Namespace="http://schemas.calretec.com/Types/2013/10")]
        GetRegionByCodeResponse GetRegionByCode(GetRegionByCodeRequest request);
        
        [OperationContract(Action="http://tempuri.org/IRegionServices/GetRegionByCode", ReplyAction="http://tempuri.org/IRegionServices/GetRegionByCodeResponse")]
        System.Threading.Tasks.Task<GetRegionByCodeResponse> GetRegionByCodeAsync(GetRegionByCodeRequest request);
    }
}
