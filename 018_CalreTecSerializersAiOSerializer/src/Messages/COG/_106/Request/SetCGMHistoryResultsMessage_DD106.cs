/*
 * Request form of the history-results message for the IAiOMessageTypeDD106 set, registered under
 * the same SetHistoryResults ID as its DD105 counterpart. Initialize casts a received
 * CGMHistoryResultsMessage_DD106 and copies its count, entry length and entries into this
 * instance.
 */
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.COG._106.Response;
using System;
using System.Composition;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG._106.Request
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.SetHistoryResults, AiOMessageTypeType.RequestRequiringResponse)]
    [ExportAiOMessageType((ushort)AiOMessageIDType.SetHistoryResults, typeof(SetCGMHistoryResultsMessage_DD106))]
    [Export(typeof(IAiOMessageTypeDD106))]
    public class SetCGMHistoryResultsMessage_DD106 : CGMHistoryResultsMessage_DD106
    {
        public override void Initialize(AiOMessage aiOMessage)
        {
            CGMHistoryResultsMessage_DD106 message = (CGMHistoryResultsMessage_DD106)aiOMessage;
            this.NumberOfEntries = message.NumberOfEntries;
            this.EntryLength = message.EntryLength;
            // The entries are assigned by reference, so both messages then share the same array.
            this.HistoryEntries = message.HistoryEntries;
        }
    }
}
