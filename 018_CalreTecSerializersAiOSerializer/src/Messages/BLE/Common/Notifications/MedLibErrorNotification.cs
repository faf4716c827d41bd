/*
 * Defines the BLE notification whose only parameter is one MedLibBleError value, at CommParameter
 * position 0.
 */
using System;
using System.Composition;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Notifications {
    [ExportAiOMessageType((ushort)AiOMessageIDType.BLE_MedLibErrorNotification, typeof(MedLibErrorNotification))]
    [AiOSerializerMessage(AiOMessageIDType.BLE_MedLibErrorNotification)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Serializable()]
    public class MedLibErrorNotification : AiOMessage, IAiOMessageTypeMTX_BLE {
        /// <summary>
        /// The public field holds the value, and CommParameter(0) gives its wire position.
        /// XmlElement names it MedLibBleError for XML output.
        /// </summary>
        [XmlElement("MedLibBleError")]
        [CommParameter(0)]
        public MedLibBleError medLibErrorType;
        /// <summary>
        /// Gives data contracts the same value under the name MedLibBleError; reads and writes pass
        /// straight to medLibErrorType.
        /// </summary>
        [DataMember(IsRequired = false, Name = "MedLibBleError", Order = 10)]
        public MedLibBleError MedLibErrorType { get => medLibErrorType; private set => medLibErrorType = value; }
    }
}
