/*
 * Defines the BLE request that carries one BleArmCuff value. It is registered under the
 * GetDevicePersonalizationSettings ID, so that ID, not the class name, selects this type.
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
    [ExportAiOMessageType((ushort) AiOMessageIDType.GetDevicePersonalizationSettings, typeof (SetVirtualArmCuffMessage))]
    [AiOSerializerMessage(AiOMessageIDType.GetDevicePersonalizationSettings)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Serializable()]
    public class SetVirtualArmCuffMessage : AiOMessage, IAiOMessageTypeMTX_BLE {
        [XmlElement("VirtualArmCuff")]
        [CommParameter(0)]
        public BleArmCuff virtualArmCuff;
        /// <summary>
        /// Unlike the private setters elsewhere in these messages, this setter is public, so a
        /// caller can assign the cuff through the property. The data-contract name is lower-case
        /// virtualArmCuff, while the XML element is VirtualArmCuff.
        /// </summary>
        [DataMember(IsRequired = false, Name = "virtualArmCuff", Order = 10)]
        public BleArmCuff VirtualArmCuff { get { return virtualArmCuff; } set { virtualArmCuff = value; } }
    }
}
