/*
 * Defines the last-measurement message: up to 32 parameter results, a timestamp, four waveform
 * arrays and two availability words. The public fields are tagged with CommParameter indexes 0 to
 * 7 and with XML names. The properties add DataMember names and orders. The timestamp is kept as a
 * uint seconds count for the CommParameter field and is shown as a DateTime through TimeStamp,
 * which is also the form XML uses. The constructor pre-sizes every array.
 */
using System;
using System.Composition;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.MTX._107.Response
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.MTXLastMeasurementResult)]
    [Export(typeof(IAiOMessage.IAiOMessageTypeDD107))]
    [ExportAiOMessageType((uint)AiOMessageIDType.MTXLastMeasurementResult, typeof(MTXLastMeasurementResultMessage))]
    public class MTXLastMeasurementResultMessage : AiOMessage,
        IAiOMessage.IAiOMessageTypeDD107
    {
        [CommParameter(0)]
        [XmlArray("MedLibParamResult")]
        [XmlArrayItem("Result")]        
        public MedLibParamResult[] results;
     
        /// <summary>
        /// Seconds since 1970-01-01 00:00:00. XML ignores this field and writes the TimeStamp
        /// property instead.
        /// </summary>
        [CommParameter(1)]
        [XmlIgnore]
        public uint timeStampCommParameter;

        [CommParameter(2)]
        [XmlArray("PPW_Graph")]
        [XmlArrayItem("PPW_Graph")]      
        public Int16[] pPW_Graph;

        [CommParameter(3)]
        [XmlArray("BP_Wave")]
        [XmlArrayItem("BP_Wave")]        
        public Int16[] bP_Wave;
    
        [CommParameter(4)]
        [XmlArray("BP_DiastolicGraph")]
        [XmlArrayItem("BP_DiastolicGraph")]
        public UInt16[] bP_DiastolicGraph;
      
        [CommParameter(5)]
        [XmlArray("BP_SystolicGraph")]
        [XmlArrayItem("BP_SystolicGraph")]
        public UInt16[] bP_SystolicGraph;
       
        [CommParameter(6)]
        [XmlElement("PPW_Available")]
        public ushort pPW_Available;

        [CommParameter(7)]
        [XmlElement("BP_Wave_Available")]
        public ushort bP_Wave_Available;

        [XmlIgnore]
        [DataMember(IsRequired = false, Name = nameof(Results), Order = 10)]
        public MedLibParamResult[] Results
        {
            get { return results; }
            set { results = value; }
        }

        [XmlElement("TimeStamp")]
        [DataMember(IsRequired = false, Name = nameof(TimeStamp), Order = 20)]
        public DateTime TimeStamp
        {
            // Adds the stored seconds to 1970-01-01. For example, 3600 gives 01:00:00 on that day.
            // The result has DateTimeKind.Unspecified.
            get { return new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(timeStampCommParameter)); }
            // Subtraction ignores DateTimeKind, so a UTC or local value is used as is, with no
            // conversion. Convert.ToUInt32 rounds to the nearest second, so 1.6 seconds becomes 2.
            // It throws OverflowException for times before the epoch or beyond uint.MaxValue
            // seconds.
            set { timeStampCommParameter = Convert.ToUInt32(value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds); }
        }

        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "PPW_Graph", Order = 30)]
        public Int16[] PPWGraph
        {
            get { return pPW_Graph; }
            set
            {
                pPW_Graph = value;
            }
        }

        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "BP_Wave", Order = 40)]
        public Int16[] BpWave
        {
            get { return bP_Wave; }
            set
            {
                bP_Wave = value;
            }
        }

        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "BP_DiastolicGraph", Order = 50)]
        public UInt16[] BpDiastolicGraph
        {
            get { return bP_DiastolicGraph; }
            set
            {
                bP_DiastolicGraph = value;
            }
        }

        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "BP_SystolicGraph", Order = 60)]
        public UInt16[] BpSystolicGraph
        {
            get { return bP_SystolicGraph; }
            set
            {
                bP_SystolicGraph = value;
            }
        }

        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "PPW_Available", Order = 70)]
        public ushort PPWAvailable
        {
            get { return pPW_Available; }
            set { pPW_Available = value; }
        }

        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "BP_Wave_Available", Order = 80)]
        public ushort BpWaveAvailable
        {
            get { return bP_Wave_Available; }
            set { bP_Wave_Available = value; }
        }

        /// <summary>
        /// Fills all 32 result slots with new instances. The four waveform arrays start zeroed at
        /// 256, 236, 64 and 64 elements. The timestamp and both availability words stay 0, so
        /// TimeStamp reads as 1970-01-01.
        /// </summary>
        public MTXLastMeasurementResultMessage()
        {  
            Results = new MedLibParamResult[32];
            for (int a = 0; a < Results.Length; a++)
            {
                results[a] = new MedLibParamResult();
            }
            PPWGraph = new Int16[256];
            BpWave = new Int16[236];
            BpDiastolicGraph = new UInt16[64];
            BpSystolicGraph = new UInt16[64];
        }
    }
}
