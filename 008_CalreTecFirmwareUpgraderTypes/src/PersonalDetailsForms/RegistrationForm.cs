/*
 * Adds no members to SimplePersonDetails, only constructors that fill every field from arguments
 * or from another form, and it is marked for XML settings serialization.
 */
using System;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;

namespace CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms
{
    [Serializable, SettingsSerializeAs(SettingsSerializeAs.Xml),
     SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
    public class RegistrationForm : SimplePersonDetails
    {
        public RegistrationForm()
        {
        }

        public RegistrationForm(string username, string password, string name, string middleName, string lastName,
            decimal phoneNumber, string email, SimpleAddress address) : base(username, password, name, middleName,
            lastName, phoneNumber, email, address)
        {
        }

        /// <summary>
        /// Copies the fields one by one; the Address reference is shared with origin rather than
        /// cloned.
        /// </summary>
        public RegistrationForm(RegistrationForm origin) : this(origin.Username,
            origin.Password, origin.FirstName, origin.MiddleName, origin.LastName, origin.PhoneNumber, origin.Email,
            origin.Address)
        {
        }

        /// <summary>
        /// Turns any SimplePersonDetails, such as a support request form, into a registration form;
        /// members only the source type has are left behind.
        /// </summary>
        public RegistrationForm(SimplePersonDetails origin) : this(origin.Username,
            origin.Password, origin.FirstName, origin.MiddleName, origin.LastName, origin.PhoneNumber, origin.Email,
            origin.Address)
        {
        }
    }
}
