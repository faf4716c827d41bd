/*
 * Whole-hour offsets from −12 to +12, stored in one byte as the offset plus 12, each with a
 * Description such as "GMT+5".
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum TimeZoneType : byte
    {
        /// <summary>
        /// Zero is GMT-12, so default(TimeZoneType) is the −12 offset rather than GMT.
        /// </summary>
        [EnumMember][Description("GMT-12")]
        GMTminus12 = 0,
        [EnumMember][Description("GMT-11")]
        GMTminus11 = 1,
        [EnumMember][Description("GMT-10")]
        GMTminus10 = 2,
        [EnumMember][Description("GMT-9")]
        GMTminus9 = 3,
        [EnumMember][Description("GMT-8")]
        GMTminus8 = 4,
        [EnumMember][Description("GMT-7")]
        GMTminus7 = 5,
        [EnumMember][Description("GMT-6")]
        GMTminus6 = 6,
        [EnumMember][Description("GMT-5")]
        GMTminus5 = 7,
        [EnumMember][Description("GMT-4")]
        GMTminus4 = 8,
        [EnumMember][Description("GMT-3")]
        GMTminus3 = 9,
        [EnumMember][Description("GMT-2")]
        GMTminus2 = 10,
        [EnumMember][Description("GMT-1")]
        GMTminus1 = 11,
        /// <summary>
        /// GMT sits at 12, the midpoint. The offset is the value minus 12: GMTplus5 is 17, and 17 −
        /// 12 = 5, while GMTminus3 is 9, and 9 − 12 = −3.
        /// </summary>
        [EnumMember][Description("GMT")]
        GMT = 12,
        [EnumMember][Description("GMT+1")]
        GMTplus1 = 13,
        [EnumMember][Description("GMT+2")]
        GMTplus2 = 14,
        [EnumMember][Description("GMT+3")]
        GMTplus3 = 15,
        [EnumMember][Description("GMT+4")]
        GMTplus4 = 16,
        [EnumMember][Description("GMT+5")]
        GMTplus5 = 17,
        [EnumMember][Description("GMT+6")]
        GMTplus6 = 18,
        [EnumMember][Description("GMT+7")]
        GMTplus7 = 19,
        [EnumMember][Description("GMT+8")]
        GMTplus8 = 20,
        [EnumMember][Description("GMT+9")]
        GMTplus9 = 21,
        [EnumMember][Description("GMT+10")]
        GMTplus10 = 22,
        [EnumMember][Description("GMT+11")]
        GMTplus11 = 23,
        /// <summary>
        /// 24 is the highest value. A byte above 24 cast to this type has no name, and no member
        /// stands for a half-hour or quarter-hour offset.
        /// </summary>
        [EnumMember][Description("GMT+12")]
        GMTplus12 = 24,
    }; 	
}
