/*
 * Response message holding measurement-log statistics: an entry count, reference and measured
 * ranges, a diffusion value, four parameters, a reference-group histogram and two conclusion
 * codes. Public fields tagged with CommParameter indices 0 to 12 fix the order in which the AiO
 * serializer handles them. The matching properties carry DataMember names and orders and expose
 * the two byte codes as enums. Either constructor allocates the histogram, and ToString writes the
 * scalars as a summary followed by one line per histogram entry.
 */
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System;
using System.ComponentModel;
using System.Composition;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG._105.Response
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.MeasurementLogManagement)]
    [ExportAiOMessageType((ushort)AiOMessageIDType.MeasurementLogManagement, typeof(MeasurementLogManagementMessage))]
    [Export(typeof(IAiOMessageTypeDD105))]
    public class MeasurementLogManagementMessage : AiOMessage, IAiOMessageTypeDD105
    {
        [CommParameter(0)]
        public ushort		numberOfValidEntries;		
        [CommParameter(1)]
        public ushort		minReferenceResult;			
        [CommParameter(2)]
        public ushort		maxReferenceResult;			
        [CommParameter(3)]
        public ushort		minMeasuredResult;			
        [CommParameter(4)]
        public ushort		maxMeasuredResult;			
        [CommParameter(5)]
        public ushort		diffusion;					
        [CommParameter(6)]
        public ushort		param1;
        [CommParameter(7)]
        public ushort		param2;
        [CommParameter(8)]
        public ushort		param3;
        [CommParameter(9)]
        public ushort		param4;
        /// <summary>
        /// Its length is set by whichever constructor ran (50 by default) or by whoever assigns the
        /// property; ToString walks whatever length it has.
        /// </summary>
        [CommParameter(10)]
        public ushort[]		refGroupsHistogram;

        /// <summary>
        /// Stored as a raw byte for the wire; XmlIgnore keeps the field out of XML, and the
        /// ClinicalTrialConclusion property gives the enum view of it.
        /// </summary>
        [XmlIgnore]
        [CommParameter(11)]
        public byte         clinicalTrialConclusion;
        [XmlIgnore]
        [CommParameter(12)]
        public byte         calibrationConclusion;


        /// <summary>
        /// Each property reads and writes its backing field directly, with no range checks, so any
        /// ushort value is accepted.
        /// </summary>
        [Description("NumberOfValidEntries")]
        [DataMember(IsRequired = false, Name = "NumberOfValidEntries", Order = 10)]
        public ushort NumberOfValidEntries { get { return numberOfValidEntries; } set { numberOfValidEntries = value; } }
        [Description("MinReferenceResult")]
        [DataMember(IsRequired = false, Name = "MinReferenceResult", Order = 20)]
        public ushort MinReferenceResult { get { return minReferenceResult; } set { minReferenceResult = value; } }
        [Description("MaxReferenceResult")]
        [DataMember(IsRequired = false, Name = "MaxReferenceResult", Order = 30)]
        public ushort MaxReferenceResult { get { return maxReferenceResult; } set { maxReferenceResult = value; } }
        [Description("MinMeasuredResult")]
        [DataMember(IsRequired = false, Name = "MinMeasuredResult", Order = 40)]
        public ushort MinMeasuredResult { get { return minMeasuredResult; } set { minMeasuredResult = value; } }
        [Description("MaxMeasuredResult")]
        [DataMember(IsRequired = false, Name = "MaxMeasuredResult", Order = 50)]
        public ushort MaxMeasuredResult { get { return maxMeasuredResult; } set { maxMeasuredResult = value; } }
        [Description("Diffusion")]
        [DataMember(IsRequired = false, Name = "Diffusion", Order = 60)]
        public ushort Diffusion { get { return diffusion; } set { diffusion = value; } }
        [Description("Param1")]
        [DataMember(IsRequired = false, Name = "Param1", Order = 70)]
        public ushort Param1 { get { return param1; } set { param1 = value; } }
        [Description("Param2")]
        [DataMember(IsRequired = false, Name = "Param2", Order = 70)]
        public ushort Param2 { get { return param2; } set { param2 = value; } }
        [Description("Param3")]
        [DataMember(IsRequired = false, Name = "Param3", Order = 80)]
        public ushort Param3 { get { return param3; } set { param3 = value; } }
        [Description("Param4")]
        [DataMember(IsRequired = false, Name = "Param4", Order = 100)]
        public ushort Param4 { get { return param4; } set { param4 = value; } }
        /// <summary>
        /// The getter casts the stored byte straight to the enum, so a byte with no named member
        /// still comes back as that number. The setter uses Convert.ToByte, which throws
        /// OverflowException for an enum value outside 0 to 255.
        /// </summary>
        [Description("ClinicalTrialConclusion")]
        [DataMember(IsRequired = false, Name = "ClinicalTrialConclusion", Order = 110)]
        public AiOClinicalTrialConclusionType ClinicalTrialConclusion { get { return (AiOClinicalTrialConclusionType)clinicalTrialConclusion; } set { clinicalTrialConclusion = Convert.ToByte(value); } }
        /// <summary>
        /// Same byte-to-enum mapping as ClinicalTrialConclusion, using
        /// AiOCalibrationConclusionType.
        /// </summary>
        [Description("CalibrationConclusion")]
        [DataMember(IsRequired = false, Name = "CalibrationConclusion", Order = 120)]
        public AiOCalibrationConclusionType CalibrationConclusion { get { return (AiOCalibrationConclusionType)calibrationConclusion; } set { calibrationConclusion = Convert.ToByte(value); } }
        /// <summary>
        /// DataMember order 200 puts the histogram after every scalar member, whose orders end at
        /// 120.
        /// </summary>
        [Description("RefGroupsHistogram")]
        [DataMember(IsRequired = false, Name = "RefGroupsHistogram", Order = 200)]
        public ushort[] RefGroupsHistogram { get { return refGroupsHistogram; } set { refGroupsHistogram = value; } }


        /// <summary>
        /// The default histogram length is 50.
        /// </summary>
        public MeasurementLogManagementMessage() { RefGroupsHistogram = new ushort[50]; }
        /// <summary>
        /// A length of 0 gives an empty array, not null.
        /// </summary>
        public MeasurementLogManagementMessage(uint refGroupsHistogramLength) { refGroupsHistogram = new ushort[refGroupsHistogramLength]; }

        /// <summary>
        /// Scalars are appended with Append, so they share one line until the
        /// ClinicalTrialConclusion entry (labelled ClinicalTrialCompletedSuccessfully) ends it with
        /// AppendLine. The calibration entry then forms a second line. With the default
        /// constructor, the output is those two summary lines followed by 50 lines, from
        /// RefGroupsHistogram[0] = 0 to RefGroupsHistogram[49] = 0.
        /// </summary>
        public override string ToString(){
			System.Text.StringBuilder toStr = new System.Text.StringBuilder(string.Empty);

			toStr.Append("NumberOfValidEntries = "+ this.NumberOfValidEntries);
			toStr.Append(", MinReferenceResult = " + this.MinReferenceResult);
			toStr.Append(", MaxReferenceResult = " + this.MaxReferenceResult);
			toStr.Append(", MinMeasuredResult  = " + this.MinMeasuredResult);
			toStr.Append(", MaxMeasuredResult  = " + this.MaxMeasuredResult);
			toStr.Append(", Diffusion          = " + this.Diffusion);
			toStr.Append(", Param1             = " + this.Param1);
			toStr.Append(", Param2             = " + this.Param2);
			toStr.Append(", Param3             = " + this.Param3);
			toStr.Append(", Param4             = " + this.Param4);
            toStr.AppendLine(", ClinicalTrialCompletedSuccessfully = " + ClinicalTrialConclusion);
            toStr.AppendLine(", CalibrationConclusion = " + CalibrationConclusion);

            // Prints every entry of the histogram, whatever its length.
            for (int i = 0; i < this.refGroupsHistogram.Length; i++)
            {
                toStr.AppendLine("RefGroupsHistogram[" + i + "] = " + this.refGroupsHistogram[i]);
            }
            return toStr.ToString();
        }
    }
}
