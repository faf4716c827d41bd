/*
 * Defines a measurement-results message registered under the MTXMeasurementResultsWithPPW_DD106 ID
 * and exported for the DD107 message set. It holds a last-cycle status, 72 domain values, cycle
 * averages, a blood-pressure waveform and 32 parameter results. Each public field carries a
 * CommParameter index from 0 to 4 and an XML name. Its property mirrors it with a DataMember name
 * and an order from 10 to 50.
 */
using System;
using System.Composition;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.Response;

namespace CalreTec.Serializers.AiOSerializer.Messages.MTX._107.Response
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.MTXMeasurementResultsWithPPW_DD106)]
    [Export(typeof(IAiOMessage.IAiOMessageTypeDD107))]
    [ExportAiOMessageType((uint)AiOMessageIDType.MTXMeasurementResultsWithPPW_DD106, typeof(MTXMeasurementResultsWithPPWMessage))]
    public class MTXMeasurementResultsWithPPWMessage : AiOMessage,
        IAiOMessage.IAiOMessageTypeDD107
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

        [CommParameter(3)]
        [XmlElement("BloodPressureWaveForm")]
        public MedLibBloodPressureWaveForm bloodPressureWaveForm;

        [CommParameter(4)]
        [XmlArray("MedLibParamResult")]
        [XmlArrayItem("Result")]
        public MedLibParamResult[] results;

        /// <summary>
        /// Unlike the other message types here, these properties are not marked XmlIgnore. Each one
        /// reads and writes its field directly.
        /// </summary>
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
        public MedLibBloodPressureWaveForm BloodPressureWaveForm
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
        /// All reference members are allocated up front, and every one of the 32 Results slots gets
        /// its own instance. A freshly built message therefore has no null members or elements.
        /// DomainValues starts as 72 zeros.
        /// </summary>
        public MTXMeasurementResultsWithPPWMessage()
        {
            CycleAverages = new MedLibCycleAverages();
            BloodPressureWaveForm = new MedLibBloodPressureWaveForm();
            DomainValues = new ushort[72];
            Results = new MedLibParamResult[32];
            for (int a = 0; a < Results.Length; a++)
            {
                Results[a] = new MedLibParamResult();
            }
        }
    }
}
