/*
 * Request form of the history-results message for the IAiOMessageTypeDD105 set, with the same
 * fields as the response type it extends. Initialize copies a received response into it so it can
 * be sent as a request that needs a reply.
 */
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.COG._105.Response;
using System;
using System.Composition;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG._105.Request
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.SetHistoryResults, AiOMessageTypeType.RequestRequiringResponse)]
    [ExportAiOMessageType((ushort)AiOMessageIDType.SetHistoryResults, typeof(SetCGMHistoryResultsMessage))]
    [Export(typeof(IAiOMessageTypeDD105))]
    public class SetCGMHistoryResultsMessage : CGMHistoryResultsMessage
    {
        public override void Initialize(AiOMessage aiOMessage)
        {
            // The cast throws InvalidCastException unless the argument is a
            // CGMHistoryResultsMessage or a subclass of it.
            CGMHistoryResultsMessage message = (CGMHistoryResultsMessage)aiOMessage;
            this.NumberOfEntries = message.NumberOfEntries;
            this.EntryLength = message.EntryLength;
            this.HistoryEntries = message.HistoryEntries;
        }
    }
}
