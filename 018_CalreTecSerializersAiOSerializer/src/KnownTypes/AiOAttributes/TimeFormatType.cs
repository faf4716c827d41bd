/*
 * Byte codes for 12-hour display (0, the default) and 24-hour display (1), with matching
 * Description text.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum TimeFormatType : byte
    {
        [EnumMember][Description("12h")]
        Hours12 = 0,
        [EnumMember][Description("24h")]
        Hours24 = 1
    };
}
