/*
 * Defines the device configuration response message: each device setting is kept in a raw public
 * field tagged with a CommParameter index from 0 to 20, and a matching public property exposes
 * that field to XML and data-contract serialization and to the Visualize* attributes. The raw
 * fields are XmlIgnore, so XML carries each value once, under its property's element name. Most
 * setters also raise the inherited isDirty flag. DeviceDateTime converts between the raw uint
 * field, a count of seconds since 1970-01-01, and a DateTime. ToString builds a readable dump of
 * all the settings through the properties.
 */
using System;
using System.Composition;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
    /// <summary>
    /// The message id DeviceAiOConfiguration appears in both the serializer attribute and the
    /// export attribute, and the export attribute pairs it with this type through
    /// System.Composition under the IAiOMessageType contract. If a new message class is copied from
    /// this one, both ids must be changed together.
    /// </summary>
    [AiOSerializerMessage(AiOMessageIDType.DeviceAiOConfiguration)]
    [Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((int)AiOMessageIDType.DeviceAiOConfiguration, typeof(DeviceAiOConfigurationMessage))]
    public class DeviceAiOConfigurationMessage : AiOMessage
    {

        #region Commparameters

        /// <summary>
        /// Holds the device clock as whole seconds since 1970-01-01, which limits the date range.
        /// For example, 0 is 1970-01-01 00:00:00 and uint.MaxValue (4294967295) falls in February
        /// 2106. Code should set DeviceDateTime rather than this field.
        /// </summary>
        [XmlIgnore]
        [CommParameter(0)]
        public uint deviceDateTimeCommParameter;

        /// <summary>
        /// Any ushort can be stored here; nothing in this class holds it to the 0 to 100 range
        /// named on the DisplayBrightness property.
        /// </summary>
        [XmlIgnore]
        [CommParameter(1)]
        public ushort displayBrightness;

        /// <summary>
        /// These fields differ from the Param_1 to Param_3 properties only by the underscore. The
        /// property carries the XML element name "Param1", and that name does not clash with this
        /// field only because the field is XmlIgnore.
        /// </summary>
        [XmlIgnore]
        [CommParameter(2)]
        public ushort Param1;

        [XmlIgnore]
        [CommParameter(3)]
        public ushort Param2;

        [XmlIgnore]
        [CommParameter(4)]
        public ushort Param3;

        /// <summary>
        /// Enum fields keep the enum value itself, so the property getters and setters for these
        /// fields need no cast.
        /// </summary>
        [XmlIgnore]
        [CommParameter(5)]
        public UnitSystemType unitSystem;

        [XmlIgnore]
        [CommParameter(6)]
        public BloodGlucoseUnitType bloodGlucoseUnitsFormats;

        [XmlIgnore]
        [CommParameter(7)]
        public DateFormatType dateFormat;

        [XmlIgnore]
        [CommParameter(8)]
        public TimeFormatType timeFormat;

        [XmlIgnore]
        [CommParameter(9)]
        public TimeZoneType timeZone;

        [XmlIgnore]
        [CommParameter(10)]
        public DaylightSavingType daylightSaving;

        [XmlIgnore]
        [CommParameter(11)]
        public LanguageType language;

        [XmlIgnore]
        [CommParameter(12)]
        public MeasuramentModeType measurementMode;

        [XmlIgnore]
        [CommParameter(13)]
        public HistoryAutoSaveType historyAutoSaveMode;

        /// <summary>
        /// The byte fields from here on hold 0 to 255. A byte property setter cannot receive a
        /// larger value without an explicit cast at the call site, and an unchecked cast would wrap
        /// it.
        /// </summary>
        [XmlIgnore]
        [CommParameter(14)]
        public byte numberOfCBG_References;

        [XmlIgnore]
        [CommParameter(15)]
        public byte Param4;

        [XmlIgnore]
        [CommParameter(16)]
        public byte Param5;

        [XmlIgnore]
        [CommParameter(17)]
        public byte Param6;

        [XmlIgnore]
        [CommParameter(18)]
        public byte Param7;

        [XmlIgnore]
        [CommParameter(19)]
        public byte Param8;

        [XmlIgnore]
        [CommParameter(20)]
        public byte Param9;

        #endregion

        #region Properties

        /// <summary>
        /// Order values rise in steps of 10, in the same order as the CommParameter indices. New
        /// members can therefore be inserted between existing ones without renumbering.
        /// </summary>
        [XmlElement("DeviceDateTime")]
        [VisualizeAttributeDateTime("Device Date Time")]
        [DataMember(IsRequired = false, Name = "DeviceDateTime", Order = 10)]
        public virtual DateTime DeviceDateTime
        {
            get
            {
                // Adds the stored seconds to the 1970-01-01 base. For example, 86400 gives
                // 1970-01-02 00:00:00 and 90061 gives 1970-01-02 01:01:01. The result has
                // DateTimeKind.Unspecified, and no time-zone shift is applied here.
                return new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(this.deviceDateTimeCommParameter));
            }

            set
            {
                // Convert.ToUInt32(double) rounds to the nearest integer and picks the even one on
                // a tie. For example, a value 1.5 s past the base stores 2, and a value 2.5 s past
                // stores 2. A date before 1970-01-01 or after the uint range throws
                // OverflowException, and the field then stays unchanged. Subtract ignores
                // DateTimeKind, so a UTC value and a local value with the same clock reading store
                // the same number. Unlike the other setters, this one leaves isDirty untouched.
                this.deviceDateTimeCommParameter = Convert.ToUInt32(value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
            }
        }

        [XmlElement("DisplayBrightness")]
        [VisualizeAttributeRange(0, 100, 5, 0, 100, "Display Brightness")]
        [DataMember(IsRequired = false, Name = "DisplayBrightness", Order = 20)]
        public virtual ushort DisplayBrightness
        {
            get
            {
                return this.displayBrightness;
            }

            set
            {
                this.displayBrightness = value;
                // The flag is set on every assignment, even when the new value equals the old one.
                this.isDirty = true;
            }
        }

        /// <summary>
        /// The XML element name "Param1" differs from the data-contract name "Param_1". A document
        /// written by one serializer will therefore not use the same names as one written by the
        /// other.
        /// </summary>
        [XmlElement("Param1")]
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Param1")]
        [DataMember(IsRequired = false, Name = "Param_1", Order = 30)]
        public ushort Param_1
        {
            get
            {
                return this.Param1;
            }

            set
            {
                this.Param1 = value;
                this.isDirty = true;
            }
        }

        [XmlElement("Param2")]
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Param2")]
        [DataMember(IsRequired = false, Name = "Param_2", Order = 40)]
        public ushort Param_2
        {
            get
            {
                return this.Param2;
            }

            set
            {
                this.Param2 = value;
                this.isDirty = true;
            }
        }

        [XmlElement("Param3")]
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Param3")]
        [DataMember(IsRequired = false, Name = "Param_3", Order = 50)]
        public ushort Param_3
        {
            get
            {
                return this.Param3;
            }

            set
            {
                this.Param3 = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// XML and data contracts write enum values by member name. A value outside the enum's
        /// named members can still be stored, because the setter does no checking.
        /// </summary>
        [XmlElement("UnitSystem")]
        [VisualizeAttributeEnum("Unit System", typeof(UnitSystemType))]
        [DataMember(IsRequired = false, Name = "UnitSystem", Order = 60)]
        public virtual UnitSystemType UnitSystem
        {
            get
            {
                return this.unitSystem;
            }

            set
            {
                this.unitSystem = value;
                this.isDirty = true;
            }
        }

        [XmlElement("BloodGlucoseUnitsFormats")]
        [VisualizeAttributeEnum("BloodGlucose Units Formats", typeof(BloodGlucoseUnitType))]
        [DataMember(IsRequired = false, Name = "BloodGlucoseUnitsFormats", Order = 70)]
        public virtual BloodGlucoseUnitType BloodGlucoseUnitsFormats
        {
            get
            {
                return this.bloodGlucoseUnitsFormats;
            }

            set
            {
                this.bloodGlucoseUnitsFormats = value;
                this.isDirty = true;
            }
        }
        
        [XmlElement("DateFormat")]
        [VisualizeAttributeEnum("Date Format", typeof(DateFormatType))]
        [DataMember(IsRequired = false, Name = "DateFormat", Order = 80)]
        public virtual DateFormatType DateFormat
        {
            get
            {
                return this.dateFormat;
            }

            set
            {
                this.dateFormat = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// TimeFormat and TimeZone pass an extra argument of 1 to VisualizeAttributeEnum, which the
        /// other enum properties here do not pass.
        /// </summary>
        [XmlElement("TimeFormat")]
        [VisualizeAttributeEnum("Time Format", typeof(TimeFormatType), 1)]
        [DataMember(IsRequired = false, Name = "TimeFormat", Order = 90)]
        public virtual TimeFormatType TimeFormat
        {
            get
            {
                return this.timeFormat;
            }

            set
            {
                this.timeFormat = value;
                this.isDirty = true;
            }
        }

        [XmlElement("TimeZone")]
        [VisualizeAttributeEnum("Time Zone", typeof(TimeZoneType), 1)]
        [DataMember(IsRequired = false, Name = "TimeZone", Order = 100)]
        public virtual TimeZoneType TimeZone
        {
            get
            {
                return this.timeZone;
            }

            set
            {
                this.timeZone = value;
                this.isDirty = true;
            }
        }

        [XmlElement("DaylightSaving")]
        [VisualizeAttributeEnum("Daylight Saving", typeof(DaylightSavingType))]
        [DataMember(IsRequired = false, Name = "DaylightSaving", Order = 110)]
        public virtual DaylightSavingType DaylightSaving
        {
            get
            {
                return this.daylightSaving;
            }

            set
            {
                this.daylightSaving = value;
                this.isDirty = true;
            }
        }

        [XmlElement("Language")]
        [VisualizeAttributeEnum("Language", typeof(LanguageType))]
        [DataMember(IsRequired = false, Name = "Language", Order = 120)]
        public virtual LanguageType Language
        {
            get
            {
                return this.language;
            }

            set
            {
                this.language = value;
                this.isDirty = true;
            }
        }

        [XmlElement("MeasurementMode")]
        [VisualizeAttributeEnum("Measurement Mode", typeof(MeasuramentModeType))]
        [DataMember(IsRequired = false, Name = "MeasurementMode", Order = 130)]
        public virtual MeasuramentModeType MeasurementMode
        {
            get
            {
                return this.measurementMode;
            }

            set
            {
                this.measurementMode = value;
                this.isDirty = true;
            }
        }

        [XmlElement("HistoryAutoSaveMode")]
        [VisualizeAttributeEnum("History Auto Save Mode", typeof(HistoryAutoSaveType))]
        [DataMember(IsRequired = false, Name = "HistoryAutoSaveMode", Order = 140)]
        public virtual HistoryAutoSaveType HistoryAutoSaveMode
        {
            get
            {
                return this.historyAutoSaveMode;
            }

            set
            {
                this.historyAutoSaveMode = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// The property name has no underscore, but the XML and data-contract names are fixed as
        /// "NumberOfCBG_References". Renaming the property does not change serialized documents.
        /// The 0 to 72 range belongs to the attribute only, and the setter accepts any byte.
        /// </summary>
        [XmlElement("NumberOfCBG_References")]
        [VisualizeAttributeRange(0, 72, 1, 0, 72, "Number Of CBG References")]
        [DataMember(IsRequired = false, Name = "NumberOfCBG_References", Order = 150)]
        public virtual byte NumberOfCBGReferences
        {
            get
            {
                return this.numberOfCBG_References;
            }

            set
            {
                this.numberOfCBG_References = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Param_4 to Param_9 repeat the pattern of Param_1 to Param_3 over byte fields, with the
        /// attribute range widened to the full 0 to 255.
        /// </summary>
        [XmlElement("Param4")]
        [VisualizeAttributeRange(0, 255, 10, 0, 255, "Param4")]
        [DataMember(IsRequired = false, Name = "Param_4", Order = 160)]
        public byte Param_4
        {
            get
            {
                return this.Param4;
            }

            set
            {
                this.Param4 = value;
                this.isDirty = true;
            }
        }

        [XmlElement("Param5")]
        [VisualizeAttributeRange(0, 255, 10, 0, 255, "Param5")]
        [DataMember(IsRequired = false, Name = "Param_5", Order = 170)]
        public byte Param_5
        {
            get
            {
                return this.Param5;
            }

            set
            {
                this.Param5 = value;
                this.isDirty = true;
            }
        }

        [XmlElement("Param6")]
        [VisualizeAttributeRange(0, 255, 10, 0, 255, "Param6")]
        [DataMember(IsRequired = false, Name = "Param_6", Order = 180)]
        public byte Param_6
        {
            get
            {
                return this.Param6;
            }

            set
            {
                this.Param6 = value;
                this.isDirty = true;
            }
        }

        [XmlElement("Param7")]
        [VisualizeAttributeRange(0, 255, 10, 0, 255, "Param7")]
        [DataMember(IsRequired = false, Name = "Param_7", Order = 190)]
        public byte Param_7
        {
            get
            {
                return this.Param7;
            }

            set
            {
                this.Param7 = value;
                this.isDirty = true;
            }
        }

        [XmlElement("Param8")]
        [VisualizeAttributeRange(0, 255, 10, 0, 255, "Param8")]
        [DataMember(IsRequired = false, Name = "Param_8", Order = 200)]
        public byte Param_8
        {
            get
            {
                return this.Param8;
            }

            set
            {
                this.Param8 = value;
                this.isDirty = true;
            }
        }

        [XmlElement("Param9")]
        [VisualizeAttributeRange(0, 255, 10, 0, 255, "Param9")]
        [DataMember(IsRequired = false, Name = "Param_9", Order = 210)]
        public byte Param_9
        {
            get
            {
                return this.Param9;
            }

            set
            {
                this.Param9 = value;
                this.isDirty = true;
            }
        }

        #endregion

        /// <summary>
        /// Reads every value through its property, so DeviceDateTime is shown as a converted date
        /// rather than raw seconds.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder(string.Empty);
            // String concatenation formats the DateTime and the numbers with the current thread
            // culture, so the text differs between machines and is unsuitable for parsing.
            stringBuilder.AppendLine("Device DateTime : " + this.DeviceDateTime + ", ");
            stringBuilder.AppendLine("Display Brightness : " + this.DisplayBrightness + ", ");
            stringBuilder.AppendLine("Param 1 : " + this.Param_1 + ", ");
            stringBuilder.AppendLine("Param 2 : " + this.Param_2 + ", ");
            stringBuilder.AppendLine("Param 3 : " + this.Param_3 + ", ");
            stringBuilder.AppendLine("UnitSystem : " + this.UnitSystem + ", ");
            stringBuilder.AppendLine("Blood Glucose Units Formats : " + this.BloodGlucoseUnitsFormats + ", ");
            stringBuilder.AppendLine("Date Format : " + this.DateFormat + ", ");
            stringBuilder.AppendLine("Time Format : " + this.TimeFormat + ", ");
            stringBuilder.AppendLine("Time Zone   : " + this.TimeZone + ", ");
            stringBuilder.AppendLine("Daylight Saving : " + this.DaylightSaving + ", ");
            stringBuilder.AppendLine("Language : " + this.Language + ", ");
            stringBuilder.AppendLine("Measurement Mode : " + this.MeasurementMode + ", ");
            stringBuilder.AppendLine("History AutoSave Mode : " + this.HistoryAutoSaveMode + ", ");
            stringBuilder.AppendLine("Number Of CBG References : " + this.NumberOfCBGReferences + ", ");
            stringBuilder.AppendLine("Param 4 : " + this.Param_4 + ", ");
            stringBuilder.AppendLine("Param 5 : " + this.Param_5 + ", ");
            stringBuilder.AppendLine("Param 6 : " + this.Param_6 + ", ");
            stringBuilder.AppendLine("Param 7 : " + this.Param_7 + ", ");
            stringBuilder.AppendLine("Param 8 : " + this.Param_8 + ", ");
            // Every other line ends with ", " before its line break; this last line does not.
            stringBuilder.AppendLine("Param 9 : " + this.Param_9);
            return stringBuilder.ToString();
        }
    }
}
