/*
 * Ushort product codes that step by 0x100 from VSM at 0x0100 to BPHemometer at 0x0600, plus the
 * marker values 0x2FFF, 0xFE00 and 0xFF00.
 */
using System.Runtime.Serialization;
using System.ComponentModel;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums
{
    /// <summary>
    /// DataContractSerializer uses this Name and Namespace instead of the type's own, so changing
    /// either one changes the serialized contract. Every member is marked EnumMember, so each value
    /// can be serialized.
    /// </summary>
    [DataContract(Name = "AiO_ProductType", Namespace = "http://www.calretec.example/Manager/2012/05")]
    public enum AiOProductType : ushort
    {
        [EnumMember][Description("VSM")]
        VSM = 0x0100,
        [EnumMember][Description("Glucometer")]
        Glucometer = 0x200,
        [EnumMember][Description("MTX")]
        MTX = 0x300,
        [EnumMember][Description("Tester")]
        Tester = 0x400,
        [EnumMember][Description("PCO2meter")]
        PCO2meter = 0x500,
        [EnumMember][Description("BP HemoMeter")]
        BPHemometer = 0x600,
        [EnumMember][Description("End Of AiO Section - artificial - do not use that value")]
        EndOfAiOSection = 0x2FFF,
        [EnumMember]
        DontCare = 0xFE00,
        [EnumMember][Description("")]
        Unknown = 0xFF00
    }
}
