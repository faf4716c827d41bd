using System;
using System.Runtime.Serialization;
using CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater;

namespace CalreTec.FirmwareUpgrader.WCF.IRegionServices
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "PingRequestWithCredentials", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    [System.SerializableAttribute()]
    public class PingRequestWithCredentials : BasicRequest
    {

        private ApplicationInformation ApplicationInfoField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
        public ApplicationInformation ApplicationInfo
        {
            get
            {
                return this.ApplicationInfoField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ApplicationInfoField, value) != true))
                {
                    this.ApplicationInfoField = value;
                    this.RaisePropertyChanged("ApplicationInfo");
                }
            }
        }
    }
}
