/*
 * Holds one history record of measurement values as public ushort fields, each tagged with a
 * CommParameter index, and exposes them through properties that carry DataContract names and
 * orders. Two fields are converted on access: a uint count of seconds since 1970-01-01 becomes
 * TimeStamp, and a ushort flag becomes the bool MarkedAsRead. The constructor pre-allocates the
 * reference array, and ToString builds a one-line summary from the properties.
 */
#pragma warning disable 1591

namespace CalreTec.Serializers.AiOSerializer.Messages.Response
{
	using System;
	using System.Linq;
	using System.Xml.Serialization;
	using System.Xml.Schema;

	using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
	using CalreTec.Serializers.AiOSerializer.Messages;
	using static CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes.ParameterValidator;

	[Serializable]
	public class CGMResultHistoryEntry_DD106 : CommonMessage
	{
		/// <summary>
		/// Raw timestamp in whole seconds since 1970-01-01; it is kept out of XML, so the time
		/// appears there only as the converted TimeStamp element.
		/// </summary>
		[XmlIgnoreAttribute]
		[CommParameter(0)]
		public uint timeStampCommParameter;

		/// <summary>
		/// Each field from ppr through param5 is a plain ushort with CommParameter indices 1 to 32
		/// in declaration order, and a property further down returns and stores it unchanged.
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
		/// The constructor fills this with three zeros, but the property setter accepts an array of
		/// any length, or null.
		/// </summary>
		[XmlIgnoreAttribute]
		[XmlArray("CBG_References")]
		[XmlArrayItem("CBG_Reference")]
		[CommParameter(22)]
		public ushort[] cbg_References;

		/// <summary>
		/// Exposed through CBG_Tag, whose data contract name is DomainValues rather than a CBG
		/// name.
		/// </summary>
		[CommParameter(23)]
		public BloodGlucoseMeasurementTagType cbg_Tag;

		/// <summary>
		/// Backing value for MarkedAsRead: zero reads as false and any other value reads as true.
		/// </summary>
		[XmlIgnoreAttribute]
		[CommParameter(24)]
		public ushort markedAsReadCommParameter;

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "MarkedAsRead", Order = 5)]
		public bool MarkedAsRead
		{
			// Convert.ToBoolean on a ushort is true for any nonzero value, so a stored 2 reads as
			// true.
			get { return Convert.ToBoolean(this.markedAsReadCommParameter); }
			// Writes only 1 or 0, so a stored 2 that is read and written back through this
			// property becomes 1.
			set { this.markedAsReadCommParameter = Convert.ToUInt16(value); }
		}

		/// <summary>
		/// The DateTime is built from a plain 1970-01-01 with unspecified kind, so no time zone
		/// conversion happens in either direction.
		/// </summary>
		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "TimeStamp", Order = 6)]
		public DateTime TimeStamp
		{
			// Example: a stored 86400 gives 1970-01-02 00:00:00, and 0 gives the epoch itself.
			get { return new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(this.timeStampCommParameter)); }
			// Convert.ToUInt32 rounds fractional seconds to the nearest whole value, with ties
			// going to the even number, so 1.5 s is stored as 2. It throws OverflowException for
			// times before the epoch, and for times past uint.MaxValue seconds, around the year
			// 2106.
			set { this.timeStampCommParameter = Convert.ToUInt32((value.Subtract(new DateTime(1970, 1, 1))).TotalSeconds); }
		}

		/// <summary>
		/// DataContractSerializer writes these members by ascending Order rather than by
		/// declaration. Param2 to Param5 (180 to 210) therefore come before O2 (220), and Param1
		/// (320) comes last.
		/// </summary>
		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "PPR", Order = 10)]
		public ushort PPR
		{
			get { return this.ppr; }
			set { this.ppr = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "SpO2", Order = 20)]
		public ushort SpO2
		{
			get { return this.spO2; }
			set { this.spO2 = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Systolic", Order = 30)]
		public ushort Systolic
		{
			get { return this.systolic; }
			set { this.systolic = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Diastolic", Order = 40)]
		public ushort Diastolic
		{
			get { return this.diastolic; }
			set { this.diastolic = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "CBG", Order = 50)]
		public ushort CBG
		{
			get { return this.cbg; }
			set { this.cbg = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Hemoglobin", Order = 60)]
		public ushort Hemoglobin
		{
			get { return this.hemoglobin; }
			set { this.hemoglobin = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "PO2", Order = 70)]
		public ushort PO2
		{
			get { return this.pO2; }
			set { this.pO2 = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "PCO2", Order = 80)]
		public ushort PCO2
		{
			get { return this.pCO2; }
			set { this.pCO2 = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Hematocrit", Order = 90)]
		public ushort Hematocrit
		{
			get { return this.hematocrit; }
			set { this.hematocrit = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "BloodViscosity", Order = 100)]
		public ushort BloodViscosity
		{
			get { return this.bloodViscosity; }
			set { this.bloodViscosity = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "CardiacOutput", Order = 110)]
		public ushort CardiacOutput
		{
			get { return this.cardiacOutput; }
			set { this.cardiacOutput = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "MAP", Order = 120)]
		public ushort MAP
		{
			get { return this.mAP; }
			set { this.mAP = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "CapillaryPH", Order = 130)]
		public ushort CapillaryPH
		{
			get { return this.capillaryPH; }
			set { this.capillaryPH = value; }
		}

		/// <summary>
		/// From here through Param5 the properties are virtual, so a derived class can replace how
		/// these values are read or stored.
		/// </summary>
		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "CapillaryCO2", Order = 140)]
		public virtual ushort CapillaryCO2
		{
			get { return this.capillaryCO2; }
			set { this.capillaryCO2 = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "RedCellsCount", Order = 150)]
		public virtual ushort RedCellsCount
		{
			get { return this.redCellsCount; }
			set { this.redCellsCount = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "StrokeVolume", Order = 160)]
		public virtual ushort StrokeVolume
		{
			get { return this.strokeVolume; }
			set { this.strokeVolume = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "A1C", Order = 170)]
		public virtual ushort A1C
		{
			get { return this.a1C; }
			set { this.a1C = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Param2", Order = 180)]
		public virtual ushort Param2
		{
			get { return this.param2; }
			set { this.param2 = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Param3", Order = 190)]
		public virtual ushort Param3
		{
			get { return this.param3; }
			set { this.param3 = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Param4", Order = 200)]
		public virtual ushort Param4
		{
			get { return this.param4; }
			set { this.param4 = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Param5", Order = 210)]
		public virtual ushort Param5
		{
			get { return this.param5; }
			set { this.param5 = value; }
		}

		/// <summary>
		/// O2 and CBG_References both use Order 220, and Wbc and CBG_Tag both use 230. For such
		/// ties DataContractSerializer orders the members alphabetically by name.
		/// </summary>
		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "O2", Order = 220)]
		public ushort O2
		{
			get { return this.o2; }
			set { this.o2 = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Wbc", Order = 230)]
		public ushort Wbc
		{
			get { return this.wbc; }
			set { this.wbc = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Plt", Order = 240)]
		public ushort Plt
		{
			get { return this.plt; }
			set { this.plt = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "K", Order = 250)]
		public ushort K
		{
			get { return this.k; }
			set { this.k = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Na", Order = 260)]
		public ushort Na
		{
			get { return this.na; }
			set { this.na = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Ca", Order = 270)]
		public ushort Ca
		{
			get { return this.ca; }
			set { this.ca = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Cl", Order = 280)]
		public ushort Cl
		{
			get { return this.cl; }
			set { this.cl = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Bili", Order = 290)]
		public ushort Bili
		{
			get { return this.bili; }
			set { this.bili = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Alt", Order = 300)]
		public ushort Alt
		{
			get { return this.alt; }
			set { this.alt = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Hpi", Order = 310)]
		public ushort Hpi
		{
			get { return this.hpi; }
			set { this.hpi = value; }
		}

		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "Param1", Order = 320)]
		public ushort Param1
		{
			get { return this.param1; }
			set { this.param1 = value; }
		}

		/// <summary>
		/// The cbg_References field is kept out of XML. The reference values therefore appear in
		/// XML only through this property, under the CBG_References element.
		/// </summary>
		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "CBG_Reference", Order = 220)]
		[XmlArray("CBG_References")]
		[XmlArrayItem("CBG_Reference")]
		public ushort[] CBG_References
		{
			get { return this.cbg_References; }
			set { this.cbg_References = value; }
		}

		/// <summary>
		/// Serialized under the data contract name DomainValues and ordered at 230 alongside Wbc.
		/// </summary>
		[System.Runtime.Serialization.DataMember(IsRequired = false, Name = "DomainValues", Order = 230)]
		public BloodGlucoseMeasurementTagType CBG_Tag
		{
			get { return this.cbg_Tag; }
			set { this.cbg_Tag = value; }
		}

		/// <summary>
		/// The summary lists the measurements through Hpi, then the tag, time and read flag. Param1
		/// to Param5 and the CBG reference values are not part of it.
		/// </summary>
		public override string ToString()
		{
			// Each value is appended with a comma-separated "Name = value" prefix, and only the
			// first entry has no leading comma.
			System.Text.StringBuilder sb = new System.Text.StringBuilder(string.Empty);
			sb.Append("PPR = " + this.PPR);
			sb.Append(", SpO2 = " + this.SpO2);
			sb.Append(", Systolic = " + this.Systolic);
			sb.Append(", Diastolic = " + this.Diastolic);
			sb.Append(", CBG = " + this.CBG);
			sb.Append(", Hemoglobin = " + this.Hemoglobin);
			sb.Append(", PO2 = " + this.PO2);
			sb.Append(", PCO2 = " + this.PCO2);
			sb.Append(", Hematocrit = " + this.Hematocrit);
			sb.Append(", BloodViscosity = " + this.BloodViscosity);
			sb.Append(", CardiacOutput = " + this.CardiacOutput);
			sb.Append(", MAP = " + this.MAP);
			sb.Append(", CapillaryPH = " + this.CapillaryPH);
			sb.Append(", CapillaryCO2 = " + this.CapillaryCO2);
			sb.Append(", RedCellsCount = " + this.RedCellsCount);
			sb.Append(", StrokeVolume = " + this.StrokeVolume);
			sb.Append(", A1C = " + this.A1C);
			sb.Append(", O2 = " + this.O2);
			sb.Append(", WBC = " + this.Wbc);
			sb.Append(", Plt = " + this.Plt);
			sb.Append(", K = " + this.K);
			sb.Append(", Na = " + this.Na);
			sb.Append(", Ca = " + this.Ca);
			sb.Append(", Cl = " + this.Cl);
			sb.Append(", Bili = " + this.Bili);
			sb.Append(", Alt = " + this.Alt);
			sb.Append(", Hpi = " + this.Hpi);
			// Reads the field directly, which gives the same value as the CBG_Tag property; the
			// enum prints by its member name.
			sb.Append(", CBG_Tag = " + this.cbg_Tag);
			// String concatenation formats the DateTime with the current culture, so the text
			// differs between machines with different regional settings.
			sb.Append(", TimeStamp = " + this.TimeStamp);
			sb.Append(", MarkedAsRead = " + this.MarkedAsRead.ToString());
			return sb.ToString();
		}	
		
		/// <summary>
		/// A new entry starts with every value zero, a read flag of false and a timestamp of
		/// 1970-01-01.
		/// </summary>
		public CGMResultHistoryEntry_DD106()
		{
			// Allocates three zeroed reference values so that CBG_References is not null on a new
			// instance.
			this.cbg_References = new ushort[3];
		}
	}

}

#pragma warning restore 1591
