/*
 * One result-history entry holding a time stamp, a read flag, many 16-bit measurement values,
 * three CBG reference values and a CBG tag. Each value lives in a public field tagged with a
 * CommParameter index and is wrapped by a matching property. The time stamp and the read flag are
 * converted between their stored forms (uint seconds, ushort flag) and DateTime or bool.
 * DataMember attributes set the contract names and order for DataContractSerializer, while
 * XmlSerializer works from the public fields and read/write properties. The constructor allocates
 * the reference array, and ToString builds a one-line summary.
 */
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using System;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.Response
{
    public class MTXResultHistoryEntry : CommonMessage
    {
        /// <summary>
        /// Seconds since the Unix epoch. XmlSerializer skips this field and writes the converted
        /// TimeStamp property instead.
        /// </summary>
        [XmlIgnore]
        [CommParameter(0)]
        public uint timeStampCommParameter;

        /// <summary>
        /// The measurement fields are plain ushort values, and their properties pass them through
        /// unchanged, with no scaling, units or range checks.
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

        [CommParameter(9)]
        public ushort hematocrit;

        [CommParameter(10)]
        public ushort bloodViscosity;

        [CommParameter(11)]
        public ushort cardiacOutput;

        [CommParameter(12)]
        public ushort mAP;

        [CommParameter(13)]
        public ushort capillaryPH;

        [CommParameter(14)]
        public ushort capillaryCO2;

        [CommParameter(15)]
        public ushort redCellsCount;

        [CommParameter(16)]
        public ushort strokeVolume;

        [CommParameter(17)]
        public ushort a1C;

        [CommParameter(18)]
        public ushort o2;

        [CommParameter(19)]
        public ushort wbc;

        [CommParameter(20)]
        public ushort plt;

        [CommParameter(21)]
        public ushort k;

        [CommParameter(22)]
        public ushort na;

        [CommParameter(23)]
        public ushort ca;

        [CommParameter(24)]
        public ushort cl;

        [CommParameter(25)]
        public ushort bili;

        [CommParameter(26)]
        public ushort alt;

        [CommParameter(27)]
        public ushort hpi;

        /// <summary>
        /// param1 to param5 are generic slots. Param1 has the last data-member order (320), while
        /// Param2 to Param5 come between A1C and O2.
        /// </summary>
        [CommParameter(28)]
        public ushort param1;

        [CommParameter(29)]
        public ushort param2;

        [CommParameter(30)]
        public ushort param3;

        [CommParameter(31)]
        public ushort param4;

        [CommParameter(32)]
        public ushort param5;

        /// <summary>
        /// The constructor sets this to three zeros. XmlSerializer skips the field and writes the
        /// values through CBG_References as CBG_Reference items.
        /// </summary>
        [XmlIgnore]
        [CommParameter(22)]
        public ushort[] cbg_References;

        /// <summary>
        /// CBG tag of type BloodGlucoseMeasurementTagType, which holds the enum's zero value until
        /// it is set.
        /// </summary>
        [CommParameter(23)]
        public BloodGlucoseMeasurementTagType cbg_Tag;

        /// <summary>
        /// Read flag stored as a ushort. XmlSerializer skips it and writes the bool MarkedAsRead
        /// instead.
        /// </summary>
        [XmlIgnore]
        [CommParameter(24)]
        public ushort markedAsReadCommParameter;

        /// <summary>
        /// Any nonzero stored value reads as true (for example, 3 gives true), and setting true
        /// stores 1 while false stores 0.
        /// </summary>
        [DataMember(IsRequired = false, Name = "MarkedAsRead", Order = 5)]
        public bool MarkedAsRead
        {
            get => Convert.ToBoolean(markedAsReadCommParameter);
            set => markedAsReadCommParameter = Convert.ToUInt16(value);
        }

        /// <summary>
        /// The getter adds the seconds to the epoch, so 3600 gives one hour past it, with Kind
        /// Unspecified. The setter measures the span from the epoch regardless of Kind and rounds
        /// to the nearest second with midpoints to even, so 0.5 s becomes 0 and 1.5 s becomes 2. It
        /// throws OverflowException for times more than half a second before the epoch or beyond
        /// uint.MaxValue seconds.
        /// </summary>
        [DataMember(IsRequired = false, Name = "TimeStamp", Order = 6)]
        public DateTime TimeStamp
        {
            get => new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(timeStampCommParameter));
            set => timeStampCommParameter = Convert.ToUInt32(value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
        }

        [DataMember(IsRequired = false, Name = "PPR", Order = 10)]
        public ushort PPR { get => ppr; set => ppr = value; }

        [DataMember(IsRequired = false, Name = "SpO2", Order = 20)]
        public ushort SpO2 { get => spO2; set => spO2 = value; }

        [DataMember(IsRequired = false, Name = "Systolic", Order = 30)]
        public ushort Systolic { get => systolic; set => systolic = value; }

        [DataMember(IsRequired = false, Name = "Diastolic", Order = 40)]
        public ushort Diastolic { get => diastolic; set => diastolic = value; }

        [DataMember(IsRequired = false, Name = "CBG", Order = 50)]
        public ushort CBG { get => cbg; set => cbg = value; }

        [DataMember(IsRequired = false, Name = "Hemoglobin", Order = 60)]
        public ushort Hemoglobin { get => hemoglobin; set => hemoglobin = value; }

        [DataMember(IsRequired = false, Name = "PO2", Order = 70)]
        public ushort PO2 { get => pO2; set => pO2 = value; }

        [DataMember(IsRequired = false, Name = "PCO2", Order = 80)]
        public ushort PCO2 { get => pCO2; set => pCO2 = value; }

        [DataMember(IsRequired = false, Name = "Hematocrit", Order = 90)]
        public ushort Hematocrit { get => hematocrit; set => hematocrit = value; }

        [DataMember(IsRequired = false, Name = "BloodViscosity", Order = 100)]
        public ushort BloodViscosity { get => bloodViscosity; set => bloodViscosity = value; }

        [DataMember(IsRequired = false, Name = "CardiacOutput", Order = 110)]
        public ushort CardiacOutput { get => cardiacOutput; set => cardiacOutput = value; }

        [DataMember(IsRequired = false, Name = "MAP", Order = 120)]
        public ushort MAP { get => mAP; set => mAP = value; }

        [DataMember(IsRequired = false, Name = "CapillaryPH", Order = 130)]
        public ushort CapillaryPH { get => capillaryPH; set => capillaryPH = value; }

        /// <summary>
        /// CapillaryCO2 through Param5 are virtual, so a subclass can replace them. ToString reads
        /// CapillaryCO2, RedCellsCount, StrokeVolume and A1C through these properties, so an
        /// override also changes its text.
        /// </summary>
        [DataMember(IsRequired = false, Name = "CapillaryCO2", Order = 140)]
        public virtual ushort CapillaryCO2 { get => capillaryCO2; set => capillaryCO2 = value; }

        [DataMember(IsRequired = false, Name = "RedCellsCount", Order = 150)]
        public virtual ushort RedCellsCount { get => redCellsCount; set => redCellsCount = value; }

        [DataMember(IsRequired = false, Name = "StrokeVolume", Order = 160)]
        public virtual ushort StrokeVolume { get => strokeVolume; set => strokeVolume = value; }

        [DataMember(IsRequired = false, Name = "A1C", Order = 170)]
        public virtual ushort A1C { get => a1C; set => a1C = value; }

        [DataMember(IsRequired = false, Name = "Param2", Order = 180)]
        public virtual ushort Param2 { get => param2; set => param2 = value; }

        [DataMember(IsRequired = false, Name = "Param3", Order = 190)]
        public virtual ushort Param3 { get => param3; set => param3 = value; }

        [DataMember(IsRequired = false, Name = "Param4", Order = 200)]
        public virtual ushort Param4 { get => param4; set => param4 = value; }

        [DataMember(IsRequired = false, Name = "Param5", Order = 210)]
        public virtual ushort Param5 { get => param5; set => param5 = value; }

        [DataMember(IsRequired = false, Name = "O2", Order = 220)]
        public ushort O2 { get { return o2; } set { o2 = value; } }

        [DataMember(IsRequired = false, Name = "Wbc", Order = 230)]
        public ushort Wbc { get { return wbc; } set { wbc = value; } }

        [DataMember(IsRequired = false, Name = "Plt", Order = 240)]
        public ushort Plt { get { return plt; } set { plt = value; } }

        [DataMember(IsRequired = false, Name = "K", Order = 250)]
        public ushort K { get { return k; } set { k = value; } }

        [DataMember(IsRequired = false, Name = "Na", Order = 260)]
        public ushort Na { get { return na; } set { na = value; } }

        [DataMember(IsRequired = false, Name = "Ca", Order = 270)]
        public ushort Ca { get { return ca; } set { ca = value; } }

        [DataMember(IsRequired = false, Name = "Cl", Order = 280)]
        public ushort Cl { get { return cl; } set { cl = value; } }

        [DataMember(IsRequired = false, Name = "Bili", Order = 290)]
        public ushort Bili { get { return bili; } set { bili = value; } }

        [DataMember(IsRequired = false, Name = "Alt", Order = 300)]
        public ushort Alt { get { return alt; } set { alt = value; } }

        [DataMember(IsRequired = false, Name = "Hpi", Order = 310)]
        public ushort Hpi { get { return hpi; } set { hpi = value; } }

        [DataMember(IsRequired = false, Name = "Param1", Order = 320)]
        public ushort Param1 { get { return param1; } set { param1 = value; } }

        /// <summary>
        /// Returns the stored array itself rather than a copy, so changing its items changes the
        /// entry. Assigning replaces the array, and null is accepted and stored as is.
        /// </summary>
        [DataMember(IsRequired = false, Name = "CBG_Reference", Order = 220)]
        [XmlArray("CBG_References")]
        [XmlArrayItem("CBG_Reference")]
        public ushort[] CBG_References { get => cbg_References; set => cbg_References = value; }

        /// <summary>
        /// The data-contract name for this tag is DomainValues, so readers of that output must look
        /// for DomainValues rather than CBG_Tag.
        /// </summary>
        [DataMember(IsRequired = false, Name = "DomainValues", Order = 230)]
        public BloodGlucoseMeasurementTagType CBG_Tag { get => cbg_Tag; set => cbg_Tag = value; }

        /// <summary>
        /// Gives every new entry three reference slots, all zero, so CBG_References is not null
        /// unless something later assigns null.
        /// </summary>
        public MTXResultHistoryEntry()
        {
            CBG_References = new ushort[3];
        }

        /// <summary>
        /// Builds one comma-separated line without a trailing newline, such as "PPR = 72, SpO2 =
        /// 98, ...". TimeStamp is formatted with the current culture, and MarkedAsRead prints True
        /// or False. Param1 to Param5, CBG_References and CBG_Tag are not printed.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder(string.Empty);
            sb.Append("PPR = " + PPR);
            sb.Append(", SpO2 = " + SpO2);
            sb.Append(", Systolic = " + Systolic);
            sb.Append(", Diastolic = " + Diastolic);
            sb.Append(", CBG = " + CBG);
            sb.Append(", Hemoglobin = " + Hemoglobin);
            sb.Append(", PO2 = " + PO2);
            sb.Append(", PCO2 = " + PCO2);
            sb.Append(", Hematocrit = " + Hematocrit);
            sb.Append(", BloodViscosity = " + BloodViscosity);
            sb.Append(", CardiacOutput = " + CardiacOutput);
            sb.Append(", MAP = " + MAP);
            sb.Append(", CapillaryPH = " + CapillaryPH);
            sb.Append(", CapillaryCO2 = " + CapillaryCO2);
            sb.Append(", RedCellsCount = " + RedCellsCount);
            sb.Append(", StrokeVolume = " + StrokeVolume);
            sb.Append(", A1C = " + A1C);
            sb.Append(", O2 = " + O2);
            sb.Append(", WBC = " + Wbc);
            sb.Append(", Plt = " + Plt);
            sb.Append(", K = " + K);
            sb.Append(", Na = " + Na);
            sb.Append(", Ca = " + Ca);
            sb.Append(", Cl = " + Cl);
            sb.Append(", Bili = " + Bili);
            sb.Append(", Alt = " + Alt);
            sb.Append(", Hpi = " + Hpi);
            sb.Append(", TimeStamp = " + TimeStamp);
            sb.Append(", MarkedAsRead = " + MarkedAsRead);
            return sb.ToString();
        }
    }
}
