using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG.Request;

/// <summary>
///   GetLastMeasurementResultAiOMessage request token
/// </summary>
[Export(typeof(IAiOMessageType))]
[ExportAiOMessageType((ushort)AiOMessageIDType.GetLastMeasurementResult, typeof(GetLastMeasurementResultAiOMessage))]
[AiOSerializerMessage(AiOMessageIDType.GetLastMeasurementResult)]
[Serializable]
public class GetLastMeasurementResultAiOMessage : AiOMessage
{
}
