/*
 * Defines a request for the DeleteHistoryResults ID that has no fields of its own. It is marked as
 * needing a reply and exported under the general IAiOMessageType contract rather than a
 * device-specific one.
 */
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOMessageIDType.DeleteHistoryResults, AiOMessageTypeType.RequestRequiringResponse)]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.DeleteHistoryResults, typeof(DeleteResultHistoryMessage))]
    public class DeleteResultHistoryMessage : AiOMessage
    {
    }
}
