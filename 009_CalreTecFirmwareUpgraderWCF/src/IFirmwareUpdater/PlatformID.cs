using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="PlatformID", Namespace="http://schemas.datacontract.org/2004/07/System")]
    public enum PlatformID
    {

        [EnumMember]
        Win32S,

        [EnumMember]
        Win32Windows,

        [EnumMember]
        Win32NT,

        [EnumMember]
        WinCE,

        [EnumMember]
        Unix,

        [EnumMember]
        Xbox,

        [EnumMember]
        MacOSX,
    }
}
