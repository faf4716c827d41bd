/*
 * Defines an empty, [Serializable] request for the GetHistoryResults ID and exports it under
 * IAiOMessageType.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    /// <summary>
    /// The attribute gets only the ID, with no message kind argument.
    /// </summary>
    [Serializable()]
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetHistoryResults)]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetHistoryResults, typeof(GetHistoryResultsMessage))]
    public class GetHistoryResultsMessage : AiOMessage
    {
    }
}
