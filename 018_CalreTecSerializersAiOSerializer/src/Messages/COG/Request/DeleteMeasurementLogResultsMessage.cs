using System.Composition;

using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG.Request;

/// <summary>
///   Delete Measurement Log Results Packet
/// </summary>
[Export(typeof(IAiOMessageTypeCog))]
[ExportAiOMessageType((ushort)AiOMessageIDType.DeleteMeasurementLog, typeof(DeleteMeasurementLogResultsMessage))]
[AiOSerializerMessage(AiOMessageIDType.DeleteMeasurementLog, AiOMessageTypeType.RequestRequiringResponse)]
// ReSharper disable once InconsistentNaming
public class DeleteMeasurementLogResultsMessage : AiOMessage, IAiOMessageTypeCog
{
}
