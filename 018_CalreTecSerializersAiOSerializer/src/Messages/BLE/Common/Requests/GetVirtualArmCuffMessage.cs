/*
 * Declares a BLE request with no parameters, registered under the GetVirtualArmCuff ID. It is
 * exported only through the MTX BLE interface, so the Init BLE set does not include it.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Requests {
    [ExportAiOMessageType((ushort) AiOMessageIDType.GetVirtualArmCuff, typeof (GetVirtualArmCuffMessage))]
    [AiOSerializerMessage(AiOMessageIDType.GetVirtualArmCuff)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Serializable()]
    public class GetVirtualArmCuffMessage : AiOMessage, IAiOMessageTypeMTX_BLE {
    }
}
