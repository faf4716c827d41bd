using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG.Request;

/// <summary>
///   Get Measurement Log AiO Messages Results Packet
/// </summary>
[Export(typeof(IAiOMessageTypeCog))]
[ExportAiOMessageType((ushort)AiOMessageIDType.GetMeasurementLogResults, typeof(GetMeasurementLogResultsAiOMessage))]
[AiOSerializerMessage(AiOMessageIDType.GetMeasurementLogResults)]
[Serializable]
// ReSharper disable once InconsistentNaming
public class GetMeasurementLogResultsAiOMessage : AiOMessage, IAiOMessageTypeCog
{

}
