/*
 * Byte codes with display text. Values start at 1, so default(SyncFilterType), which is zero,
 * matches neither LeaveResults nor DeleteResults.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum SyncFilterType : byte
    {
        [EnumMember][Description("Leave results")]
        LeaveResults = 1,
        [EnumMember][Description("Delete results")]
        DeleteResults = 2
    }; 
}
