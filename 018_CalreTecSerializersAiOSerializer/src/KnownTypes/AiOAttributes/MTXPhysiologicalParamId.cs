/*
 * Identifies physiological parameters as ushort codes numbered by declaration order, from PPR at 0
 * to All at 32, with Description text for display where it is given.
 */
using System.Runtime.Serialization;
using System.ComponentModel;


namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
 public enum MTXPhysiologicalParamId : ushort
    {
        /// <summary>
        /// No member has an explicit value, so the order is the numbering: PPR 0, SpO2 1, Systolic
        /// 2, Diastolic 3, CBG 4, Hemoglobin 5, MAP 11, Param5 31. Moving or inserting a member
        /// renumbers every member after it.
        /// </summary>
        [EnumMember]
        [Description("Heartbeat")]
        PPR,
        [EnumMember]
        [Description("SpO2")]
        SpO2,
        [EnumMember]
        [Description("Systolic Blood Pressure")]
        Systolic,
        [EnumMember]
        [Description("Diastolic Blood Pressure")]
        Diastolic,
        [EnumMember]
        [Description("Capillarity Blood Glucose")]
        CBG,
        [EnumMember]
        [Description("Hemoglobin")]
        Hemoglobin,
        [EnumMember]
        [Description("Partial Pressure of Oxygen")]
        PO2,
        [EnumMember]
        [Description("Partial Pressure of Carbon Dioxide")]
        PCO2,
        [EnumMember]
        [Description("Hct")]
        Hematocrit,
        [EnumMember]
        [Description("BV")]
        BloodViscosity,
        [EnumMember]
        [Description("Cardiac Output")]
        CardiacOutput,
        [EnumMember]
        [Description("MAP")]
        MAP,
        [EnumMember]
        [Description("Positive Hydrogen")]
        CapillaryPH,
        /// <summary>
        /// From CapillaryCO2 (13) through Param5 (31) the Description is an empty string, so for
        /// these members the name is the only readable label.
        /// </summary>
        [EnumMember]
        [Description("")]
        CapillaryCO2,
        [EnumMember]
        [Description("")]
        RedCellsCount,
        [EnumMember]
        [Description("")]
        StrokeVolume,
        [EnumMember]
        [Description("")]
        A1C,
        [EnumMember]
        [Description("")]
        O2,
        [EnumMember]
        [Description("")]
        WBC,
        [EnumMember]
        [Description("")]
        Plt,
        [EnumMember]
        [Description("")]
        K,          
        [EnumMember]
        [Description("")]
        Na,          
        [EnumMember]
        [Description("")]
        Ca,          
        [EnumMember]
        [Description("")]
        Cl,          
        [EnumMember]
        [Description("")]
        Bili,
         [EnumMember]
        [Description("")]
        Alt,
         [EnumMember]
        [Description("")]
        Hpi,
         [EnumMember]
        [Description("")]
        Param1,
         [EnumMember]
        [Description("")]
        Param2,
         [EnumMember]
        [Description("")]
        Param3,
         [EnumMember]
        [Description("")]
        Param4,
         [EnumMember]
        [Description("")]
        Param5,
        /// <summary>
        /// All is 32, one past the last parameter, and has no Description attribute. Because it is
        /// declared last, adding a parameter before it moves All to 33.
        /// </summary>
        [EnumMember]
        All
    }


}
