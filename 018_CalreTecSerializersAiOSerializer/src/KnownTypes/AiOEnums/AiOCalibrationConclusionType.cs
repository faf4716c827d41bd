/*
 * Byte outcomes from 0 to 4 with XmlEnum texts equal to the names. NotConcluded is 0, so an unset
 * value reads as NotConcluded.
 */
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums
{
    public enum AiOCalibrationConclusionType : byte
    {
        [XmlEnum("NotConcluded")]
        NotConcluded = 0,
        [XmlEnum("Concluded")]
        Concluded = 1,
        [XmlEnum("Aborted")]
        Aborted = 2,
        [XmlEnum("SingularDomainMatrix")]
        SingularDomainMatrix = 3,
        [XmlEnum("FatalError")]
        FatalError = 4,
    }
}
