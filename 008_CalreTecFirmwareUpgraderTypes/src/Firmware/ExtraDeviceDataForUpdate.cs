/*
 * Wraps an ApplicationInformation as a data contract and serves as the base of
 * DesignationRuleInfo, which builds on its value equality over that single member.
 */
using System.Runtime.Serialization;
using CalreTec.Types.Application;

namespace CalreTec.FirmwareUpgrader.Types.Firmware
{
    [DataContract(Name = "ExtraDeviceDataForUpdate",
        Namespace = "http://schemas.datacontract.org/2004/07/CalreTec.Types")]
    public class ExtraDeviceDataForUpdate
    {
        #region Members

        [DataMember]
        public ApplicationInformation ApplicationInfo { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves ApplicationInfo null; DesignationRuleInfo's parameterless constructor assigns a
        /// placeholder afterwards.
        /// </summary>
        public ExtraDeviceDataForUpdate()
        {
        }

        public ExtraDeviceDataForUpdate(ApplicationInformation applicationInfo)
        {
            ApplicationInfo = applicationInfo;
        }

        #endregion

        #region Public Methods

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            if (ReferenceEquals(this, obj)) return true;

            if (obj.GetType() != GetType()) return false;

            return Equals((ExtraDeviceDataForUpdate) obj);
        }

        public override int GetHashCode()
        {
            // A null ApplicationInfo hashes to 0.
            return ApplicationInfo != null ? ApplicationInfo.GetHashCode() : 0;
        }

        #endregion

        #region Protected Methods

        protected bool Equals(ExtraDeviceDataForUpdate other)
        {
            // Static object.Equals: two nulls are equal, one null is not, and otherwise
            // ApplicationInformation's Equals decides.
            return Equals(ApplicationInfo, other.ApplicationInfo);
        }

        #endregion
    }
}
