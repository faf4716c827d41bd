using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalreTec.IO.WCF
{
    /// <summary>
    /// Fault message
    /// </summary>
    [DataContract(Namespace = "http://schemas.company.example/Types/2013/10")]
    public class SenderFaultDetail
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
        /// Failed content element(s)
        /// </summary>
        [DataMember(Name = "FailedBodyElements", IsRequired = true, Order = 2)]
        public List<string>? FailedBodyElements { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="bodyElements">Failed content elements</param>
        public SenderFaultDetail(String message, List<string> bodyElements)
            : this(message, "", bodyElements)
        {

        }

        /// <summary>
        /// For faults with no element list: the description becomes an empty string and the failed
        /// elements stay null.
        /// </summary>
        public SenderFaultDetail(String message)
            : this(message, "", null)
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="description">Description</param>
        /// <param name="bodyElements">Failed content elements</param>
        public SenderFaultDetail(String message, String? description, List<string>? bodyElements)
        {
            // Deserialization does not call this constructor, so these assignments shape only
            // faults built in code.
            Message = message;
            Description = description;

            // A null list leaves the property unassigned, so it keeps its default of null; a
            // non-null list is stored as given, including an empty one.
            if (bodyElements != null)
                FailedBodyElements = bodyElements;
        }
    }
}
