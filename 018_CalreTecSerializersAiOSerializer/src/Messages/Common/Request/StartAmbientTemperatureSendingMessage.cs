using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request;

/// <summary>
/// UAC applications can start sending AmbientTemperatureMessage messages by sending the StartAmbientTemperatureSendingMessage message
/// to the device
/// </summary>
[Export(typeof(IAiOMessageTypeDD106))]
[Export(typeof(IAiOMessageTypeDD108))]
[ExportAiOMessageType((ushort)AiOMessageIDType.StartAmbientTemperatureSending, typeof(StartAmbientTemperatureSendingMessage))]
[AiOSerializerMessage(AiOMessageIDType.StartAmbientTemperatureSending, AiOMessageTypeType.RequestRequiringResponse)]
public class StartAmbientTemperatureSendingMessage : AiOMessage, IAiOMessageTypeMTX, IAiOMessageTypeCog, IAiOMessageTypeDD106, IAiOMessageTypeDD108
{

}
