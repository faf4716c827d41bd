using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request;

/// <summary>
/// UAC applications can stop sending AmbientTemperatureMessage messages by sending the StopAmbientTemperatureSendingMessage message
/// to the device
/// </summary>
[Export(typeof(IAiOMessageTypeDD106))]
[Export(typeof(IAiOMessageTypeDD108))]
[ExportAiOMessageType((ushort)AiOMessageIDType.StopAmbientTemperatureSending, typeof(StopAmbientTemperatureSendingMessage))]
[AiOSerializerMessage(AiOMessageIDType.StopAmbientTemperatureSending, AiOMessageTypeType.RequestRequiringResponse)]
public class StopAmbientTemperatureSendingMessage : AiOMessage, IAiOMessageTypeMTX, IAiOMessageTypeCog, IAiOMessageTypeDD106, IAiOMessageTypeDD108
{

}
