/*
 * Pairs an enabled flag with a DesignationRuleInfo, compares both for equality and deep-copies
 * itself through an XML serialize and deserialize round trip.
 */
using System.IO;
using System.Xml.Serialization;

namespace CalreTec.FirmwareUpgrader.Types.Firmware
{
    public class FirmwareVersionDesignationRule
    {
        #region Members

        public bool Enabled { get; set; }

        public DesignationRuleInfo RuleInfo { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Gives every new rule a placeholder DesignationRuleInfo, so RuleInfo is not null by
        /// default.
        /// </summary>
        public FirmwareVersionDesignationRule()
        {
            RuleInfo = new DesignationRuleInfo();
        }

        /// <summary>
        /// Runs the parameterless constructor first, then replaces its placeholder with ruleInfo,
        /// which may be null.
        /// </summary>
        public FirmwareVersionDesignationRule(bool enabled, DesignationRuleInfo ruleInfo) :this()
        {
            Enabled = enabled;
            RuleInfo = ruleInfo;
        }

        #endregion

        #region Public Methods

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            if (ReferenceEquals(this, obj)) return true;

            if (obj.GetType() != GetType()) return false;

            return Equals((FirmwareVersionDesignationRule) obj);
        }

        public override int GetHashCode()
        {
            // Enabled hashes as 1 or 0 before the multiply, and a null RuleInfo counts as 0.
            return Enabled.GetHashCode()*397 ^ (RuleInfo != null ? RuleInfo.GetHashCode() : 0);
        }

        public FirmwareVersionDesignationRule DeepClone()
        {
            using (var stream = new MemoryStream())
            {
                // Deserializing needs public parameterless constructors on this type and on
                // DesignationRuleInfo to rebuild the object.
                var serializer = new XmlSerializer(GetType());
                serializer.Serialize(stream, this);
                stream.Position = 0;
                return serializer.Deserialize(stream) as FirmwareVersionDesignationRule;
            }
        }

        #endregion

        #region Protected Methods

        protected bool Equals(FirmwareVersionDesignationRule other)
        {
            // RuleInfo goes through the static object.Equals, so two null rule infos match.
            return
                Enabled.Equals(other.Enabled) &&
                Equals(RuleInfo, other.RuleInfo);
        }

        #endregion
    }
}
