/*
 * Lists ethnicity choices as ushort codes, each with Description text for display, with Unknown at
 * 0 as the default value.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum EthnicityType : ushort
    {
        /// <summary>
        /// Only Unknown has an explicit value and the rest count up from it, so African is 1,
        /// Caucasian 8, Slavic 17 and Other 18.
        /// </summary>
        [EnumMember]
        [Description("Unknown")]
        Unknown = 0,
        [EnumMember]
        [Description("African")]
        African,
        [EnumMember]
        [Description("African American")]
        AfricanAmerican,
        [EnumMember]
        [Description("Afrikaners")]
        Afrikaners,
        [EnumMember]
        [Description("Arab")]
        Arab,
        [EnumMember]
        [Description("Asian")]
        Asian,
        [EnumMember]
        [Description("Asian American")]
        AsianAmerican,
        [EnumMember]
        [Description("Caribbean")]
        Caribbean,
        [EnumMember]
        [Description("Caucasian")]
        Caucasian,
        [EnumMember]
        [Description("Chinese (Han Chinese)")]
        Chinese,
        [EnumMember]
        [Description("Filipino")]
        Filipino,
        [EnumMember]
        [Description("Hispanic")]
        Hispanic,
        [EnumMember]
        [Description("Hispanic American")]
        HispanicAmerican,
        [EnumMember]
        [Description("Indian (from India)")]
        Indian,
        [EnumMember]
        [Description("Japanese")]
        Japanese,
        [EnumMember]
        [Description("Native American")]
        NativeAmerican,
        [EnumMember]
        [Description("Pacific Islander")]
        PacificIslander,
        [EnumMember]
        [Description("Slavic")]
        Slavic,
        /// <summary>
        /// A member inserted anywhere above Other changes the number that every later name maps to;
        /// appending after Other keeps all existing codes as they are.
        /// </summary>
        [EnumMember]
        [Description("Other")]
        Other
    }
}
