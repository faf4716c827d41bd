/*
 * Byte codes for the unit system: Metric is 0 and so the default, and US is 1.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum UnitSystemType : byte
    {
        [EnumMember][Description("Metric")]
        Metric = 0,
        [EnumMember][Description("US")]
        US = 1
    }; 
}
