/*
 * Response message describing a sample vector: start index and count of the samples sent,
 * reference range, active domain group, maximum sample count and several numbered parameters. Ten
 * ushort fields with CommParameter indices 0 to 9 fix the wire order for the AiO serializer. The
 * matching properties give them DataMember names and orders. ToString writes a one-line summary.
 */
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System;
using System.ComponentModel;
using System.Composition;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG._105.Response
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.SampleVectorManagement)]
    [ExportAiOMessageType((ushort)AiOMessageIDType.SampleVectorManagement, typeof(SampleManagementMessage))]
    [Export(typeof(IAiOMessageTypeDD105))]
    public class SampleManagementMessage : AiOMessage, IAiOMessageTypeDD105
    {
        [CommParameter(0)]
        public ushort    startSampleIndex;
        [CommParameter(1)]
        public ushort    numberOfSamples;
        /// <summary>
        /// Wire position follows the CommParameter index, not the field name: param5 is at index 2,
        /// while param2 to param4 are at 7 to 9.
        /// </summary>
        [CommParameter(2)]
        public ushort    param5;
        [CommParameter(3)]
        public ushort    minRef;
        [CommParameter(4)]
        public ushort    maxRef;
        [CommParameter(5)]
        public ushort    activeDomainGroup;
        [CommParameter(6)]
        public ushort    maxNumberOfSamples;
        [CommParameter(7)]
        public ushort    param2;
        [CommParameter(8)]
        public ushort    param3;
        [CommParameter(9)]
        public ushort    param4;
        
        /// <summary>
        /// DataMember orders 10 to 100 follow the same sequence as CommParameter indices 0 to 9.
        /// </summary>
        [Description("StartSampleIndex")]
        [DataMember(IsRequired = false, Name = "StartSampleIndex", Order = 10)]
        public ushort StartSampleIndex { get { return startSampleIndex; } set { startSampleIndex = value; } }
        [Description("NumberOfSamples")]
        [DataMember(IsRequired = false, Name = "NumberOfSamples", Order = 20)]
        public ushort NumberOfSamples { get { return numberOfSamples; } set { numberOfSamples = value; } }
        [Description("Param5")]
        [DataMember(IsRequired = false, Name = "Param5", Order = 30)]
        public ushort Param5 { get { return param5; } set { param5 = value; } }
        [Description("MinRef")]
        [DataMember(IsRequired = false, Name = "MinRef", Order = 40)]
        public ushort MinRef { get { return minRef; } set { minRef = value; } }
        [Description("MaxRef")]
        [DataMember(IsRequired = false, Name = "MaxRef", Order = 50)]
        public ushort MaxRef { get { return maxRef; } set { maxRef = value; } }
        [Description("ActiveDomainGroup")]
        [DataMember(IsRequired = false, Name = "ActiveDomainGroup", Order = 60)]
        public ushort ActiveDomainGroup { get { return activeDomainGroup; } set { activeDomainGroup = value; } }
        [Description("MaxNumberOfSamples")]
        [DataMember(IsRequired = false, Name = "MaxNumberOfSamples", Order = 70)]
        public ushort MaxNumberOfSamples { get { return maxNumberOfSamples; } set { maxNumberOfSamples = value; } }
        [Description("Param2")]
        [DataMember(IsRequired = false, Name = "Param2", Order = 80)]
        public ushort Param2 { get { return param2; } set { param2 = value; } }
        [Description("Param3")]
        [DataMember(IsRequired = false, Name = "Param3", Order = 90)]
        public ushort Param3 { get { return param3; } set { param3 = value; } }
        [Description("Param4")]
        [DataMember(IsRequired = false, Name = "Param4", Order = 100)]
        public ushort Param4 { get { return param4; } set { param4 = value; } }

		/// <summary>
		/// Values are joined with commas on one line, and the final AppendLine ends it with a
		/// newline. Example: StartSampleIndex 0, NumberOfSamples 10 and every other value 0 gives
		/// "StartSampleIndex = 0, NumberOfSamples = 10, MinRef = 0, MaxRef = 0, ActiveDomainGroup =
		/// 0, MaxNumberOfSamples = 0, Param2 = 0, Param3 = 0, Param4 = 0" and a newline.
		/// </summary>
		public override string ToString()
        {
			System.Text.StringBuilder toStr = new System.Text.StringBuilder(string.Empty);

			toStr.Append("StartSampleIndex = " + this.StartSampleIndex);
			toStr.Append(", NumberOfSamples = " + this.NumberOfSamples);
			toStr.Append(", MinRef = " + this.MinRef);
			toStr.Append(", MaxRef = " + this.MaxRef);
			toStr.Append(", ActiveDomainGroup = " + this.ActiveDomainGroup);
			toStr.Append(", MaxNumberOfSamples = " + this.MaxNumberOfSamples);
			toStr.Append(", Param2 = " + this.Param2);
			toStr.Append(", Param3 = " + this.Param3);
			toStr.AppendLine(", Param4 = " + this.Param4);

			return toStr.ToString();
        }
    }
}
