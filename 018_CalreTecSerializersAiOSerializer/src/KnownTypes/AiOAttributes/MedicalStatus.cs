/*
 * Gives the device state as ushort codes 1 to 9, covering Idle, Measuring, Error and six named
 * conditions; 0 is not a member, so default(MedicalStatus) matches none of them.
 */
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
      public enum MedicalStatus : ushort
    {
        [EnumMember]
        Idle = 1,
        [EnumMember]
        Measuring = 2,
        [EnumMember]
        Error = 3,
        [EnumMember]
        InsertFingerAndcloseLidRequired = 4,
        [EnumMember]
        LowBattery = 5,
        [EnumMember]
        TimeNeedsToBeSet = 6,
        [EnumMember]
        DateNeedsToBeSet = 7,
        [EnumMember]
        LanguageNeedsToBeSet = 8,
        [EnumMember]
        TemperatureIsTooHigh = 9
    }
}
