/*
 * Battery charge level as ushort, ordered 0 to 2 from Critical to Normal, so a lower number is a
 * lower level; the default is Critical.
 */
#region Using Directives
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

#endregion

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    /// <summary>
    ///     Defines battery charge level enumeration
    /// </summary>
    public enum ChargeLevel : ushort
    {
        [EnumMember]
        Critical = 0x0,

        [EnumMember]
        Low = 0x1,

        [EnumMember]
        Normal = 0x2
    }
}
