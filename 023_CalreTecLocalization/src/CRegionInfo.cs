/*
 * Defines a serializable region record and an extended form that attaches a .NET RegionInfo built
 * from the two-letter region code when that code is flagged as supported. The extended type copies
 * its six fields from a base record through the base constructor. CopyBase maps it back to a plain
 * base record through a mapper built once in the static constructor.
 */
using AutoMapper;
using System.Globalization;
using System.Runtime.Serialization;

namespace CalreTec.Localization
{
    /// <summary>
    /// Name and Namespace fix the contract identity, so peers still match even though the CLR
    /// namespace is CalreTec.Localization.
    /// </summary>
    [DataContract(Name = "CRegionInfo", Namespace="http://schemas.datacontract.org/2004/07/CalreTec.Globalization")]
    public class CRegionInfo
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string CulturedName { get; set; }
        [DataMember]
        public string ThreeLetterISOLanguageName { get; set; }
        [DataMember]
        public ushort InternationalPhoneCode { get; set; }
        [DataMember]
        public string TwoLetterISORegionName { get; set; }

        [DataMember]
        public bool IsTwoLettersSupportedByWindows { get; set; }

        public CRegionInfo() 
        {
        }

        public CRegionInfo(int id, string culturedName, string threeLetterISOLanguageName, ushort internationalPhoneCode, string twoLetterISORegionName, bool isTwoLettersSupportedByWindows)
        {
            this.Id = id;
            this.CulturedName = culturedName;
            this.ThreeLetterISOLanguageName = threeLetterISOLanguageName;
            this.InternationalPhoneCode = internationalPhoneCode;
            this.TwoLetterISORegionName = twoLetterISORegionName;
            this.IsTwoLettersSupportedByWindows = isTwoLettersSupportedByWindows;
        }

        /// <summary>
        /// Shallow copy: strings are shared, and on the extended type both copies reference the
        /// same RegionInfo instance.
        /// </summary>
        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    public class CRegionInfoExtended : CRegionInfo
    {
        public RegionInfo RegionInfo { get; set; }

        private static readonly IMapper Mapper;

        static CRegionInfoExtended()
        {
            // This class's own AutoMapper configuration, set once before CopyBase can map; the
            // process-wide Mapper can be initialized only once, by the data dictionary factory.
            Mapper = new MapperConfiguration(cfg => cfg.CreateMap<CRegionInfoExtended, CRegionInfo>()).CreateMapper();
        }
        /// <summary>
        /// original must not be null, because its members are read before the body runs.
        /// </summary>
        public CRegionInfoExtended(CRegionInfo original): base(original.Id, 
            original.CulturedName, original.ThreeLetterISOLanguageName, 
            original.InternationalPhoneCode, 
            original.TwoLetterISORegionName, original.IsTwoLettersSupportedByWindows) 
        {
            // RegionInfo is set only when the flag is true and construction succeeds; a null or
            // unrecognized region code ends in the empty catch and leaves RegionInfo null.
            try
            {
                if (this.IsTwoLettersSupportedByWindows)
                    this.RegionInfo = new RegionInfo(this.TwoLetterISORegionName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns a new object of exactly the base type holding the six mapped values; RegionInfo
        /// has no matching member there and is not carried over.
        /// </summary>
        public virtual CRegionInfo CopyBase()
        {
            return Mapper.Map<CRegionInfo>(this);
        }
    }
}
