/*
 * Holds the DD106 sample-vector management message as seventeen public fields tagged with
 * CommParameter indices 0 to 16: six uint fields, a uint array, six ushort fields, two bytes and
 * two byte arrays. Each field has a wrapping property with Description and DataMember metadata.
 * The constructor gives each of the three arrays eight items, and ToString relies on that length.
 * System.Composition exports the class as an IAiOMessageTypeDD106 under the
 * SampleVectorManagement_DD106 ID.
 */
using System;
using System.Linq;
using System.Text;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG._106.Request
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.SampleVectorManagement_DD106)]
    [Export(typeof(IAiOMessageTypeDD106))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.SampleVectorManagement_DD106, typeof(SampleManagementMessage_DD106))]
    public class SampleManagementMessage_DD106 : AiOMessage, IAiOMessageTypeDD106
    {
        /// <summary>
        /// The field declaration order matches the CommParameter indices 0 through 16. DataMember
        /// Order values on the properties follow the same sequence in steps of 10, from 10 to 170.
        /// </summary>
        [CommParameter(0)]
        public uint activeDomainGroup;

        [CommParameter(1)]
        public uint maxNumberOfSamples;

        [CommParameter(2)]
        public uint param1;

        [CommParameter(3)]
        public uint param2;

        [CommParameter(4)]
        public uint param3;

        [CommParameter(5)]
        public uint lastCalibrationDate;

        /// <summary>
        /// XmlArray and XmlArrayItem both use "ScdPCT", so in XML the wrapper element and each item
        /// element share that name. The same pattern applies to TimeGroups and TimeGroupsFences
        /// below.
        /// </summary>
        [CommParameter(6)]
        [XmlArray("ScdPCT"), XmlArrayItem("ScdPCT")]
        public uint[] scdPCT;

        [CommParameter(7)]
        public ushort startSampleIndex;

        [CommParameter(8)]
        public ushort numberOfSamples;

        [CommParameter(9)]
        public ushort algorithmVersion;

        [CommParameter(10)]
        public ushort minRef;

        [CommParameter(11)]
        public ushort maxRef;

        [CommParameter(12)]
        public ushort numberOfMeasurmentsSinceLastCalibration;

        [CommParameter(13)]
        public byte numOfMsrPerDayScdPCT;

        [CommParameter(14)]
        public byte numOfDaysBtwMsrScdPCT;

        /// <summary>
        /// The two byte arrays at indices 15 and 16 are separate arrays. Nothing in this class ties
        /// their lengths to each other or to ScdPct beyond the constructor's initial eight items.
        /// </summary>
        [CommParameter(15)]
        [XmlArray("TimeGroups"), XmlArrayItem("TimeGroups")]
        public byte[] timeGroups;

        [CommParameter(16)]
        [XmlArray("TimeGroupsFences"), XmlArrayItem("TimeGroupsFences")]
        public byte[] timeGroupsFences;

        /// <summary>
        /// The properties do nothing but pass values through to the fields, with no range or length
        /// checks. A value set through a property is exactly what the field holds.
        /// </summary>
        [System.ComponentModel.Description("ActiveDomainGroup")]
        [System.Runtime.Serialization.DataMember(Name = "ActiveDomainGroup", IsRequired = false, Order = 10)]
        public uint ActiveDomainGroup
        {
            get
            {
                return this.activeDomainGroup;
            }
            set
            {
                this.activeDomainGroup = value;
            }
        }

        [System.ComponentModel.Description("MaxNumberOfSamples")]
        [System.Runtime.Serialization.DataMember(Name = "MaxNumberOfSamples", IsRequired = false, Order = 20)]
        public uint MaxNumberOfSamples
        {
            get
            {
                return this.maxNumberOfSamples;
            }
            set
            {
                this.maxNumberOfSamples = value;
            }
        }

        [System.ComponentModel.Description("Param1")]
        [System.Runtime.Serialization.DataMember(Name = "Param1", IsRequired = false, Order = 30)]
        public uint Param1
        {
            get
            {
                return this.param1;
            }
            set
            {
                this.param1 = value;
            }
        }

        [System.ComponentModel.Description("Param2")]
        [System.Runtime.Serialization.DataMember(Name = "Param2", IsRequired = false, Order = 40)]
        public uint Param2
        {
            get
            {
                return this.param2;
            }
            set
            {
                this.param2 = value;
            }
        }

        [System.ComponentModel.Description("Param3")]
        [System.Runtime.Serialization.DataMember(Name = "Param3", IsRequired = false, Order = 50)]
        public uint Param3
        {
            get
            {
                return this.param3;
            }
            set
            {
                this.param3 = value;
            }
        }

        /// <summary>
        /// The date is kept and exposed as a plain uint with no conversion, unlike the DateTime
        /// timestamp handling in CGMLastMeasurementResultMessage_DD106.
        /// </summary>
        [System.ComponentModel.Description("LastCalibrationDate")]
        [System.Runtime.Serialization.DataMember(Name = "LastCalibrationDate", IsRequired = false, Order = 60)]
        public uint LastCalibrationDate
        {
            get
            {
                return this.lastCalibrationDate;
            }
            set
            {
                this.lastCalibrationDate = value;
            }
        }

        /// <summary>
        /// The names use different casing. The field is scdPCT, the property and its DataMember are
        /// ScdPct, and the XML names on the field are ScdPCT. Code that looks members up by name
        /// must use the exact casing.
        /// </summary>
        [System.ComponentModel.Description("ScdPct")]
        [System.Runtime.Serialization.DataMember(Name = "ScdPct", IsRequired = false, Order = 70)]
        public uint[] ScdPct
        {
            get
            {
                return this.scdPCT;
            }
            set
            {
                this.scdPCT = value;
            }
        }

        [System.ComponentModel.Description("StartSampleIndex")]
        [System.Runtime.Serialization.DataMember(Name = "StartSampleIndex", IsRequired = false, Order = 80)]
        public ushort StartSampleIndex
        {
            get
            {
                return this.startSampleIndex;
            }
            set
            {
                this.startSampleIndex = value;
            }
        }

        [System.ComponentModel.Description("NumberOfSamples")]
        [System.Runtime.Serialization.DataMember(Name = "NumberOfSamples", IsRequired = false, Order = 90)]
        public ushort NumberOfSamples
        {
            get
            {
                return this.numberOfSamples;
            }
            set
            {
                this.numberOfSamples = value;
            }
        }

        [System.ComponentModel.Description("AlgorithmVersion")]
        [System.Runtime.Serialization.DataMember(Name = "AlgorithmVersion", IsRequired = false, Order = 100)]
        public ushort AlgorithmVersion
        {
            get
            {
                return this.algorithmVersion;
            }
            set
            {
                this.algorithmVersion = value;
            }
        }

        [System.ComponentModel.Description("MinRef")]
        [System.Runtime.Serialization.DataMember(Name = "MinRef", IsRequired = false, Order = 110)]
        public ushort MinRef
        {
            get
            {
                return this.minRef;
            }
            set
            {
                this.minRef = value;
            }
        }

        [System.ComponentModel.Description("MaxRef")]
        [System.Runtime.Serialization.DataMember(Name = "MaxRef", IsRequired = false, Order = 120)]
        public ushort MaxRef
        {
            get
            {
                return this.maxRef;
            }
            set
            {
                this.maxRef = value;
            }
        }

        [System.ComponentModel.Description("NumberOfMeasurmentsSinceLastCalibration")]
        [System.Runtime.Serialization.DataMember(Name = "NumberOfMeasurmentsSinceLastCalibration", IsRequired = false, Order = 130)]
        public ushort NumberOfMeasurmentsSinceLastCalibration
        {
            get
            {
                return this.numberOfMeasurmentsSinceLastCalibration;
            }
            set
            {
                this.numberOfMeasurmentsSinceLastCalibration = value;
            }
        }

        /// <summary>
        /// Byte-typed, so values are limited to 0 to 255.
        /// </summary>
        [System.ComponentModel.Description("NumOfMsrPerDayScdPct")]
        [System.Runtime.Serialization.DataMember(Name = "NumOfMsrPerDayScdPct", IsRequired = false, Order = 140)]
        public byte NumOfMsrPerDayScdPct
        {
            get
            {
                return this.numOfMsrPerDayScdPCT;
            }
            set
            {
                this.numOfMsrPerDayScdPCT = value;
            }
        }

        [System.ComponentModel.Description("NumOfDaysBtwMsrScdPct")]
        [System.Runtime.Serialization.DataMember(Name = "NumOfDaysBtwMsrScdPct", IsRequired = false, Order = 150)]
        public byte NumOfDaysBtwMsrScdPct
        {
            get
            {
                return this.numOfDaysBtwMsrScdPCT;
            }
            set
            {
                this.numOfDaysBtwMsrScdPCT = value;
            }
        }

        /// <summary>
        /// Its setter takes an array of any length. ToString, however, always reads indices 0 to 7.
        /// </summary>
        [System.ComponentModel.Description("TimeGroups")]
        [System.Runtime.Serialization.DataMember(Name = "TimeGroups", IsRequired = false, Order = 160)]
        public byte[] TimeGroups
        {
            get
            {
                return this.timeGroups;
            }
            set
            {
                this.timeGroups = value;
            }
        }

        [System.ComponentModel.Description("TimeGroupsFences")]
        [System.Runtime.Serialization.DataMember(Name = "TimeGroupsFences", IsRequired = false, Order = 170)]
        public byte[] TimeGroupsFences
        {
            get
            {
                return this.timeGroupsFences;
            }
            set
            {
                this.timeGroupsFences = value;
            }
        }

        /// <summary>
        /// Creates eight zeroed items in each array. Scalar fields keep their default of zero.
        /// </summary>
        public SampleManagementMessage_DD106()
        {
            this.ScdPct = new uint[8];
            this.TimeGroups = new byte[8];
            this.TimeGroupsFences = new byte[8];
        }

        /// <summary>
        /// Prints the scalar values on comma-separated lines, then eight ScdPct lines, more
        /// scalars, then eight TimeGroups lines and eight TimeGroupsFences lines.
        /// </summary>
        public override string ToString()
        {
            StringBuilder Sb = new StringBuilder(string.Empty);
            Sb.Append("ActiveDomainGroup = " + this.ActiveDomainGroup);
            Sb.Append(", MaxNumberOfSamples = " + this.MaxNumberOfSamples);
            Sb.Append(", Param1 = " + this.Param1);
            Sb.Append(", Param2 = " + this.Param2);
            Sb.Append(", Param3 = " + this.Param3);
            // AppendLine ends the first scalar group so that each ScdPct entry gets its own line.
            Sb.AppendLine(", LastCalibrationDate = " + this.LastCalibrationDate);
            // The bound is a fixed 8, not the array length. An array shorter than eight throws
            // IndexOutOfRangeException, a null array throws NullReferenceException, and items past
            // index 7 are not printed.
            for (int i = 0; i < 8; i++)
            {
                Sb.AppendLine("ScdPct[" + i + "] = " + this.ScdPct[i]);
            }
            // This segment starts with a comma even though it follows a line break after the
            // ScdPct entries.
            Sb.Append(", StartSampleIndex = " + this.StartSampleIndex);
            Sb.Append(", NumberOfSamples = " + this.NumberOfSamples);
            Sb.Append(", AlgorithmVersion = " + this.AlgorithmVersion);
            Sb.Append(", MinRef = " + this.MinRef);
            Sb.Append(", MaxRef = " + this.MaxRef);
            Sb.Append(", NumberOfMeasurmentsSinceLastCalibration = " + this.NumberOfMeasurmentsSinceLastCalibration);
            Sb.Append(", NumOfMsrPerDayScdPct = " + this.NumOfMsrPerDayScdPct);
            Sb.AppendLine(", NumOfDaysBtwMsrScdPct = " + this.NumOfDaysBtwMsrScdPct);
            // Has the same fixed bound of eight as the ScdPct loop, so TimeGroups must hold at
            // least eight items.
            for (int i = 0; i < 8; i++)
            {
                Sb.AppendLine("TimeGroups[" + i + "] = " + this.TimeGroups[i]);
            }
            // TimeGroupsFences is also read at indices 0 to 7, whatever its actual length.
            for (int i = 0; i < 8; i++)
            {
                Sb.AppendLine("TimeGroupsFences[" + i + "] = " + this.TimeGroupsFences[i]);
            }
            return Sb.ToString();
        }
    }
}
