/*
 * One result-history entry with a time stamp, a read flag, eight 16-bit measurements, three CBG
 * reference values and a CBG tag. Each is stored in a public field tagged with a CommParameter
 * index from 0 to 11. Most properties pass their values through unchanged, while TimeStamp and
 * MarkedAsRead convert the uint seconds and the ushort flag into DateTime and bool. The
 * constructor allocates the reference array, and ToString writes a one-line summary.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Response
{
    [Serializable()]
    public class ResultHistoryEntry : CommonMessage
    {
        /// <summary>
        /// Seconds since the Unix epoch. XmlSerializer skips this field and writes the converted
        /// TimeStamp property instead.
        /// </summary>
        [XmlIgnore()]
        [CommParameter(0)]
        public uint timeStampCommParameter;

        /// <summary>
        /// Values from ppr to pCO2 pass through their properties unchanged, with no range check or
        /// scaling.
        /// </summary>
        [CommParameter(1)]
        public ushort ppr;

        [CommParameter(2)]
        public ushort spO2;

        [CommParameter(3)]
        public ushort systolic;

        [CommParameter(4)]
        public ushort diastolic;

        [CommParameter(5)]
        public ushort cbg;

        [CommParameter(6)]
        public ushort hemoglobin;

        [CommParameter(7)]
        public ushort pO2;

        [CommParameter(8)]
        public ushort pCO2;

        /// <summary>
        /// The constructor sets this to three zeros. XmlSerializer writes the values only through
        /// CBGReferences, as CBG_Reference items.
        /// </summary>
        [XmlIgnore()]
        [CommParameter(9)]
        public ushort[] cbg_References;

        [CommParameter(10)]
        public BloodGlucoseMeasurementTagType cbg_Tag;

        /// <summary>
        /// A nonzero value means the entry was read. The field is hidden from XML in favour of the
        /// MarkedAsRead property.
        /// </summary>
        [XmlIgnore()]
        [CommParameter(11)]
        public ushort markedAsReadCommParameter;

        /// <summary>
        /// Convert.ToBoolean turns any nonzero value, such as 7, into true, and setting true stores
        /// 1.
        /// </summary>
        [DataMember(IsRequired = false, Name = "MarkedAsRead", Order = 5)]
        public bool MarkedAsRead
        {
            get { return Convert.ToBoolean(markedAsReadCommParameter); }
            set { markedAsReadCommParameter = Convert.ToUInt16(value); }
        }

        /// <summary>
        /// The getter adds the stored seconds to the epoch, so 90061 gives one day, one hour, one
        /// minute and one second past it. The setter ignores Kind and rounds to the nearest whole
        /// second. It throws OverflowException for times more than half a second before the epoch
        /// or beyond uint.MaxValue seconds.
        /// </summary>
        [DataMember(IsRequired = false, Name = "TimeStamp", Order = 6)]
        public DateTime TimeStamp
        {
            get
            {
                return new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(timeStampCommParameter));
            }

            set
            {
                timeStampCommParameter = Convert.ToUInt32(value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
            }
        }

        [DataMember(IsRequired = false, Name = "PPR", Order = 10)]
        public ushort PPR
        {
            get
            {
                return ppr;
            }
            set
            {
                ppr = value;
            }
        }
        [DataMember(IsRequired = false, Name = "SpO2", Order = 20)]
        public ushort SpO2
        {
            get
            {
                return spO2;
            }
            set
            {
                spO2 = value;
            }
        }

        [DataMember(IsRequired = false, Name = "Systolic", Order = 30)]
        public ushort Systolic
        {
            get
            {
                return systolic;
            }
            set
            {
                systolic = value;
            }
        }

        [DataMember(IsRequired = false, Name = "Diastolic", Order = 40)]
        public ushort Diastolic
        {
            get
            {
                return diastolic;
            }
            set
            {
                diastolic = value;
            }
        }

        [DataMember(IsRequired = false, Name = "CBG", Order = 50)]
        public ushort CBG
        {
            get
            {
                return cbg;
            }
            set
            {
                cbg = value;
            }
        }

        [DataMember(IsRequired = false, Name = "Hemoglobin", Order = 60)]
        public ushort Hemoglobin
        {
            get
            {
                return hemoglobin;
            }
            set
            {
                hemoglobin = value;
            }
        }

        [DataMember(IsRequired = false, Name = "PO2", Order = 70)]
        public ushort PO2
        {
            get
            {
                return pO2;
            }
            set
            {
                pO2 = value;
            }
        }

        [DataMember(IsRequired = false, Name = "PCO2", Order = 80)]
        public ushort PCO2
        {
            get
            {
                return pCO2;
            }
            set
            {
                pCO2 = value;
            }
        }

        /// <summary>
        /// Returns the stored array itself, so changing its items changes the entry. Assigning
        /// replaces the array, and null is accepted.
        /// </summary>
        [DataMember(IsRequired = false, Name = "CBG_Reference", Order = 90)]
        [XmlArray("CBG_References")]
        [XmlArrayItem("CBG_Reference")]
        public ushort[] CBGReferences
        {
            get
            {
                return cbg_References;
            }
            set
            {
                cbg_References = value;
            }
        }

        /// <summary>
        /// Exposes cbg_Tag under the contract name CBG_Tag, and it holds the enum's zero value
        /// until it is set.
        /// </summary>
        [DataMember(IsRequired = false, Name = "CBG_Tag", Order = 100)]
        public BloodGlucoseMeasurementTagType CBGTag
        {
            get
            {
                return cbg_Tag;
            }
            set
            {
                cbg_Tag = value;
            }
        }

        /// <summary>
        /// Allocates three reference slots, all zero, through the property, so CBGReferences is not
        /// null on a new entry.
        /// </summary>
        public ResultHistoryEntry()
        {
            CBGReferences = new ushort[3];
        }

        /// <summary>
        /// Joins the eight measurements, TimeStamp (in current-culture format) and MarkedAsRead
        /// into one comma-separated line without a newline. The CBG references and the CBG tag are
        /// left out.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder(string.Empty);
            sb.Append("PPR = " + this.PPR);
            sb.Append(", SpO2 = " + this.SpO2);
            sb.Append(", Systolic = " + this.Systolic);
            sb.Append(", Diastolic = " + this.Diastolic);
            sb.Append(", CBG = " + this.CBG);
            sb.Append(", Hemoglobin = " + this.Hemoglobin);
            sb.Append(", PO2 = " + this.PO2);
            sb.Append(", PCO2 = " + this.PCO2);
            sb.Append(", TimeStamp = " + this.TimeStamp);
            sb.Append(", MarkedAsRead = " + this.MarkedAsRead);
            return sb.ToString();
        }
    }
}
