/*
 * Ranks message severity as ushort 1 to 4, where a smaller number is more urgent; 0 matches no
 * member.
 */
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum ErrorMessageSeverityType : ushort
    {
        [EnumMember]
        Urgent = 1,
        [EnumMember]
        High = 2,
        [EnumMember]
        Medium = 3,
        [EnumMember]
        Low = 4,
    }
}
