/*
 * Carries a DD106 CGM last-measurement response: a set of MedLibParamResult values, a timestamp, a
 * CBG graph and a CBG histogram, each tagged with a CommParameter index. On the wire the timestamp
 * is a uint count of seconds, which the TimeStamp property converts to and from DateTime. The
 * constructor pre-sizes all three arrays. The class is exported as an IAiOMessageTypeDD106 under
 * the CGMLastMeasurementResult_DD106 ID.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.Messages.Response;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System.Runtime.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG._106.Response
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.CGMLastMeasurementResult_DD106)]
    [Export(typeof(IAiOMessageTypeDD106))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.CGMLastMeasurementResult_DD106, typeof(CGMLastMeasurementResultMessage_DD106))]
    public class CGMLastMeasurementResultMessage_DD106 : AiOMessage, IAiOMessageTypeDD106
    {
        [CommParameter(0)]
        [XmlArray("MedLibParamResult"), XmlArrayItem("Result")]
        public MedLibParamResult[] results;

        /// <summary>
        /// The raw seconds are XmlIgnore'd, so XML carries the converted TimeStamp property
        /// instead, while the comm layer uses this uint.
        /// </summary>
        [XmlIgnore]
        [CommParameter(1)]        
        public uint timeStampCommParameter;

        [CommParameter(2)]
        [XmlArray("CBG_Graph"), XmlArrayItem("CBG_GraphItem")]
        public ushort[] cBG_Graph;

        [CommParameter(3)]
        [XmlArray("CBG_Histogram"), XmlArrayItem("CBG_HistogramItem")]
        public byte[] cBG_Histogram;


        [DataMember(Name = "Results", IsRequired = false, Order = 10)]
        [XmlIgnore]
        public MedLibParamResult[] Results
        {
            get
            {
                return this.results;
            }
            set
            {
                this.results = value;
            }
        }

        [DataMember(Name = "TimeStamp", IsRequired = false, Order = 20)]
        [XmlElement("TimeStamp")]
        public DateTime TimeStamp
        {
            get
            {
                // Counts seconds from 1970-01-01 00:00:00 and returns a DateTime of Unspecified
                // kind; for example, 86400 gives 1970-01-02 00:00:00.
                return (new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(timeStampCommParameter)));
            }
            set
            {
                // Subtract ignores DateTime.Kind, so local and UTC values convert alike.
                // Convert.ToUInt32 rounds to the nearest whole second, with ties going to even:
                // 1.5 becomes 2 and 2.5 becomes 2. It throws OverflowException for dates before
                // the 1970 origin or beyond the uint range.
                timeStampCommParameter = Convert.ToUInt32((value.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);                
            }
        }

        [DataMember(Name = "CBG_Graph", IsRequired = false, Order = 30)]
        [XmlIgnore]
        public ushort[] CBG_Graph
        {
            get
            {
                return this.cBG_Graph;
            }
            set
            {
                this.cBG_Graph = value;
            }
        }

        [DataMember(Name = "CBG_Histogram", IsRequired = false, Order = 40)]
        [XmlIgnore]
        public byte[] CBG_Histogram
        {
            get
            {
                return this.cBG_Histogram;
            }
            set
            {
                this.cBG_Histogram = value;
            }
        }

        /// <summary>
        /// Creates 32 fresh MedLibParamResult objects, so no slot is null, along with a zeroed
        /// 32-item graph and a zeroed 601-item histogram. The timestamp field stays 0, which reads
        /// back as 1970-01-01.
        /// </summary>
        public CGMLastMeasurementResultMessage_DD106()
        {
            this.Results = new MedLibParamResult[32];
            for (int i = 0; i < this.Results.Length; i++)
            {
                this.Results[i] = new MedLibParamResult();
            }
            this.CBG_Graph = new ushort[32];
            this.CBG_Histogram = new byte[601];
        }

   }
}
