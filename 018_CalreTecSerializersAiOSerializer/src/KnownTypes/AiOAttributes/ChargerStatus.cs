/*
 * Charger state as ushort values 0 to 2; NoCharging is 0, so it is the value of an uninitialised
 * field.
 */
#region Using Directives
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

#endregion

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    /// <summary>
    ///     Defines charger status enumeration
    /// </summary>
    public enum ChargerStatus : ushort
    {
        [EnumMember]
        NoCharging = 0x0,

        [EnumMember]
        Charging = 0x1,

        [EnumMember]
        ChargingCompleted = 0x2
    }
}
