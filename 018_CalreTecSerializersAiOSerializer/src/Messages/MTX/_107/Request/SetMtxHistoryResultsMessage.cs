/*
 * Defines a request that reuses the history-results payload layout under the SetHistoryResults
 * message ID, flagged as requiring a response, and fills its fields from an existing
 * history-results message.
 */
using System;
using System.Composition;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.MTX._107.Request
{
    [Serializable]
    [Export(typeof(IAiOMessage.IAiOMessageTypeDD107))]
    [AiOSerializerMessage(AiOMessageIDType.SetHistoryResults, AiOMessageTypeType.RequestRequiringResponse)]
    [ExportAiOMessageType((uint)AiOMessageIDType.SetHistoryResults, typeof(SetMtxHistoryResultsMessage))]
    public class SetMtxHistoryResultsMessage : Response.MTXHistoryResultsMessage
    {
        /// <summary>
        /// The cast throws InvalidCastException unless the argument is an MTXHistoryResultsMessage
        /// or a subclass. A null argument passes the cast and then fails on the first property
        /// read. HistoryEntries is an array reference, so both messages then share the same array.
        /// </summary>
        public override void Initialize(AiOMessage aiOMessage)
        {
            Response.MTXHistoryResultsMessage item = (Response.MTXHistoryResultsMessage)aiOMessage;
            NumberOfEntries = item.NumberOfEntries;
            EntryLength = item.EntryLength;
            HistoryEntries = item.HistoryEntries;
        }
    }
}
