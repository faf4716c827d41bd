/*
 * Byte outcomes from 0 to 2. XmlEnum fixes the XML text, including the spelling "Successed",
 * independently of the member names.
 */
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums
{
    public enum AiOClinicalTrialConclusionType : byte
    {
        [XmlEnum("NotConcluded")]
        NotConcluded = 0,
        [XmlEnum("Successed")]
        Successed = 1,
        [XmlEnum("Timeout")]
        Timeout = 2
    }
}
