using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages
{
    /// <summary>
    /// One measurement log result as received from the device.
    /// </summary>
    [Serializable]
    public class MeasurementLogEntry : CommonMessage
    {
        /// <exclude/>
        [XmlIgnore]
        [CommParameter(0)]
        public uint timeStampCommParameter;
        /// <exclude/>
        [CommParameter(1)]
        public ushort measuredResult;
        /// <exclude/>
        [CommParameter(2)]
        public ushort measuredResultMin;
        /// <exclude/>
        [CommParameter(3)]
        public ushort measuredResultMax;
        /// <exclude/>
        [CommParameter(4)]
        public ushort[] domainValues;
        /// <exclude/>
        [CommParameter(5)]
        public ushort[] referenceValues;
        /// <exclude/>
        [CommParameter(6)]
        public ushort referenceAvg;
        /// <exclude/>
        [CommParameter(7)]
        public SampleValidityType sampleValidity;
        /// <exclude/>
        [CommParameter(8)]
        public PostMeasurementActionType postMeasurementAction;
        /// <exclude/>
        [CommParameter(9)]
        public PostMeasurementActionType prevCalibrationPostMeasurementAction;	//Previous calibration post-measurement action
        /// <exclude/>
        [CommParameter(10)]
        public byte group;//Active Group during this measurement

        /// <summary>
        /// Get the timestamp of the log result, according to Common Time.
        /// </summary>
        [Description("TimeStamp")]
        [DataMember(IsRequired = false, Name = "TimeStamp", Order = 10)]
        public DateTime TimeStamp
        {
            // The wire value is whole seconds since 1970-01-01, with no time-zone conversion, e.g.
            // 86400 reads as 1970-01-02.
            get { return new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(timeStampCommParameter)); }
            // The setter throws if the date is before 1970 or more than uint.MaxValue seconds
            // after it. TotalSeconds is rounded by Convert.ToUInt32, so sub-second parts round to
            // the nearest second.
            set { timeStampCommParameter = Convert.ToUInt32(value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds); }
        }

        /// <summary>
        /// Get/Set the measured result.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "MeasuredResult", Order = 20)]
        public ushort MeasuredResult
        {
            get { return measuredResult; }
            set { measuredResult = value; }
        }

        /// <summary>
        /// Get the measured result's uncertinty - minimum.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "MeasuredResultMin", Order = 30)]
        public ushort MeasuredResultMin
        {
            get { return measuredResultMin; }
            set { measuredResultMin = value; }
        }

        /// <summary>
        /// Get the measured result's uncertinty - maximum.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "MeasuredResultMax", Order = 40)]
        public ushort MeasuredResultMax
        {
            get { return measuredResultMax; }
            set { measuredResultMax = value; }
        }

        /// <summary>
        /// Get the Domain values of the measurement log result.
        /// </summary>
        [XmlIgnore]
        [Description("DomainValues")]
        [DataMember(IsRequired = false, Name = "DomainValues", Order = 50)]
        public ushort[] DomainValues
        {
            get { return domainValues; }
            set { domainValues = value; }
        }

        /// <summary>
        /// Get the Reference values of the measurement log result.
        /// </summary>
        [XmlIgnore]
        [Description("ReferenceValues")]
        [DataMember(IsRequired = false, Name = "ReferenceValues", Order = 60)]
        public ushort[] ReferenceValues
        {
            get { return referenceValues; }
            set { referenceValues = value; }
        }

        /// <summary>
        ///Get the Reference Avarage.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "ReferenceAvg", Order = 70)]
        public ushort ReferenceAvg
        {
            get { return referenceAvg; }
            set { referenceAvg = value; }
        }

        /// <summary>
        /// Get the Sample validity.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "SampleValidity", Order = 80)]
        public SampleValidityType SampleValidity
        {
            get { return sampleValidity; }
            set { sampleValidity = value; }
        }

        /// <summary>
        /// Get the Post Measurement Action.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "PostMeasurementAction", Order = 90)]
        public PostMeasurementActionType PostMeasurementAction
        {
            get { return postMeasurementAction; }
            set { postMeasurementAction = value; }
        }

        /// <summary>
        /// Get the Previous Calibration Post Measurement Action.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "PrevCalibrationPostMeasurementAction", Order = 100)]
        public PostMeasurementActionType PrevCalibrationPostMeasurementAction
        {
            get { return prevCalibrationPostMeasurementAction; }
            set { prevCalibrationPostMeasurementAction = value; }
        }

        /// <summary>
        /// Get the Group - Device's side
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "Group", Order = 110)]
        public byte Group
        {
            get { return group; }
            set { group = value; }
        }

        /// <exclude/>
        public MeasurementLogEntry()
        {
            // Fixed sizes matter because GetSize measures the current array lengths: 72 + 3
            // ushorts add 150 bytes to the entry size.
            DomainValues = new ushort[72];
            ReferenceValues = new ushort[3];
        }

        /// <exclude/>
        public override string ToString()
        {
            var ret = new StringBuilder(string.Empty);
            ret.AppendLine(("DomainValues:"));
            // The output lists only part of the fields; referenceAvg, sampleValidity and group are
            // not shown.
            for (var i = 0; i < DomainValues.Length; i++)
                ret.Append("DomainValues[" + i + ("] = ") + DomainValues.GetValue(i) + (", "));
            ret.AppendLine(("ReferenceValues:"));
            for (var i = 0; i < ReferenceValues.Length; i++)
                ret.Append("ReferenceValues[" + i + ("] = ") + ReferenceValues.GetValue(i) + (", "));
            ret.AppendLine(("MeasuredResult = ") + MeasuredResult);
            ret.AppendLine(("MeasuredResultMin = ") + MeasuredResultMin);
            ret.AppendLine(("MeasuredResultMax = ") + MeasuredResultMax);
            ret.Append(", TimeStamp = " + TimeStamp);
            ret.Append(", PostMeasurementAction = " + PostMeasurementAction);
            return ret.ToString();
        }

        /// <exclude/>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != typeof(MeasurementLogEntry))
                return false;
            var test = obj as MeasurementLogEntry;
            // Equality compares only the domain values and the timestamp; other fields may differ.
            // Arrays of different lengths are never equal.
            if (test.DomainValues.Length != DomainValues.Length)
                return false;
            for (var i = 0; i < DomainValues.Length; i++)
            {
                if (test == null) throw new NullReferenceException();
                if (test.DomainValues[i] != DomainValues[i])
                    return false;
            }
            return ((MeasurementLogEntry)obj).timeStampCommParameter == this.timeStampCommParameter;
        }

        /// <exclude/>
        public override int GetHashCode()
        {
            // Consistent with Equals, since the hash is derived from the timestamp alone; taking
            // the value modulo Int32.MaxValue keeps the cast to int non-negative.
            return (int)(timeStampCommParameter % Int32.MaxValue);
        }
    }
}
