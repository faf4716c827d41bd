namespace CalreTec.FirmwareUpgrader.WCF.IRegionServices
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class RegionServicesClient : System.ServiceModel.ClientBase<IRegionServices>
    {
        public RegionServicesClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }
    }
}
