/*
 * Defines a device calibration message as fifteen public fields with CommParameter indices 0 to
 * 14. Each field has a property whose DataMember order runs from 10 to 150 in the same sequence.
 * Fourteen of the fields are ushort values passed straight through their properties. Only
 * lastCalibrationDate is a uint holding whole seconds from the epoch used in LastCalibrationDate,
 * which converts it to and from DateTime. Every setter sets the inherited isDirty flag after
 * storing its value, and no setter checks the range named in its VisualizeAttributeRange
 * attribute.
 */
namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
    using System;
    using System.Composition;
    using System.Runtime.Serialization;
    using CalreTec.Serializers.AiOSerializer.IAiOMessage;
    using CalreTec.Serializers.AiOSerializer.KnownTypes;
    using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
    using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

    /// <summary>
    /// The device calibration message.
    /// </summary>
    [Serializable]
    [ExportAiOMessageType((ushort)AiOMessageIDType.DeviceCalibration, typeof(DeviceCalibrationMessage))]
    [Export(typeof(IAiOMessageType))]
    [AiOSerializerMessage(AiOMessageIDType.DeviceCalibration)]
    public class DeviceCalibrationMessage : AiOMessage
    {
        #region Fields

        /// <summary>
        /// This is the only 32-bit field, a count of whole seconds since the LastCalibrationDate
        /// epoch. Its largest value, 4294967295, lies about 136 years after that epoch.
        /// </summary>
        [CommParameter(0)]
        public uint lastCalibrationDate;

        /// <summary>
        /// Each index equals its property's DataMember Order divided by ten, minus one. For
        /// example, rScaleFactor is index 3 and RScaleFactor has Order 40.
        /// </summary>
        [CommParameter(1)]
        public ushort lastCalibrationResult;

        [CommParameter(2)]
        public ushort calibrationTemperature;

        [CommParameter(3)]
        public ushort rScaleFactor;

        [CommParameter(4)]
        public ushort gScaleFactor;

        [CommParameter(5)]
        public ushort bScaleFactor;

        [CommParameter(6)]
        public ushort occRScaleFactor;

        [CommParameter(7)]
        public ushort occGScaleFactor;

        [CommParameter(8)]
        public ushort occBScaleFactor;

        [CommParameter(9)]
        public ushort led740ScaleFactor;

        [CommParameter(10)]
        public ushort led850ScaleFactor;

        [CommParameter(11)]
        public ushort led940ScaleFactor;

        [CommParameter(12)]
        public ushort led625ScaleFactor;

        [CommParameter(13)]
        public ushort param5;

        [CommParameter(14)]
        public ushort param6;
        #endregion

        #region DeviceCalibrationMessage Properties

        /// <summary>
        /// Gets or sets the 'lastCalibrationDate'.Since in device it is stored in terms of seconds.
        /// Converted it into DateTime.
        /// </summary>
        [VisualizeAttributeDateTime("Last Calibration Date")]
        [DataMember(IsRequired = false, Name = "LastCalibrationDate", Order = 10)]
        public DateTime LastCalibrationDate
        {
            get
            {
                // The epoch is built with DateTimeKind.Unspecified, so the result carries no time
                // zone and the stored count is read as wall-clock seconds.
                var startDate = new DateTime(1970, 1, 1);
                return startDate.AddSeconds(Convert.ToDouble(this.lastCalibrationDate));
            }

            set
            {
                // Subtract ignores DateTimeKind, so a Utc or Local value is measured as written.
                // Convert.ToUInt32 rounds TotalSeconds to the nearest whole second, with ties
                // going to even. It throws OverflowException for a time more than half a second
                // before the epoch or beyond the uint limit.
                this.lastCalibrationDate = Convert.ToUInt32(value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
                // This line is reached only if the conversion succeeds, so an OverflowException
                // leaves both the stored seconds and the dirty flag unchanged.
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the last calibration result.
        /// </summary>
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Last Calibration Result")]
        [DataMember(IsRequired = false, Name = "LastCalibrationResult", Order = 20)]
        public ushort LastCalibrationResult
        {
            get
            {
                return this.lastCalibrationResult;
            }
            set
            {
                // The value is stored as given; the 0 to 1000 in the attribute is not checked, so
                // a value such as 5000 is kept.
                this.lastCalibrationResult = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the calibration temperature.
        /// </summary>
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Calibration Temperature")]
        [DataMember(IsRequired = false, Name = "CalibrationTemperature", Order = 30)]
        public ushort CalibrationTemperature
        {
            get
            {
                return this.calibrationTemperature;
            }
            set
            {
                // The field holds a raw ushort; no scaling or unit conversion happens between it
                // and the property.
                this.calibrationTemperature = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the red scale factor.
        /// </summary>
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "R Scale Factor")]
        [DataMember(IsRequired = false, Name = "RScaleFactor", Order = 40)]
        public ushort RScaleFactor
        {
            get
            {
                return this.rScaleFactor;
            }
            set
            {
                // The R, G and B scale factors and their Occ counterparts are six separate fields,
                // and setting one never changes another.
                this.rScaleFactor = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the green scale factor.
        /// </summary>
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "G Scale Factor")]
        [DataMember(IsRequired = false, Name = "GScaleFactor", Order = 50)]
        public ushort GScaleFactor
        {
            get
            {
                return this.gScaleFactor;
            }
            set
            {
                this.gScaleFactor = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the blue scale factor.
        /// </summary>
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "B Scale Factor")]
        [DataMember(IsRequired = false, Name = "BScaleFactor", Order = 60)]
        public ushort BScaleFactor
        {
            get
            {
                return this.bScaleFactor;
            }
            set
            {
                this.bScaleFactor = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the occ red scale factor.
        /// </summary>
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Occ R Scale Factor")]
        [DataMember(IsRequired = false, Name = "OccRScaleFactor", Order = 70)]
        public ushort OccRScaleFactor
        {
            get
            {
                return this.occRScaleFactor;
            }
            set
            {
                this.occRScaleFactor = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the occ green scale factor.
        /// </summary>
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Occ G Scale Factor")]
        [DataMember(IsRequired = false, Name = "OccGScaleFactor", Order = 80)]
        public ushort OccGScaleFactor
        {
            get
            {
                return this.occGScaleFactor;
            }
            set
            {
                this.occGScaleFactor = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the occ blue scale factor.
        /// </summary>
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Occ B Scale Factor")]
        [DataMember(IsRequired = false, Name = "OccBScaleFactor", Order = 90)]
        public ushort OccBScaleFactor
        {
            get
            {
                return this.occBScaleFactor;
            }
            set
            {
                this.occBScaleFactor = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the Led 740nm scale factor.
        /// </summary>
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Led740ScaleFactor")]
        [DataMember(IsRequired = false, Name = "Led740ScaleFactor", Order = 100)]
        public ushort Led740ScaleFactor
        {
            get
            {
                return this.led740ScaleFactor;
            }
            set
            {
                // The four LED scale factors use the same pass-through pattern. Their indices 9 to
                // 12 follow the order 740, 850, 940, 625 rather than rising by the number in the
                // name.
                this.led740ScaleFactor = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the Led 850nm scale factor.
        /// </summary>
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Led850ScaleFactor")]
        [DataMember(IsRequired = false, Name = "Led850ScaleFactor", Order = 110)]
        public ushort Led850ScaleFactor
        {
            get
            {
                return this.led850ScaleFactor;
            }
            set
            {
                this.led850ScaleFactor = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the Led 940nm scale factor.
        /// </summary>
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Led940ScaleFactor")]
        [DataMember(IsRequired = false, Name = "Led940ScaleFactor", Order = 120)]
        public ushort Led940ScaleFactor
        {
            get
            {
                return this.led940ScaleFactor;
            }
            set
            {
                this.led940ScaleFactor = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the Led 625nm scale factor.
        /// </summary>
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Led625ScaleFactor")]
        [DataMember(IsRequired = false, Name = "Led625ScaleFactor", Order = 130)]
        public ushort Led625ScaleFactor
        {
            get
            {
                return this.led625ScaleFactor;
            }
            set
            {
                this.led625ScaleFactor = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the param5.
        /// </summary>
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Param5")]
        [DataMember(IsRequired = false, Name = "Param5", Order = 140)]
        public ushort Param5
        {
            // Param5 and Param6 take indices 13 and 14, after the LED fields, and share the same
            // unchecked 0 to 1000 attribute.
            get
            {
                return this.param5;
            }

            set
            {
                this.param5 = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the param6.
        /// </summary>
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Param6")]
        [DataMember(IsRequired = false, Name = "Param6", Order = 150)]
        public ushort Param6
        {
            get
            {
                return this.param6;
            }

            set
            {
                this.param6 = value;
                // As in every setter here, the message is marked dirty even when the new value
                // equals the old one.
                this.isDirty = true;
            }
        }

        #endregion
    }
}
