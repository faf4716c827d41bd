/*
 * Records what happened to a sample after measurement as a byte 0 to 3, with None at 0 as the
 * default.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    /// <summary>
    /// The values 1 to 3 differ from the 257 to 259 of the same-named MedLibStatus members, so
    /// convert between the two by name; each XmlEnum string equals its member name.
    /// </summary>
    public enum PostMeasurementActionType : byte
    {
        /// <remarks/>
        [XmlEnum("None")]
        [EnumMember]
        None = 0,

        /// <remarks/>
        [XmlEnum("SampleIntegrated")]
        [EnumMember]
        SampleIntegrated = 1,

        /// <remarks/>
        [XmlEnum("SampleDiscarded")]
        [EnumMember]
        SampleDiscarded = 2,

        /// <remarks/>
        [XmlEnum("SampleIntegrationFailed")]
        [EnumMember]
        SampleIntegrationFailed = 3
    }
}
