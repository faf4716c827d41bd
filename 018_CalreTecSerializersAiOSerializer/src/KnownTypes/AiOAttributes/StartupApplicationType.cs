/*
 * Two ushort codes: DFU is 0, which is also the default value, and AiO is 1.
 */
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum StartupApplicationType : ushort
    {
        [EnumMember]
        DFU=0,
        [EnumMember]
        AiO=1,
    }
}
