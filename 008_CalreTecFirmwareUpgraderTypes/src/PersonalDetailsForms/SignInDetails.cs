/*
 * Holds a user name and password as a data contract with a shallow Clone, and a subclass that adds
 * a UseConfigFile flag.
 */
using System;
using System.Runtime.Serialization;

namespace CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms
{
    [DataContract(Name = "SignInDetails",
        Namespace =
            "http://schemas.datacontract.org/2004/07/CalreTec.Types.DetailsForms")]
    public class SignInDetails : ICloneable
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }

        public SignInDetails()
        {
        }

        public SignInDetails(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }


        /// <summary>
        /// MemberwiseClone keeps the runtime type, so cloning a SignInDetailsConfigFile also copies
        /// its UseConfigFile flag.
        /// </summary>
        public virtual Object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class SignInDetailsConfigFile : SignInDetails
    {
        public bool UseConfigFile { get; set; }

        public SignInDetailsConfigFile()
        {
        }

        /// <summary>
        /// Passes the credentials to the base constructor and stores the flag.
        /// </summary>
        public SignInDetailsConfigFile(string userName, string password, bool useConfig) : base(userName, password)
        {
            UseConfigFile = useConfig;
        }
    }
}
