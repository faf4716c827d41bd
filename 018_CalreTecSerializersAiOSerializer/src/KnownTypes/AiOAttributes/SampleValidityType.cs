/*
 * Byte-sized validity codes from 0 to 8 for a sample. Each one carries an EnumMember mark and an
 * XmlEnum text equal to its own name. XmlSerializer writes the XmlEnum text, so renaming a member
 * leaves its XML form unchanged as long as the attribute string stays the same.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum SampleValidityType : byte
    {
        [EnumMember][XmlEnum("Unknown")]
        Unknown = 0,
        [EnumMember][XmlEnum("NotValid")]
        NotValid = 1,
        [EnumMember][XmlEnum("Valid")]
        Valid = 2,
        [EnumMember][XmlEnum("BadDomainValues")]
        BadDomainValues = 3,
        [EnumMember][XmlEnum("BadReferences")]
        BadReferences = 4,
        [EnumMember][XmlEnum("Dependent")]
        Dependent = 5,
        [EnumMember][XmlEnum("BadDependent")]
        BadDependent = 6,
        [EnumMember][XmlEnum("NotValidByUser")]
        NotValidByUser = 7,
        [EnumMember][XmlEnum("TmpBadMinVal")]
        TmpBadMinVal = 8,
    }
}
