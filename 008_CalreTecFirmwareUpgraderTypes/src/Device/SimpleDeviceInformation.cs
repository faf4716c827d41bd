/*
 * Pairs a device name with a serial number as a data contract, with value equality over both
 * strings and a shallow Clone.
 */
using System;
using System.Runtime.Serialization;

namespace CalreTec.FirmwareUpgrader.Types.Device
{
    [DataContract(Name = "SimpleDeviceInformation",
        Namespace = "http://schemas.datacontract.org/2004/07/CalreTec.Types")]
    public class SimpleDeviceInformation
    {
        #region Members

        [DataMember]
        public string DeviceName { get; set; }

        [DataMember]
        public string SerialNumber { get; set; }

        #endregion

        #region Constructor

        public SimpleDeviceInformation(){}

        public SimpleDeviceInformation(string deviceName, string serialNumber)
        {
            DeviceName = deviceName;
            SerialNumber = serialNumber;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// MemberwiseClone copies the two string references, and since strings are immutable the
        /// copy behaves independently.
        /// </summary>
        public virtual Object Clone()
        {
            return MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            if (ReferenceEquals(this, obj)) return true;

            // Requiring the exact runtime type means a derived instance never equals a base
            // instance, even with the same strings.
            if (obj.GetType() != GetType()) return false;

            return Equals((SimpleDeviceInformation) obj);
        }

        public override int GetHashCode()
        {
            // A null string hashes as 0; multiplying the name hash by 397 before the XOR keeps
            // swapped name and serial pairs from hashing alike in general.
            return ((DeviceName != null ? DeviceName.GetHashCode() : 0)*397) ^
                   (SerialNumber != null ? SerialNumber.GetHashCode() : 0);
        }

        #endregion

        #region Protected Methods

        protected bool Equals(SimpleDeviceInformation other)
        {
            // string.Equals here is ordinal and case-sensitive and treats two nulls as equal.
            return string.Equals(DeviceName, other.DeviceName) && string.Equals(SerialNumber, other.SerialNumber);
        }

        #endregion
    }
}
