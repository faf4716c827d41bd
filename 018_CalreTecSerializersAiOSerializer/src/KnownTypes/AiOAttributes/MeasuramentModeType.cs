using System.ComponentModel;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    /// <summary>
    /// Spot is 0, so a default byte gives spot mode; the member name Continous differs from its
    /// Description and has to stay as it is to keep compatibility.
    /// </summary>
    public enum MeasuramentModeType : byte
    {
        [EnumMember]
        [Description("Spot")]
        Spot = 0,
        [EnumMember]
        [Description("Continuous")]
        Continous = 1
    }
}
