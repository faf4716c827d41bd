/*
 * Message contracts that wrap the Ping, PingWithCredentials, SaveFirmwareVersion and
 * UpdateFirmwareVersion messages in named wrapper elements, each around one body member at Order
 * 0. The element names and namespaces on the wire are therefore fixed here rather than by the data
 * types inside.
 */
namespace CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater {
    using CalreTec.FirmwareUpgrader.WCF.IRegionServices;
    
    // The Ping operations come from the service's base contract (namespace http://tempuri.org/), so their
    // messages are wrapped in that namespace rather than in the FirmwareUpdater one.
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="Ping", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class PingRequest1 {
        
        /// <summary>
        /// The field name becomes the element name inside the wrapper, so renaming request changes
        /// the message that is sent.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public PingRequest request;
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="PingResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class PingResponse1 {
        
        /// <summary>
        /// PingResult must match the element name in the reply, as every body member name here
        /// must; a member under another name is not filled from it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public PingResponse PingResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="PingWithCredentials", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class PingWithCredentialsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public PingRequestWithCredentials request;
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="PingWithCredentialsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class PingWithCredentialsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public PingResponse PingWithCredentialsResult;
    }
    
    /// <summary>
    /// The wrapper is in the entities namespace while its Result member is in the service
    /// namespace, so keep the two apart when changing either one.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveFirmwareVersionResponse", WrapperNamespace="http://www.calretec.example/FirmwareUpdater/entities/2013/10/", IsWrapped=true)]
    public class SaveFirmwareVersionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.calretec.example/FirmwareUpdater/service/2013/10/", Order=0)]
        public FirmwareVersionDesignated Result;
    }
    
    /// <summary>
    /// Same shape and namespaces as SaveFirmwareVersionResponse, under its own wrapper name.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateFirmwareVersionResponse", WrapperNamespace="http://www.calretec.example/FirmwareUpdater/entities/2013/10/", IsWrapped=true)]
    public class UpdateFirmwareVersionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.calretec.example/FirmwareUpdater/service/2013/10/", Order=0)]
        public FirmwareVersionDesignated Result;
    }
}
