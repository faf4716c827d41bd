using System.Composition;

using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG.Request;

/// <summary>
///   Delete Samples Results Packet
/// </summary>
[Export(typeof(IAiOMessageTypeCog))]
[ExportAiOMessageType((ushort)AiOMessageIDType.DeleteSampleVector, typeof(DeleteSampleVectorResultsMessage))]
[AiOSerializerMessage(AiOMessageIDType.DeleteSampleVector, AiOMessageTypeType.RequestRequiringResponse)]
// ReSharper disable once InconsistentNaming
public class DeleteSampleVectorResultsMessage : AiOMessage, IAiOMessageTypeCog
{
}
