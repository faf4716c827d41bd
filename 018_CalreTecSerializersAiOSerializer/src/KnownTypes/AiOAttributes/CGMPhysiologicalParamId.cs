/*
 * Numbers physiological parameters as ushort values 0 to 7, with PPR at 0 as the default. All
 * takes the next value, 8, and has no Description.
 */
#region Using Directives
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

#endregion

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    /// <summary>
    ///     Defines CGM physiological param Id
    /// </summary>
    public enum CGMPhysiologicalParamId : ushort
    {
        /// <summary>
        /// The member name PPR differs from its Description text, and a Description lookup returns
        /// that text.
        /// </summary>
        [EnumMember]
        [Description("Heartbeat")]
        PPR = 0x0,

        [EnumMember]
        [Description("SpO2")]
        SpO2 = 0x01,

        [EnumMember]
        [Description("Systolic Blood Pressure")]
        Systolic = 0x02,

        [EnumMember]
        [Description("Diastolic Blood Pressure")]
        Diastolic = 0x03,

        [EnumMember]
        [Description("Capillarity Blood Glucose")]
        CBG = 0x04,

        [EnumMember]
        [Description("Hemoglobin")]
        Hemoglobin = 0x05,

        [EnumMember]
        [Description("Partial Pressure of Oxygen")]
        PO2 = 0x06,

        [EnumMember]
        [Description("Partial Pressure of Carbon Dioxide")]
        PCO2 = 0x07,

        /// <summary>
        /// A new parameter given the value 8 would share it with All.
        /// </summary>
        [EnumMember] All = 0x08
    }
}
