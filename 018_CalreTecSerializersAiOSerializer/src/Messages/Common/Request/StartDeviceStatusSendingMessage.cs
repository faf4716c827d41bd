using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request;

/// <summary>
/// UAC applications can start sending DeviceStatusMessage messages by sending the StartDeviceStatusSendingMessage message
/// to the device
/// </summary>
[Export(typeof(IAiOMessageTypeDD106))]
[Export(typeof(IAiOMessageTypeDD108))]
[ExportAiOMessageType((ushort)AiOMessageIDType.StartDeviceStatusSending, typeof(StartDeviceStatusSendingMessage))]
[AiOSerializerMessage(AiOMessageIDType.StartDeviceStatusSending, AiOMessageTypeType.RequestRequiringResponse)]
public class StartDeviceStatusSendingMessage : AiOMessage, IAiOMessageTypeMTX, IAiOMessageTypeCog, IAiOMessageTypeDD106, IAiOMessageTypeDD108
{

}
