/*
 * Extends FirmwareVersionInfo with a public flag, a list of FirmwareVersionDesignationRule objects
 * and creation and modification times. All constructors funnel into the four-argument one, which
 * parses the version text, starts an empty rule list and stamps both times with the local clock.
 * CopyBase maps the object down to a plain FirmwareVersionInfo through the private mapper built in
 * the static constructor, DeepClone round-trips it through XmlSerializer, and CreateFrom copies it
 * member by member. Equality adds the four extra members to the base comparison.
 */
using AutoMapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace CalreTec.FirmwareUpgrader.Types.Firmware
{
    /// <summary>
    /// Contain information about target firmware to update
    /// </summary>
    [DataContract(Name = "FirmwareVersionDesignated",
        Namespace = "http://www.CalreTec.Types.com")]
    public class FirmwareVersionDesignated : FirmwareVersionInfo
    {
        #region Members

        [DataMember]
        public bool IsPublic { get; set; }

        [DataMember]
        public List<FirmwareVersionDesignationRule> DesignationRules { get; set; }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Sets up this class's own AutoMapper mapping once, before any instance exists, so CopyBase
        /// can map to FirmwareVersionInfo. The process-wide Mapper is initialized by the data
        /// dictionary factory and can be initialized only once.
        /// </summary>
        private static readonly IMapper Mapper;

        static FirmwareVersionDesignated()
        {
            // The map copies members with matching names, so the result carries ProductName,
            // Version, VersionString and FirmwareId.
            Mapper = new MapperConfiguration(cfg => { cfg.CreateMap<FirmwareVersionDesignated, FirmwareVersionInfo>(); }).CreateMapper();
        }

        public FirmwareVersionDesignated()
            : this("New Product", new Version(0, 0, 0, 0), 0)
        {
        }

        /// <summary>
        /// Turns the Version into text and parses it back, so a two-part Version such as 1.2 stays
        /// two parts.
        /// </summary>
        public FirmwareVersionDesignated(string productName, Version version, int firmwareId):
            this(productName, version.ToString(), firmwareId)
        {
        }

        /// <summary>
        /// new Version throws on malformed text such as "1" or "abc", before any member is set.
        /// </summary>
        public FirmwareVersionDesignated(string productName, string version, int firmwareId)
            : this(productName, new Version(version).ToString(), firmwareId, true)
        {
        }

        /// <summary>
        /// The version text is parsed again for the base; the rule list starts empty rather than
        /// null.
        /// </summary>
        public FirmwareVersionDesignated(string productName, string version, int firmwareId, bool isPublic)
            : base(productName, new Version(version), firmwareId)
        {
            IsPublic = isPublic;
            DesignationRules = new List<FirmwareVersionDesignationRule>();
            // DateTime.Now gives local time, and ModifiedDateTime takes the same value so a new
            // record starts with both times equal.
            CreatedDateTime = DateTime.Now;
            ModifiedDateTime = CreatedDateTime;
        }

        /// <summary>
        /// Takes only name, version and id from the source; the new record gets its own empty rule
        /// list, IsPublic true and fresh times.
        /// </summary>
        public FirmwareVersionDesignated(FirmwareVersionInfo Base):this(
            Base.ProductName, Base.Version, Base.FirmwareId)
        {
        }
        #endregion

        #region Public Methods

        public virtual Object CopyBase()
        {
            // Returns a new plain FirmwareVersionInfo, so callers get an object without the
            // designation members.
            return Mapper.Map<FirmwareVersionInfo>(this);
        }

        public override string ToString()
        {
            // Same format as the base, e.g. name Pump, version 1.2.3 and id 7 give Pump_1.2.3_7.
            return $"{ProductName}_{Version}_{FirmwareId}";
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            if (ReferenceEquals(this, obj)) return true;

            if (obj.GetType() != GetType()) return false;

            return Equals((FirmwareVersionDesignated) obj);
        }

        public override int GetHashCode()
        {
            int hashCode = base.GetHashCode();
            hashCode = hashCode * 397 ^ IsPublic.GetHashCode();
            hashCode = hashCode * 397 ^ (DesignationRules != null ? DesignationRules.GetHashCode() : 0);
            hashCode = hashCode * 397 ^ CreatedDateTime.GetHashCode();
            hashCode = hashCode * 397 ^ ModifiedDateTime.GetHashCode();
            return hashCode;
        }

        public FirmwareVersionDesignated DeepClone()
        {
            using (var stream = new MemoryStream())
            {
                // XmlSerializer writes the public read/write members of the runtime type and reads
                // them into a new object; the as cast yields null if the result is not of this
                // type.
                var serializer = new XmlSerializer(GetType());
                serializer.Serialize(stream, this);
                // Rewinds the stream so Deserialize reads from the start of what was just written.
                stream.Position = 0;
                return serializer.Deserialize(stream) as FirmwareVersionDesignated;
            }
        }

        public FirmwareVersionDesignated CreateFrom(object origin)
        {
            // Any input that is not a FirmwareVersionDesignated, including null, returns null.
            if (!(origin is FirmwareVersionDesignated originDesignated))
                return null;

            // The initializer runs after the parameterless constructor and overwrites its
            // defaults; Version is rebuilt from its text, and the rule list is a new list holding
            // the same rule objects.
            var clone = new FirmwareVersionDesignated
            {
                ProductName = originDesignated.ProductName,
                Version = new Version(originDesignated.Version.ToString()),
                FirmwareId = originDesignated.FirmwareId,
                CreatedDateTime = originDesignated.CreatedDateTime,
                ModifiedDateTime = originDesignated.ModifiedDateTime,
                DesignationRules =
                    new List<FirmwareVersionDesignationRule>(originDesignated.DesignationRules),
                IsPublic = originDesignated.IsPublic,
            };

            return clone;
        }

        #endregion

        #region Protected Methods

        protected bool Equals(FirmwareVersionDesignated other)
        {
            // base.Equals compares name case-insensitively plus version and id; this adds the
            // flag, the rule list and both times, which DateTime compares by ticks.
            return base.Equals(other) && IsPublic.Equals(other.IsPublic) &&
                   Equals(DesignationRules, other.DesignationRules) &&
                   CreatedDateTime.Equals(other.CreatedDateTime) && ModifiedDateTime.Equals(other.ModifiedDateTime);
        }

        #endregion
    }
}
