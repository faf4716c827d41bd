/*
 * Int-based levels from 0 to 2 with display text. Low is 0, so an unset field reads as Low.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum TensorTipPerfusionType : int
    {
        [EnumMember][Description("Low")]
        Low = 0,
        [EnumMember][Description("Normal")]
        Normal = 1,
        [EnumMember][Description("High")]
        High = 2
    };
}
