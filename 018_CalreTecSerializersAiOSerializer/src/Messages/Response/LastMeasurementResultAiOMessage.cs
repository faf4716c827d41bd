/*
 * Abstract base for messages that carry a latest measurement: an array of parameter results, a
 * timestamp stored as seconds since 1970-01-01, a ushort graph and a byte histogram. The protected
 * constructor pre-sizes all three arrays, and each result slot is filled with a fresh object, so
 * derived messages start fully allocated.
 */
#pragma warning disable 1591

namespace CalreTec.Serializers.AiOSerializer.Messages.Response
{
	using System;
	using System.Xml.Serialization;
	using System.Xml.Schema;
	using System.Runtime.Serialization;

	using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
	using CalreTec.Serializers.AiOSerializer.Messages;
    using static CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes.ParameterValidator;


    [Serializable]
	public abstract class LastMeasurementResultAiOMessage : AiOMessage
	{  
		[XmlArrayAttribute("MedLibParamResult")]
		[XmlArrayItem("Result")]
		[CommParameter(0)]
		public MedLibParamResult[] results;

		[XmlIgnoreAttribute]
		[CommParameter(1)]
		public uint timeStampCommParameter;

		[XmlArray("CBG_Graph")]
		[XmlArrayItem("CBG_GraphItem")]
		[CommParameter(2)]
		public ushort[] cBG_Graph;

		[XmlArray("CBG_Histogram")]
		[XmlArrayItem("CBG_HistogramItem")]
		[CommParameter(3)]
		public byte[] cBG_Histogram;

		/// <summary>
		/// This and the two array properties below are hidden from XML, so XmlSerializer writes the
		/// arrays through the public fields under their XmlArray element names.
		/// </summary>
		[XmlIgnoreAttribute]
		[DataMember(IsRequired = false, Name = "Results", Order = 10)]
		public MedLibParamResult[] Results
		{
			get { return this.results; }
			set { this.results = value; }
		}

        /// <summary>
        /// Converts the uint seconds field in the same way as the history entry, and the setter
        /// throws OverflowException for times before 1970-01-01.
        /// </summary>
        [XmlElement("TimeStamp")]
		[DataMember(IsRequired = false, Name = "TimeStamp", Order = 20)]
		public DateTime TimeStamp
		{
			get { return new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(this.timeStampCommParameter)); }
			set { this.timeStampCommParameter = Convert.ToUInt32((value.Subtract(new DateTime(1970, 1, 1))).TotalSeconds); }
		}

		[XmlIgnoreAttribute]
		[DataMember(IsRequired = false, Name = "CBG_Graph", Order = 30)]
		public ushort[] CBGGraph
		{
			get { return this.cBG_Graph; }
			set { this.cBG_Graph = value; }
		}

		[XmlIgnoreAttribute]
		[DataMember(IsRequired = false, Name = "CBG_Histogram", Order = 40)]
		public byte[] CBGHistogram
		{
			get { return this.cBG_Histogram; }
			set { this.cBG_Histogram = value; }
		}

        protected LastMeasurementResultAiOMessage()
		{
            // Allocates eight results and creates an object in every slot, so callers can index
            // any of them without a null check.
            this.Results = new MedLibParamResult[8];
            for(int i = 0; i < this.Results.Length; i++)
                this.Results[i] = new MedLibParamResult();

            // The graph starts as 32 zeros and the histogram as 601 zero bytes.
            this.CBGGraph = new ushort[32];
            this.CBGHistogram = new byte[601];
        }

    }

}

#pragma warning restore 1591
