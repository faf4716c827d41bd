/*
 * Defines a measurement-results message registered under the MeasurementResultsWithPPW_DD108 ID
 * and exported for both the DD108 and DD106 message sets. It also implements the Cog marker
 * interface, though it carries no Export for it. Its layout matches the DD107 variant, with a
 * status, 72 domain values, cycle averages, a waveform and 32 parameter results. It differs only
 * in using MedLibBloodPressureWaveForm_DD108 for the waveform at CommParameter index 3.
 */
using System;
using System.Composition;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.MTX._107.Response;

namespace CalreTec.Serializers.AiOSerializer.Messages.Response
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.MeasurementResultsWithPPW_DD108)]
    [Export(typeof(IAiOMessage.IAiOMessageTypeDD108))]
    [Export(typeof(IAiOMessage.IAiOMessageTypeDD106))]
    [ExportAiOMessageType((uint)AiOMessageIDType.MeasurementResultsWithPPW_DD108, typeof(MTXMeasurementResultsWithPPWMessage_DD106DD108))]
    public class MTXMeasurementResultsWithPPWMessage_DD106DD108 : AiOMessage,
        IAiOMessage.IAiOMessageTypeDD108, IAiOMessage.IAiOMessageTypeDD106, IAiOMessage.IAiOMessageTypeCog
    {
        [CommParameter(0)]
        [XmlElement("LastCycleStatus")]
        public MedLibError lastCycleStatus;

        [CommParameter(1)]
        [XmlArray("DomainValues")]
        [XmlArrayItem("DomainValue")]
        public ushort[] domainValues;

        [CommParameter(2)]
        [XmlElement("CycleAverages")]
        public MedLibCycleAverages cycleAverages;


        /// <summary>
        /// The _DD108 waveform type is what separates this message from
        /// MTXMeasurementResultsWithPPWMessage. Code that moves data between the two cannot assign
        /// this field directly from the other class.
        /// </summary>
        [CommParameter(3)]
        [XmlElement("BloodPressureWaveForm")]
        public MedLibBloodPressureWaveForm_DD108 bloodPressureWaveForm;
        
        [CommParameter(4)]
        [XmlArray("MedLibParamResult")]
        [XmlArrayItem("Result")]
        public MedLibParamResult[] results;

        [DataMember(IsRequired = false, Name = nameof(LastCycleStatus), Order = 10)]
        public MedLibError LastCycleStatus
        {
            get { return lastCycleStatus; }
            set { lastCycleStatus = value; }
        }
        [DataMember(IsRequired = false, Name = nameof(DomainValues), Order = 20)]
        public ushort[] DomainValues
        {
            get { return domainValues; }
            set { domainValues = value; }
        }
        [DataMember(IsRequired = false, Name = nameof(CycleAverages), Order = 30)]
        public MedLibCycleAverages CycleAverages
        {
            get { return cycleAverages; }
            set { cycleAverages = value; }
        }
        [DataMember(IsRequired = false, Name = nameof(BloodPressureWaveForm), Order = 40)]
        public MedLibBloodPressureWaveForm_DD108 BloodPressureWaveForm
        {
            get { return bloodPressureWaveForm; }
            set { bloodPressureWaveForm = value; }
        }
        [DataMember(IsRequired = false, Name = nameof(Results), Order = 50)]
        public MedLibParamResult[] Results
        {
            get { return results; }
            set { results = value; }
        }

        /// <summary>
        /// Allocates every member before use: 72 zeroed domain values, fresh averages and waveform
        /// objects, and 32 separate result instances. None of these start null. The allocation
        /// order has no effect, because each step touches only its own field.
        /// </summary>
        public MTXMeasurementResultsWithPPWMessage_DD106DD108()
        {
            DomainValues = new ushort[72];
            CycleAverages = new MedLibCycleAverages();
            BloodPressureWaveForm = new MedLibBloodPressureWaveForm_DD108();
            Results = new MedLibParamResult[32];
            for (int a = 0; a < Results.Length; a++)
            {
                Results[a] = new MedLibParamResult();
            }
        }

    }
}
