using System;
using System.Composition;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using XmlIgnoreAttribute = System.Xml.Serialization.XmlIgnoreAttribute;
using SerializableAttribute = System.SerializableAttribute;
using DataMemberAttribute = System.Runtime.Serialization.DataMemberAttribute;

namespace CalreTec.Serializers.AiOSerializer.Messages.MTX._108.Response
{        
    /// <summary>
    /// The message is registered under DeviceCapabilities both as a DD108 MEF export and in the
    /// message-type table, so the serializer can resolve it by ID.
    /// </summary>
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.DeviceCapabilities)]
    [Export(typeof(IAiOMessageTypeDD108))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.DeviceCapabilities, typeof(Response.DeviceCapabilitiesAiOMessage))]
    public class DeviceCapabilitiesAiOMessage : AiOMessage, IAiOMessageTypeDD108, IAiOMessageTypeMTX
    {
            #region Variables         

                #region Parameter Configure Reply
                    /// <summary>
                    /// A single byte per vital-sign parameter; index i maps to the i-th IsSupported
                    /// property in InitializeVitalSignsParametersProperties, and to the i-th
                    /// MTXPhysiologicalParamId value in ToString.
                    /// </summary>
                    [XmlArray("DeviceCapabilities")]
                    [XmlArrayItem("DeviceCapabilities")]
                    [CommParameter(0)]
                    public byte[] deviceCapabilities;

                #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the device capabilities.
        /// </summary>
        /// <value>
        /// The device capabilities.
        /// </value>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "DeviceCapabilities", Order = 10)]
        public byte[] DeviceCapabilities { get => deviceCapabilities; set => deviceCapabilities = value; }

        /// <summary>
        /// Gets or sets boolean parameter that defines the type of message between Real-time and
        /// Artificial messages
        /// </summary>
        /// <value>
        /// A boolean representing the type of message sent back from device. False is for Real-time
        /// message and true for Artificial message.
        /// </value>
        public bool IsArtificial { get; set; }

        /// <summary>
        /// Gets a value indicating whether PPR Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [PPR Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool PPRIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether SpO2 Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [SpO2 Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool SpO2IsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Systolic Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Systolic Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool SystolicIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Diastolic Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Diastolic Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool DiastolicIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether CBG Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [CBG Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool CBGIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Hemoglobin Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Hemoglobin Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool HemoglobinIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether PO2 Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [PO2 Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool PO2IsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether PCO2 Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [PCO2 Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool PCO2IsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Hematocrit Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Hematocrit Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool HematocritIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether BloodViscosity Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [BloodViscosity Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool BloodViscosityIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether CardiacOutput Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [CardiacOutput Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool CardiacOutputIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether MAP Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [MAP Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool MAPIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Capillary PH Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Capillary PH Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool CapillaryPHIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Capillary CO2 Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Capillary CO2 Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool CapillaryCO2IsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Red Cells Count Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Red Cells Count Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool RedCellsCountIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Stroke Volume Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Stroke Volume Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool StrokeVolumeIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether A1C Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [A1C Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool A1CIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether O2 Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [O2 Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool O2IsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether WBC Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [WBC Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool WBCIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Plt Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Plt Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool PltIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether K Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [K Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool KIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Na Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Na Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool NaIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Ca Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Ca Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool CaIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Cl Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Cl Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool ClIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Bili Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Bili Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool BiliIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Alt Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Alt Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool AltIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Hpi Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Hpi Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool HpiIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether BloodVelocity Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [BloodVelocity Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool BloodVelocityIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Bicarbonate Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Bicarbonate Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool BicarbonateIsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether SvO2 Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [SvO2 Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool SvO2IsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Param4 Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Param4 Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool Param4IsSupported { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Param5 Is Supported or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Param5 Is Supported]; otherwise, <c>false</c>.
        /// </value>
        public bool Param5IsSupported { get; private set; }

        #endregion

        /// <summary>
        /// The array is sized to exactly 32 entries because both mapping methods index up to 31
        /// without checking; a shorter array set through the property makes them throw
        /// IndexOutOfRangeException.
        /// </summary>
        public DeviceCapabilitiesAiOMessage() : base()
        {
            DeviceCapabilities = new byte[32];
        }        

        /// <summary>
        /// Decodes the raw bytes into the flags; call it after the array has been filled from the
        /// device. Only the value 1 counts as supported, so 2 or 255 read as false.
        /// </summary>
        public void InitializeVitalSignsParametersProperties()
        {
            // Byte positions are part of the protocol: byte 0 is PPR, byte 1 SpO2, and so on in
            // declaration order; shifting one line moves every later parameter.
            PPRIsSupported = deviceCapabilities[0] == (byte)1;            
            SpO2IsSupported = deviceCapabilities[1] == (byte)1;            
            SystolicIsSupported = deviceCapabilities[2] == (byte)1;            
            DiastolicIsSupported = deviceCapabilities[3] == (byte)1;           
            CBGIsSupported = deviceCapabilities[4] == (byte)1;                    
            HemoglobinIsSupported = deviceCapabilities[5] == (byte)1;            
            PO2IsSupported = deviceCapabilities[6] == (byte)1;           
            PCO2IsSupported = deviceCapabilities[7] == (byte)1;          
            HematocritIsSupported = deviceCapabilities[8] == (byte)1;            
            BloodViscosityIsSupported = deviceCapabilities[9] == (byte)1;            
            CardiacOutputIsSupported = deviceCapabilities[10] == (byte)1;            
            MAPIsSupported = deviceCapabilities[11] == (byte)1;            
            CapillaryPHIsSupported = deviceCapabilities[12] == (byte)1;            
            CapillaryCO2IsSupported = deviceCapabilities[13] == (byte)1;            
            RedCellsCountIsSupported = deviceCapabilities[14] == (byte)1;            
            StrokeVolumeIsSupported = deviceCapabilities[15] == (byte)1;            
            A1CIsSupported = deviceCapabilities[16] == (byte)1;            
            O2IsSupported = deviceCapabilities[17] == (byte)1;            
            WBCIsSupported = deviceCapabilities[18] == (byte)1;            
            PltIsSupported = deviceCapabilities[19] == (byte)1;            
            KIsSupported = deviceCapabilities[20] == (byte)1;            
            NaIsSupported = deviceCapabilities[21] == (byte)1;            
            CaIsSupported = deviceCapabilities[22] == (byte)1;            
            ClIsSupported = deviceCapabilities[23] == (byte)1;            
            BiliIsSupported = deviceCapabilities[24] == (byte)1;            
            AltIsSupported = deviceCapabilities[25] == (byte)1;            
            HpiIsSupported = deviceCapabilities[26] == (byte)1;            
            BloodVelocityIsSupported = deviceCapabilities[27] == (byte)1;            
            BicarbonateIsSupported = deviceCapabilities[28] == (byte)1;            
            SvO2IsSupported = deviceCapabilities[29] == (byte)1;            
            Param4IsSupported = deviceCapabilities[30] == (byte)1;
            Param5IsSupported = deviceCapabilities[31] == (byte)1;
        }        

        /// <summary>
        /// Does the reverse of InitializeVitalSignsParametersProperties; call it before sending so
        /// the bytes reflect the flags. Every byte ends up 0 or 1, and a byte that was 2 before
        /// becomes 0 if its flag was false.
        /// </summary>
        public void InitializeDeviceCapabilitiesArray()
        {
            deviceCapabilities[0] = PPRIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[1] = SpO2IsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[2] = SystolicIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[3] = DiastolicIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[4] = CBGIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[5] = HemoglobinIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[6] = PO2IsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[7] = PCO2IsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[8] = HematocritIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[9] = BloodViscosityIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[10] = CardiacOutputIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[11] = MAPIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[12] = CapillaryPHIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[13] = CapillaryCO2IsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[14] = RedCellsCountIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[15] = StrokeVolumeIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[16] = A1CIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[17] = O2IsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[18] = WBCIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[19] = PltIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[20] = KIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[21] = NaIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[22] = CaIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[23] = ClIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[24] = BiliIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[25] = AltIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[26] = HpiIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[27] = BloodVelocityIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[28] = BicarbonateIsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[29] = SvO2IsSupported ? (byte)1 : (byte)0;            
            deviceCapabilities[30] = Param4IsSupported ? (byte)1 : (byte)0;
            deviceCapabilities[31] = Param5IsSupported ? (byte)1 : (byte)0;
        }

        /// <summary>
        /// Fills defaults in tiers by limit: a value of 3 or less sets only bytes 0 to 3; 4 to 7
        /// also sets bytes 4 to 7; 8 or more sets all 32. Bytes beyond the tier reached keep their
        /// earlier values, and the IsSupported properties are not updated until
        /// InitializeVitalSignsParametersProperties is called.
        /// </summary>
        public void SetDeviceCapabilitiesToDefault(int vitalParamIndexLimit)
        {
            deviceCapabilities[0] = 1;
            deviceCapabilities[1] = 1;
            deviceCapabilities[2] = 1;
            deviceCapabilities[3] = 1;
            // Inside this tier, byte 4 (CBG) defaults to 0 while bytes 5 to 7 default to 1.
            if (vitalParamIndexLimit > 3)
            {
                deviceCapabilities[4] = 0;
                deviceCapabilities[5] = 1;
                deviceCapabilities[6] = 1;
                deviceCapabilities[7] = 1;                
            }
            // From byte 18 onward every default is 0; only some of bytes 8 to 17 are 1.
            if (vitalParamIndexLimit > 7)
            {
                deviceCapabilities[8] = 1;
                deviceCapabilities[9] = 0;
                deviceCapabilities[10] = 1;
                deviceCapabilities[11] = 1;
                deviceCapabilities[12] = 1;
                deviceCapabilities[13] = 0;
                deviceCapabilities[14] = 1;
                deviceCapabilities[15] = 1;
                deviceCapabilities[16] = 0;
                deviceCapabilities[17] = 1;
                deviceCapabilities[18] = 0;
                deviceCapabilities[19] = 0;
                deviceCapabilities[20] = 0;
                deviceCapabilities[21] = 0;
                deviceCapabilities[22] = 0;
                deviceCapabilities[23] = 0;
                deviceCapabilities[24] = 0;
                deviceCapabilities[25] = 0;
                deviceCapabilities[26] = 0;
                deviceCapabilities[27] = 0;
                deviceCapabilities[28] = 0;
                deviceCapabilities[29] = 0;
                deviceCapabilities[30] = 0;
                deviceCapabilities[31] = 0;
            }
        }
        
        public override string ToString()
        {
            // Labels come from the enum in declaration order, so the enum needs at least as many
            // values as the array has bytes, or listCommparam[i] throws
            // ArgumentOutOfRangeException.
            var listCommparam = Enum.GetValues(typeof(MTXPhysiologicalParamId)).Cast<MTXPhysiologicalParamId>().ToList();
            StringBuilder sb = new StringBuilder(string.Empty);
            sb.AppendLine("Clinical Parameters Accessibility: ");
            for (int i = 0; i < deviceCapabilities.Length; i++)
            {
                // Every line except the last ends with ", ".
                if (i < deviceCapabilities.Length - 1)
                {
                    // Printed as true only for a byte equal to 1, the same rule
                    // InitializeVitalSignsParametersProperties uses.
                    sb.AppendLine($"{listCommparam[i]} Is Supported: {deviceCapabilities[i] == 1}, ");
                }
                else
                {
                    sb.AppendLine($"{listCommparam[i]} Is Supported: {deviceCapabilities[i] == 1}");
                }
            }
            return sb.ToString();
        }
    }
}
