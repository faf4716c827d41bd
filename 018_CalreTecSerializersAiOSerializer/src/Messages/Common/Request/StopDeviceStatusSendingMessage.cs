using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request;

/// <summary>
/// UAC applications can stop sending DeviceStatusMessage messages by sending the StopDeviceStatusSendingMessage message
/// to the device
/// </summary>
[Export(typeof(IAiOMessageTypeDD106))]
[Export(typeof(IAiOMessageTypeDD108))]
[ExportAiOMessageType((ushort)AiOMessageIDType.StopDeviceStatusSending, typeof(StopDeviceStatusSendingMessage))]
[AiOSerializerMessage(AiOMessageIDType.StopDeviceStatusSending, AiOMessageTypeType.RequestRequiringResponse)]
public class StopDeviceStatusSendingMessage : AiOMessage, IAiOMessageTypeMTX, IAiOMessageTypeCog, IAiOMessageTypeDD106, IAiOMessageTypeDD108
{

}
