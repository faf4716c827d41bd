/*
 * Gives two ushort gender codes with display text: Female is 0 and therefore also default(Gender),
 * and Male is 1.
 */
using System.Runtime.Serialization;
using System.ComponentModel;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum Gender : ushort
    {
        [EnumMember]
        [Description("Female")]
        Female,
        [EnumMember]
        [Description("Male")]
        Male
    }
}
