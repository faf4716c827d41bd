/*
 * Holds account and contact details (credentials, name parts, a decimal phone number, email and a
 * SimpleAddress) as a data contract and base of the registration and support forms. Clone and
 * CopyFromOther both give the target its own cloned address instead of sharing the source's, and
 * both overwrite every field.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms
{
    [DataContract(Name = "SimplePersonDetails",
        Namespace =
            "http://schemas.datacontract.org/2004/07/CalreTec.Types.DetailsForms")]
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
    public class SimplePersonDetails: ICloneable
    {
        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string MiddleName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        /// <summary>
        /// Stored as decimal, so text formatting such as leading zeros or a plus sign is not kept.
        /// </summary>
        [DataMember]
        public decimal PhoneNumber { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public SimpleAddress Address { get; set; }

        public SimplePersonDetails()
        {
            // Clone and CopyFromOther call Address.Clone without a null check, so Address must be
            // set when they run; this constructor gives it an empty address.
            this.Address = new SimpleAddress();
        }

        public SimplePersonDetails(string username, string password, string firstName, string middleName,
            string lastName, decimal phoneNumber,  string email, SimpleAddress address)
        {
            Username = username;
            Password = password;
            FirstName = firstName;
            MiddleName = middleName;
            LastName = lastName;
            PhoneNumber = phoneNumber;
            Email = email;
            // Stores the caller's address reference, so caller and object share it until one of
            // them is cloned.
            Address = address;
        }

        public virtual Object Clone ()
        {
            SimplePersonDetails clone =
                (SimplePersonDetails) MemberwiseClone();
            // Replaces the address reference that MemberwiseClone shared with a copy; the strings
            // and the decimal need no copying.
            clone.Address = (SimpleAddress) Address.Clone();
            
            return clone;
        }

        /// <summary>
        /// Overwrites every field from other; other and its Address must not be null.
        /// </summary>
        public virtual void CopyFromOther(SimplePersonDetails other)
        {
            Username = other.Username;
            Password = other.Password;
            FirstName = other.FirstName;
            MiddleName = other.MiddleName;
            LastName = other.LastName;
            PhoneNumber = other.PhoneNumber;
            Email = other.Email;
            Address = (SimpleAddress)other.Address.Clone();
        }

    }

}
