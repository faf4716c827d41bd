/*
 * Data contract that carries a user name and a password. Both members are required, so
 * deserializing input that lacks either one fails.
 */
using System.Runtime.Serialization;

namespace CalreTec.Types.Authentication
{
    [DataContract(Name = "RequestAuthentication", Namespace = "http://www.CalreTec.Types.com")]
    public class RequestAuthentication : IRequestAuthentication
    {
        [DataMember(IsRequired = true, Name = "UserName")] 
        public string UserName { get; set; }

        [DataMember(IsRequired = true, Name = "Password")]
        public string Password { get; set; }
    }
}
