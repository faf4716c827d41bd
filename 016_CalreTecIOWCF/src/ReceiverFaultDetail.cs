using System;
using System.Runtime.Serialization;

namespace CalreTec.IO.WCF
{
    /// <summary>
    /// Fault message
    /// </summary>
    [DataContract(Namespace = "http://schemas.company.example/Types/2013/10")]
    public class ReceiverFaultDetail
    {
        /// <summary>
        /// Message
        /// </summary>
        [DataMember(Name = "Message", IsRequired = true, Order = 0)]
        public String Message { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        [DataMember(Name = "Description", IsRequired = false, Order = 1)]
        public String? Description { get; set; }

        /// <summary>
        /// Can the user contact the receivers admin
        /// </summary>
        [DataMember(Name = "ContactAdministrator", IsRequired = true, Order = 2)]
        public Boolean ContactAdministrator { get; set; }

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="contactAdmin">Can the user contact admin</param>
        public ReceiverFaultDetail(String message, Boolean contactAdmin)
            : this(message, "", contactAdmin)
        {

        }

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="description">Description</param>
        /// <param name="contactAdmin">Can the user contact admin</param>
        public ReceiverFaultDetail(String message, String? description, Boolean contactAdmin)
        {
            // The DataContractSerializer does not run this constructor when reading a fault, so
            // any defaulting here applies only to details built in code.
            Message = message;
            // Through the two-argument constructor this is an empty string, never null; only a
            // direct call with null leaves it null.
            Description = description;
            // Required on the wire, so it is always sent, even when false.
            ContactAdministrator = contactAdmin;
        }
    }
}
