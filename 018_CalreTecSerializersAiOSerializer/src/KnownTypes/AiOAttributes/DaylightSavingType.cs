/*
 * Daylight saving flag in one byte, with Off at 0 as the default. Its DataContract namespace
 * matches DateFormatType's and is part of the serialized contract.
 */
#region Using Directives
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

#endregion

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    /// <summary>
    ///     Defines the DaylightSavingType enumeration
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/Manager/2012/05")]
    public enum DaylightSavingType : byte
    {
        [EnumMember]
        [Description("Off")]
        Off = 0,

        [EnumMember]
        [Description("On")]
        On = 1
    }
}
