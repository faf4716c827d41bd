/*
 * Extends ExtraDeviceDataForUpdate with a SimpleDeviceInformation, so one object holds both the
 * device and the application data of a designation rule. Equality and hashing combine the base's
 * application info with the device info, and both require the same runtime type.
 */
using System.Runtime.Serialization;
using CalreTec.FirmwareUpgrader.Types.Device;
using CalreTec.Types.Application;

namespace CalreTec.FirmwareUpgrader.Types.Firmware
{
    [DataContract(Name = "DesignationRuleInfo",
        Namespace = "http://schemas.datacontract.org/2004/07/CalreTec.Types")]
    public class DesignationRuleInfo : ExtraDeviceDataForUpdate
    {
        #region Members

        [DataMember]
        public SimpleDeviceInformation DeviceInfo { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Fills both parts with placeholder objects named "None" with an empty second string, so a
        /// new instance never starts with null device or application info.
        /// </summary>
        public DesignationRuleInfo()
        {
            DeviceInfo = new SimpleDeviceInformation("None", "");
            ApplicationInfo = new ApplicationInformation("None", "");
        }

        /// <summary>
        /// Stores the arguments as given, so either may be null; Equals and GetHashCode both handle
        /// a null DeviceInfo.
        /// </summary>
        public DesignationRuleInfo(SimpleDeviceInformation deviceInfo, ApplicationInformation applicationInfo)
            : base(applicationInfo)
        {
            DeviceInfo = deviceInfo;
        }

        #endregion

        #region Public Methods

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((DesignationRuleInfo) obj);
        }

        public override int GetHashCode()
        {
            // Combines the base application-info hash with the device-info hash, using 0 when
            // DeviceInfo is null.
            return base.GetHashCode() * 397 ^ (DeviceInfo != null ? DeviceInfo.GetHashCode() : 0);
        }

        #endregion

        #region Protected Methods

        protected bool Equals(DesignationRuleInfo other)
        {
            // The static object.Equals treats two null device infos as equal and otherwise calls
            // SimpleDeviceInformation's Equals.
            return base.Equals(other) && Equals(DeviceInfo, other.DeviceInfo);
        }

        #endregion
    }
}
