/*
 * Holds an application's name and instance id as a data contract that can be shallow-copied and
 * compared by value. Equals and GetHashCode use the same two strings, so equal objects always hash
 * alike.
 */
using System;
using System.Runtime.Serialization;

namespace CalreTec.Types.Application
{
    [Serializable]
    [DataContract(Name = "ApplicationInformation", Namespace = "http://www.calretec.com/FirmwareUpdater/entities/2013/10/")]
    public class ApplicationInformation : IApplicationInformation
    {
        [DataMember] public string ApplicationName { get; set; }

        [DataMember] public string ApplicationInstanceId { get; set; }

        public ApplicationInformation()
        {
        }

        public ApplicationInformation(string applicationName, string applicationInstanceId)
        {
            ApplicationName = applicationName;
            ApplicationInstanceId = applicationInstanceId;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, and both properties are strings, so the copy
        /// shares the original's string instances.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Comparing exact runtime types means a subclass instance never equals a base
            // instance, even when both strings match.
            if (obj.GetType() != GetType()) return false;
            return Equals((ApplicationInformation) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked lets the multiply wrap on overflow instead of throwing. A null string
                // counts as 0, so an instance with two nulls hashes to 0.
                return ((ApplicationName != null ? ApplicationName.GetHashCode() : 0)*397) ^
                       (ApplicationInstanceId != null ? ApplicationInstanceId.GetHashCode() : 0);
            }
        }

        private bool Equals(ApplicationInformation other)
        {
            return string.Equals(ApplicationName, other.ApplicationName) &&
                   string.Equals(ApplicationInstanceId, other.ApplicationInstanceId);
        }
    }
}
