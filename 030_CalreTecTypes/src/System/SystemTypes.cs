/*
 * Plain types that describe the operating system for data-contract transfer. They hold integer
 * codes for architecture and Windows versions, and a SystemInformation record that gathers
 * version, architecture, service pack, .NET Framework and account type.
 */
using System.Runtime.Serialization;

namespace CalreTec.Types.System
{
    /// <summary>
    /// Has no members; SystemInformation carries only an instance of it.
    /// </summary>
    public class AccountType
    {
        public AccountType()
        {
        }
    }

    [DataContract(Name = "OSArchitecture", Namespace = "http://schemas.datacontract.org/2004/07/CalreTec.Information")]
    public class OSArchitecture
    {
        /// <summary>
        /// The architecture codes are 1 and 2; neither is 0.
        /// </summary>
        [DataMember] public const int Arch32 = 1;
        [DataMember] public const int Arch64 = 2;
    }


    public class OSType
    {
        /// <summary>
        /// The codes run from 1 to 13 in the order listed and none is 0, so a default int matches
        /// no version.
        /// </summary>
        public const int Win95 = 1;
        public const int Win98SE = 2;
        public const int Win98 = 3;
        public const int WinMe = 4;
        public const int NT351 = 5;
        public const int NT40 = 6;
        public const int Win2000 = 7;
        public const int XP = 8;
        public const int Vista = 9;
        public const int Win7 = 10;
        public const int Win8 = 11;
        public const int Win81 = 12;
        public const int Win10 = 13;
    }

    [DataContract(Name = "SystemInformation", Namespace = "http://schemas.datacontract.org/2004/07/CalreTec.Information")]
    public class SystemInformation
    {
        [DataMember] public global::System.Version OSVersion { get; set; }

        [DataMember] public OSArchitecture OSArchitecture { get; set; }

        [DataMember] public string OSServicePack { get; set; }

        [DataMember] public string DotNetFramework { get; set; }

        [DataMember] public AccountType AccountType { get; set; }
    }
}
