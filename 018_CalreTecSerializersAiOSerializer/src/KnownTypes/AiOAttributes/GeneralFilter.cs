/*
 * Selects which results a query covers as byte codes 1 to 3 with display text; 0 matches no
 * member, so default(GeneralFilter) is undefined.
 */
using System.Runtime.Serialization;
using System.ComponentModel;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum GeneralFilter : byte
    {
        [EnumMember]
        [Description("all results")]
        AllResults = 1,
        [EnumMember]
        [Description("Results previously sent")]
        ResultsPreviouslySent = 2,
        [EnumMember]
        [Description("By date-time")]
        ByDateTime = 3
    }
}
