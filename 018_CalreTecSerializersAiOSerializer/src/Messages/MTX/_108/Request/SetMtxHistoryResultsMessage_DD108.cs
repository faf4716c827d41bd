/*
 * Request that reuses the DD108 history-results layout under the SetHistoryResults ID and is
 * marked as needing a response. It inherits the count, entry length and entries, and Initialize
 * fills them from another history message.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using XmlIgnoreAttribute = System.Xml.Serialization.XmlIgnoreAttribute;
using SerializableAttribute = System.SerializableAttribute;
using DataMemberAttribute = System.Runtime.Serialization.DataMemberAttribute;

namespace CalreTec.Serializers.AiOSerializer.Messages.MTX._108.Request
{
    [Serializable]
    [Export(typeof(IAiOMessageTypeDD108))]
    [AiOSerializerMessage(AiOMessageIDType.SetHistoryResults, AiOMessageTypeType.RequestRequiringResponse)]
    [ExportAiOMessageType((ushort)AiOMessageIDType.SetHistoryResults, typeof(Request.SetMtxHistoryResultsMessage_DD108))]
    public class SetMtxHistoryResultsMessage_DD108 : MTX._108.Response.MTXHistoryResultsMessage_DD108
    {
        /// <summary>
        /// The cast below throws InvalidCastException if the argument is not an
        /// MTXHistoryResultsMessage_DD108 or a subclass. A null argument gets through the cast but
        /// throws NullReferenceException at the first field read.
        /// </summary>
        public override void Initialize(AiOMessage aiOMessage)
        {
            var message = (MTX._108.Response.MTXHistoryResultsMessage_DD108)aiOMessage;

            NumberOfEntries = message.NumberOfEntries;
            EntryLength = message.EntryLength;
            // The array is assigned by reference, not copied, and it replaces the 2000-entry array
            // built by the base constructor. Changes to an entry through either message show in
            // both.
            HistoryEntries = message.HistoryEntries;
        }
    }
}
