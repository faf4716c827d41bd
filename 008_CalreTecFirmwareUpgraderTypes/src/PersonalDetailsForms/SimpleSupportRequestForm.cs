/*
 * Adds a free-text message to SimplePersonDetails, with constructors from individual fields or
 * from existing details, and extends CopyFromOther to copy the message when the source is also a
 * support request form.
 */
using System.Diagnostics.CodeAnalysis;

namespace CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms
{
    public class SimpleSupportRequestForm : SimplePersonDetails
    {
        public string Message { get; set; }

        public SimpleSupportRequestForm()
        {

        }

        public SimpleSupportRequestForm(string username, string password, string name, string middleName,
            string lastName, decimal phoneNumber, string email, SimpleAddress address, string message)
            : base(username, password, name, middleName, lastName, phoneNumber, email, address)
        {
            Message = message;
        }

        /// <summary>
        /// Copies the fields of personDetails and shares its Address reference; personDetails must
        /// not be null.
        /// </summary>
        public SimpleSupportRequestForm(SimplePersonDetails personDetails, string message)
            : base(personDetails.Username, personDetails.Password, personDetails.FirstName, 
                  personDetails.MiddleName, personDetails.LastName, personDetails.PhoneNumber, 
                  personDetails.Email, personDetails.Address)
        {
            Message = message;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0"),
         SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public override void CopyFromOther(SimplePersonDetails other)
        {
            // The base call runs first, so all shared fields and a cloned address are in place
            // before the message.
            base.CopyFromOther(other);

            // Any other SimplePersonDetails leaves Message unchanged rather than clearing it.
            if (other is SimpleSupportRequestForm soOther)
                Message = soOther.Message;
        }
    }
}
