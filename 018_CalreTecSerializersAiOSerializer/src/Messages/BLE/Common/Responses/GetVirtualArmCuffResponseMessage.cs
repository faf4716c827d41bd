/*
 * Registers the BLE_GetVirtualArmCuffResponse ID for a type that inherits everything from
 * VirtualArmCuffNotification. The response and the notification therefore share one payload shape,
 * and this class declares no members of its own.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Notifications;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Responses {
    [ExportAiOMessageType((ushort) AiOMessageIDType.BLE_GetVirtualArmCuffResponse, typeof (GetVirtualArmCuffResponseMessage))]
    [AiOSerializerMessage(AiOMessageIDType.BLE_GetVirtualArmCuffResponse)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Serializable()]
    public class GetVirtualArmCuffResponseMessage : VirtualArmCuffNotification {
    }
}
