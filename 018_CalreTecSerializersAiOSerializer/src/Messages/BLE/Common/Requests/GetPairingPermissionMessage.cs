/*
 * Builds the BLE request registered under GetDeviceAiOConfiguration. It carries two 32-bit
 * parameters, and a single boolean passed to the constructor fixes their values.
 */
using System;
using System.Composition;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Requests {
    [ExportAiOMessageType((ushort) AiOMessageIDType.GetDeviceAiOConfiguration, typeof (GetPairingPermissionMessage))]
    [AiOSerializerMessage(AiOMessageIDType.GetDeviceAiOConfiguration)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Serializable()]
    public class GetPairingPermissionMessage : AiOMessage, IAiOMessageTypeMTX_BLE {
        /// <summary>
        /// Leaves both parameters at 0.
        /// </summary>
        public GetPairingPermissionMessage() {
        }

        /// <summary>
        /// With isFinalPairing false, Param1 = 0x1111 and Param2 = 0x2222; with true, Param1 =
        /// 0x3333 and Param2 = 0x4444.
        /// </summary>
        public GetPairingPermissionMessage(bool isFinalPairing) {
            if (!isFinalPairing) {
                this.Param1 = 0x1111;
                // Writes the field directly instead of going through the property, which leaves
                // the same value in param2.
                this.param2 = 0X2222;
            }
            else {
                this.Param1 = 0x3333;
                this.Param2 = 0x4444;
            }
        }

        /// <summary>
        /// The CommParameter indexes put param1 before param2 on the wire. XML output comes from
        /// these public fields, because the properties are marked XmlIgnore.
        /// </summary>
        [CommParameter(0)]
        public uint param1;
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "Param1", Order = 10)]
        public uint Param1 { get => param1; private set => param1 = value; }

        [CommParameter(1)]
        public uint param2;
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "Param2", Order = 20)]
        public uint Param2 { get => param2; private set => param2 = value; }
    }
}
