/*
 * Ushort off/on switch. Off is 0, so an unset value reads as Off.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum UsersDailyAlarmsType : ushort
    {
        [EnumMember][Description("Off")]
        Off = 0,
        [EnumMember][Description("On")]
        On = 1,
    };
}
