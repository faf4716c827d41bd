using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request;

/// <summary>
/// UAC applications can stop sending MTXMeasurementResultsWithPPWMessage messages by sending the StopMTXMeasurementResultsWithPPWMessage message
/// to the device
/// </summary>
[Export(typeof(IAiOMessageTypeMTX))]
[Export(typeof(IAiOMessageTypeDD106))]
[ExportAiOMessageType((ushort)AiOMessageIDType.StopMeasurementResultsSending, typeof(StopMTXMeasurementResultsWithPPWMessage))]
[AiOSerializerMessage(AiOMessageIDType.StopMeasurementResultsSending)]
[Serializable]
public class StopMTXMeasurementResultsWithPPWMessage : AiOMessage, IAiOMessageTypeMTX, IAiOMessageTypeCog, IAiOMessageTypeDD106
{

}
