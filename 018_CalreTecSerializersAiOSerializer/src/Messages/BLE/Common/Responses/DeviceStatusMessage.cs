/*
 * Defines the BLE status message registered under the BatteryStatus ID, with five parameters
 * covering medical, charge, charger and general status. DeviceStatusNotification inherits this
 * class unchanged, so any field change here also alters that notification.
 */
using System;
using System.Composition;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Responses {
    [ExportAiOMessageType((ushort) AiOMessageIDType.BatteryStatus, typeof (DeviceStatusMessage))]
    [AiOSerializerMessage(AiOMessageIDType.BatteryStatus)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Serializable()]
    public class DeviceStatusMessage : AiOMessage, IAiOMessageTypeMTX_BLE {
        /// <summary>
        /// CommParameter indexes 0 to 4 set the field order for the wire, and DataMember Order 10
        /// to 50 follows the same sequence. When inserting a field, keep both sequences in step.
        /// </summary>
        [XmlElement("MedicalStatus")]
        [CommParameter(0)]
        public MedicalStatus medicalStatus;
        [DataMember(IsRequired = false, Name = "MedicalStatus", Order = 10)]
        public MedicalStatus MedicalStatus { get => medicalStatus; private set => medicalStatus = value; }

        [XmlElement("ChargeLevel")]
        [CommParameter(1)]
        public ChargeLevel chargeLevel;
        /// <summary>
        /// This DataMember name starts lower-case (chargeLevel), while the XML element and the
        /// other data-contract names start with a capital. Renaming it changes the data-contract
        /// output.
        /// </summary>
        [DataMember(IsRequired = false, Name = "chargeLevel", Order = 20)]
        public ChargeLevel ChargeLevel { get => chargeLevel; private set => chargeLevel = value; }

        [XmlElement("ChargerStatus")]
        [CommParameter(2)]
        public ChargerStatus chargerStatus;
        [DataMember(IsRequired = false, Name = "ChargerStatus", Order = 30)]
        public ChargerStatus ChargerStatus { get => chargerStatus; private set => chargerStatus = value; }

        /// <summary>
        /// StateOfCharge and GeneralStatus are plain ushort values with no enum, so nothing here
        /// restricts or interprets their range.
        /// </summary>
        [XmlElement("StateOfCharge")]
        [CommParameter(3)]
        public ushort stateOfCharge;
        [DataMember(IsRequired = false, Name = "StateOfCharge", Order = 40)]
        public ushort StateOfCharge { get => stateOfCharge; private set => stateOfCharge = value; }

        [XmlElement("GeneralStatus")]
        [CommParameter(4)]
        public ushort generalStatus;
        [DataMember(IsRequired = false, Name = "GeneralStatus", Order = 50)]
        public ushort GeneralStatus { get => generalStatus; private set => generalStatus = value; }
    }
}
