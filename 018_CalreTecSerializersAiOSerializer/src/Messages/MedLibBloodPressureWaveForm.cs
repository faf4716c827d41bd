using System;
using System.ComponentModel;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;

namespace CalreTec.Serializers.AiOSerializer.Messages
{
    /// <summary>
    /// The Blood Pressure Wave-form Response class.
    /// </summary>
    [Serializable]
    public class MedLibBloodPressureWaveForm
    {
        /// <exclude/>
        [XmlArray("Wave")]
        [XmlArrayItem("Wave")]
        [CommParameter(0)]
        public ushort[] wave;
        /// <exclude/>
        [XmlElement("Min")]
        [CommParameter(1)]
        public ushort min;
        /// <exclude/>
        [XmlElement("Max")]
        [CommParameter(2)]
        public ushort max;
        /// <summary>
        /// Get Wave.
        /// </summary>
        [XmlIgnore]
        [Description("Wave")]
        public ushort[] Wave
        {
            get { return wave; }
        }
        /// <summary>
        /// Get Min.
        /// </summary>
        [XmlIgnore]
        [Description("Min")]
        public ushort Min
        {
            get { return min; }
        }
        /// <summary>
        /// Get Max.
        /// </summary>
        [XmlIgnore]
        [Description("Max")]
        public ushort Max
        {
            get { return max; }
        }

        /// <exclude/>
        public MedLibBloodPressureWaveForm()
        {
            // 64 wave samples give 128 bytes of array payload for size calculation.
            wave = new ushort[64];
        }
    }

    /// <summary>
    /// The second version of the Blood Pressure Wave-form Response class (DD108).
    /// </summary>
    [Serializable]
    public class MedLibBloodPressureWaveForm_DD108
    {
        /// <exclude/>
        [XmlArray("Wave")]
        [XmlArrayItem("Wave")]
        [CommParameter(0)]
        public ushort[] wave;
        /// <exclude/>
        [XmlArray("WaveAnalysis")]
        [XmlArrayItem("WaveAnalysis")]
        [CommParameter(1)]
        public ushort[] waveAnalysis;
        /// <exclude/>
        [XmlElement("Min")]
        [CommParameter(2)]
        public ushort min;
        /// <exclude/>
        [XmlElement("Max")]
        [CommParameter(3)]
        public ushort max;
        /// <summary>
        /// Get/Set Wave.
        /// </summary>
        [XmlIgnore]
        [Description("Wave")]
        public ushort[] Wave
        {
            get { return wave; }
            set { wave = value; }
        }
        /// <summary>
        /// Get/Set WaveAnalysis
        /// </summary>
        [XmlIgnore]
        [Description("WaveAnalysis")]
        public ushort[] WaveAnalysis
        {
            get { return waveAnalysis; }
            set { waveAnalysis = value; }
        }
        /// <summary>
        /// Get Min.
        /// </summary>
        [XmlIgnore]
        [Description("Min")]
        public ushort Min
        {
            get { return min; }
        }
        /// <summary>
        /// Get Max.
        /// </summary>
        [XmlIgnore]
        [Description("Max")]
        public ushort Max
        {
            get { return max; }
        }
        /// <exclude/>
        /// <summary>
        /// Initializes a new instance of the MedLibBloodPressureWaveForm_DD108 class.
        /// </summary>
        public MedLibBloodPressureWaveForm_DD108()
        {
            // Both arrays default to 64 samples, making this version 128 bytes larger than the
            // original waveform before min/max.
            Wave = new ushort[64];
            WaveAnalysis = new ushort[64];
        }
    }
}
