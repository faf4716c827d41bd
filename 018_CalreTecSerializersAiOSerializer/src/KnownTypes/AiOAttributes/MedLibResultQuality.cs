/*
 * Grades a result as ushort 0 to 4, from NoValue up to Good, so a higher number means a better
 * result: quality >= Poor keeps Poor and Good.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum MedLibResultQuality : ushort
    {
        /// <summary>
        /// Each XmlEnum name matches its member name and fixes the text XmlSerializer writes, so
        /// renaming a member leaves the XML unchanged as long as the attribute stays.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "NoValue")]
        NoValue = 0,
        [EnumMember]
        [XmlEnum(Name = "NotValid")]
        NotValid = 1,
        [EnumMember]
        [XmlEnum(Name = "Bad")]
        Bad = 2,
        [EnumMember]
        [XmlEnum(Name = "Poor")]
        Poor = 3,
        [EnumMember]
        [XmlEnum(Name = "Good")]
        Good = 4

    }
}
