/*
 * Registers the DeviceAiOPersonalization ID for a BLE message whose only content is the
 * ErrorCodeType inherited from BaseSetErrorResponseMessage. It adds no fields and is exported only
 * through the MTX BLE interface.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Responses {
    [ExportAiOMessageType((ushort) AiOMessageIDType.DeviceAiOPersonalization, typeof (SetVirtualArmCuffResponseMessage))]
    [AiOSerializerMessage(AiOMessageIDType.DeviceAiOPersonalization)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Serializable()]
    public class SetVirtualArmCuffResponseMessage : BaseSetErrorResponseMessage, IAiOMessageTypeMTX_BLE {
    }
}
