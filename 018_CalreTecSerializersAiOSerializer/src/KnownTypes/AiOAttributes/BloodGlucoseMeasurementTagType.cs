/*
 * Tags a blood glucose reading as a ushort, with None at 0 as the default. XmlEnum fixes each XML
 * name, so renaming a member leaves XmlSerializer output unchanged.
 */
#region Using Directives
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum BloodGlucoseMeasurementTagType : ushort
    {
        [EnumMember]
        [XmlEnum("None")]
        None = 0x0,
        [EnumMember]
        [XmlEnum("BeforeMeal")]
        BeforeMeal = 0x1,
        [EnumMember]
        [XmlEnum("AfterMeal")]
        AfterMeal = 0x2,
        [EnumMember]
        [XmlEnum("BeforeInsulin")]
        BeforeInsulin = 0x3,
        [EnumMember]
        [XmlEnum("AfterInsulin")]
        AfterInsulin = 0x4
    }
}
