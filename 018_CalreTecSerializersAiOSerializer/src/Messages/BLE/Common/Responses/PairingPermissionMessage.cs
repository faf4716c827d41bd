/*
 * Defines the BLE message registered under DeviceAiOConfiguration. It carries a 16-bit pairing
 * code at position 0, followed by a second 16-bit parameter.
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
    [ExportAiOMessageType((ushort) AiOMessageIDType.DeviceAiOConfiguration, typeof (PairingPermissionMessage))]
    [AiOSerializerMessage(AiOMessageIDType.DeviceAiOConfiguration)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Serializable()]
    public class PairingPermissionMessage : AiOMessage, IAiOMessageTypeMTX_BLE {
        public PairingPermissionMessage() {
            // A ushort field already defaults to 0, so this assignment only makes the starting
            // value explicit.
            this.Param2 = 0;
        }

        /// <summary>
        /// These fields are ushort, while the request GetPairingPermissionMessage declares its two
        /// parameters as uint, so the widths differ between the two messages.
        /// </summary>
        [XmlElement("PairingCode")]
        [CommParameter(0)]
        public ushort pairingCode;
        [DataMember(IsRequired = false, Name = "PairingCode", Order = 10)]
        public ushort PairingCode { get => pairingCode; private set => pairingCode = value; }

        [XmlElement("Param2")]
        [CommParameter(1)]
        public ushort param2;
        [DataMember(IsRequired = false, Name = "Param2", Order = 20)]
        public ushort Param2 { get => param2; private set => param2 = value; }
    }
}
