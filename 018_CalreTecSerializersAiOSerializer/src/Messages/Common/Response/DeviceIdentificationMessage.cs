namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
    using System;
    using System.Composition;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Xml.Serialization;
    using CalreTec.Serializers.AiOSerializer.IAiOMessage;
    using CalreTec.Serializers.AiOSerializer.KnownTypes;
    using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
    using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

    /// <summary>
    /// The device identification message.
    /// </summary>
    [Serializable]
    [ExportAiOMessageType((ushort)AiOMessageIDType.DeviceIdentification, typeof(DeviceIdentificationMessage))]
    [Export(typeof(IAiOMessageType))]
    [Export(typeof(IAiOMessageTypeInit))]
    [AiOSerializerMessage(AiOMessageIDType.DeviceIdentification)]
    public class DeviceIdentificationMessage : AiOMessage, IAiOMessageTypeInit, IAiOMessageType
    {
        #region Fields

        /// <summary>
        /// The public fields carry the wire format through CommParameter indices 0 to 10, and the
        /// properties carry the XML and DataMember format; the property setters here do not set
        /// isDirty.
        /// </summary>
        [XmlIgnore]
        [CommParameter(0)]
        public ushort PartNumber;

        /// <summary>
        /// Fixed 16-character string with no length field, unlike the personalization names.
        /// </summary>
        [XmlIgnore]
        [ArraySizeField(16)]
        [CommParameter(1)]
        public string SerialNumber;

        [XmlIgnore]
        [CommParameter(2)]
        public ushort LicenseSubscriptionStatus;

        [XmlIgnore]
        [CommParameter(3)]
        public ushort HardwareVersion;

        /// <summary>
        /// Versions are held packed into one ushort, with the high byte as major and the low byte
        /// as minor; the string properties convert in both directions.
        /// </summary>
        [XmlIgnore]
        [CommParameter(4)]
        public ushort McuFirmwareVersion;

        [XmlIgnore]
        [CommParameter(5)]
        public ushort DspFirmwareVersion;

        [XmlIgnore]
        [CommParameter(6)]
        public ushort DeviceDataDictionaryVersion;

        [XmlIgnore]
        [CommParameter(7)]
        public ushort Param1;

        [XmlIgnore]
        [CommParameter(8)]
        public ushort Param2;

        [XmlIgnore]
        [CommParameter(9)]
        public ushort Param3;

        [XmlIgnore]
        [CommParameter(10)]
        public ushort Param4;

        /// <summary>
        /// deviceInstanceID and devicePath have no CommParameter, so they are never part of the
        /// device payload and are filled in locally.
        /// </summary>
        [XmlIgnore]
        public string deviceInstanceID;

        [XmlIgnore]
        public string devicePath;

        #endregion

        #region DeviceIdentificationMessage Properties

        /// <summary>
        /// Gets or sets the part numb.
        /// </summary>
        [XmlElement("PartNumber")]
        [DataMember(IsRequired = false, Name = "PartNumber", Order = 10)]
        public ushort PartNumb
        {
            get
            {
                return this.PartNumber;
            }

            set
            {
                this.PartNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the serial numb.
        /// </summary>
        [XmlElement("SerialNumber")]
        [DataMember(IsRequired = false, Name = "SerialNumber", Order = 20)]
        public string SerialNumb
        {
            get
            {
                return this.SerialNumber;
            }

            set
            {
                this.SerialNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the license subscription.
        /// </summary>
        [XmlElement("LicenseSubscriptionStatus")]
        [DataMember(IsRequired = false, Name = "LicenseSubscriptionStatus", Order = 30)]
        public ushort LicenseSubscription
        {
            get
            {
                return this.LicenseSubscriptionStatus;
            }

            set
            {
                this.LicenseSubscriptionStatus = value;
            }
        }

        /// <summary>
        /// Gets or sets the hardware ver.
        /// </summary>
        [XmlElement("HardwareVersion")]
        [DataMember(IsRequired = false, Name = "HardwareVersion", Order = 40)]
        public string HardwareVer
        {
            get
            {
                return this.BuildVersionString(this.HardwareVersion);
            }

            set
            {
                this.HardwareVersion = this.BuildVersion(value);
            }
        }

        /// <summary>
        /// Gets or sets the mcu firmware ver.
        /// </summary>
        [XmlElement("McuFirmwareVersion")]
        [DataMember(IsRequired = false, Name = "McuFirmwareVersion", Order = 50)]
        public string McuFirmwareVer
        {
            get
            {
                return this.BuildVersionString(this.McuFirmwareVersion);
            }

            set
            {
                this.McuFirmwareVersion = this.BuildVersion(value);
            }
        }

        /// <summary>
        /// Gets or sets the dsp firmware ver.
        /// </summary>
        [XmlElement("DspFirmwareVersion")]
        [DataMember(IsRequired = false, Name = "DspFirmwareVersion", Order = 60)]
        public string DspFirmwareVer
        {
            get
            {
                return this.BuildVersionString(this.DspFirmwareVersion);
            }

            set
            {
                this.DspFirmwareVersion = this.BuildVersion(value);
            }
        }

        /// <summary>
        /// Gets or sets the data dictionary version.
        /// </summary>
        [XmlElement("DeviceDataDictionaryVersion")]
        [DataMember(IsRequired = false, Name = "DeviceDataDictionaryVersion", Order = 70)]
        public string DataDictionaryVersion
        {
            get
            {
                return this.BuildVersionString(this.DeviceDataDictionaryVersion);
            }

            set
            {
                this.DeviceDataDictionaryVersion = this.BuildVersion(value);
            }
        }

        /// <summary>
        /// Gets or sets the param_1.
        /// </summary>
        [XmlElement("Param1")]
        [DataMember(IsRequired = false, Name = "Param1", Order = 80)]
        public ushort Param_1
        {
            get
            {
                return this.Param1;
            }

            set
            {
                this.Param1 = value;
            }
        }

        /// <summary>
        /// Gets or sets the param_2.
        /// </summary>
        [XmlElement("Param2")]
        [DataMember(IsRequired = false, Name = "Param2", Order = 90)]
        public ushort Param_2
        {
            get
            {
                return this.Param2;
            }

            set
            {
                this.Param2 = value;
            }
        }

        /// <summary>
        /// Gets or sets the param_3.
        /// </summary>
        [XmlElement("Param3")]
        [DataMember(IsRequired = false, Name = "Param3", Order = 100)]
        public ushort Param_3
        {
            get
            {
                return this.Param3;
            }

            set
            {
                this.Param3 = value;
            }
        }

        /// <summary>
        /// Gets or sets the param_4.
        /// </summary>
        [XmlElement("Param4")]
        [DataMember(IsRequired = false, Name = "Param4", Order = 110)]
        public ushort Param_4
        {
            get
            {
                return this.Param4;
            }

            set
            {
                this.Param4 = value;
            }
        }

        /// <summary>
        /// Gets or sets the device path.
        /// </summary>
        [XmlElement("DevicePath")]
        [DataMember(IsRequired = false, Name = "DevicePath", Order = 120)]
        public string DevicePath
        {
            get
            {
                return this.devicePath;
            }

            set
            {
                this.devicePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the device instance ID.
        /// </summary>
        [XmlElement("DeviceInstanceID")]
        [DataMember(IsRequired = false, Name = "DeviceInstanceID", Order = 130)]
        public string DeviceInstanceID
        {
            get
            {
                return this.deviceInstanceID;
            }

            set
            {
                this.deviceInstanceID = value;
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceIdentificationMessage" /> class.
        /// </summary>
        public DeviceIdentificationMessage()
        {
            // String fields start as empty rather than null so that ToString and serialization get
            // text before any data arrives.
            this.SerialNumber = string.Empty;
            this.deviceInstanceID = string.Empty;
            this.devicePath = string.Empty;
        }

        /// <summary>
        /// Builds the version.
        /// </summary>
        /// <param name="stringVesion">The string version.</param>
        /// <returns>The packed version number.</returns>
        public ushort BuildVersion(string stringVesion)
        { 
            // This changes the default culture for every new thread in the process, not just this
            // call; the parse below uses invariant culture anyway.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CreateSpecificCulture(@"en-US");
            string[] parts = stringVesion.Trim().Split('.');
            // The major and minor parts are read as decimal, so "1.23" gives major 1, minor 23. A
            // single minor digit is a tenth, so "1.5" gives minor 50, matching "1.50".
            string minorText = parts.Length > 1 ? parts[1].PadRight(2, '0') : "00";
            // Throws FormatException or OverflowException if either part is not a number from 0
            // to 255.
            return (ushort)((byte.Parse(parts[0], CultureInfo.InvariantCulture) << 8) | byte.Parse(minorText, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Builds the version string.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns>The version formatted as major.minor.</returns>
        public string BuildVersionString(ushort version)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CreateSpecificCulture(@"en-US");
            // The minor byte is printed in decimal, so 0x0123 comes out as "1.35", which
            // BuildVersion reads back as 0x0123.
            int lowByte = version & 0x00FF;
            int highByte = version & 0xFF00;
            highByte >>= 8;

            // Pads the minor to two digits, so a minor of 5 prints as "x.05"; values above 99
            // print three digits.
            return highByte + "." + lowByte.ToString().PadLeft(2, '0');
        }

        /// <summary>
        /// The To String method formats the fields useful for logging.
        /// </summary>
        /// <returns>
        /// Formatted string with Message parameters.
        /// </returns>
        public override string ToString()
        {
            var result = new StringBuilder(string.Empty);
            result.AppendLine("Part Number = " + this.PartNumber + ", ");
            result.AppendLine("Serial Number = " + this.SerialNumber + ", ");
            result.AppendLine("LicenseS ubscription Status = " + this.LicenseSubscriptionStatus + ", ");
            result.AppendLine("Hardware Version = " + this.BuildVersionString(this.HardwareVersion) + ", ");
            result.AppendLine("Mcu Firmware Version = " + this.BuildVersionString(this.McuFirmwareVersion) + ", ");
            result.AppendLine("Dsp Firmware Version = " + this.BuildVersionString(this.DspFirmwareVersion) + ", ");
            // Goes through the property, which calls BuildVersionString just as the explicit calls
            // on the lines above do.
            result.AppendLine("Data Dictionary version = " + this.DataDictionaryVersion + ", ");
            result.AppendLine("Device Path = " + this.DevicePath + ", ");
            result.AppendLine("Device Instance ID = " + this.DeviceInstanceID + ", ");
            result.AppendLine("Param1 = " + this.Param1 + ", ");
            result.AppendLine("Param2 = " + this.Param2 + ", ");
            result.AppendLine("Param3 = " + this.Param3 + ", ");
            result.AppendLine("Param4 = " + this.Param4);
            return result.ToString();
        }

        /// <summary>
        /// Initializes for test only.
        /// </summary>
        /// <param name="dataDicVersion">The data dic version.</param>
        public override void InitializeForTestOnly(string dataDicVersion)
        {
            this.SerialNumber = new string(' ', 16);
            // Routes through BuildVersion, so the test version string must be a decimal that
            // BuildVersion can parse, or this throws.
            this.DataDictionaryVersion = dataDicVersion;
        }
    }
}
