/*
 * Builds a request that expects a response by copying the entry count, entry length and log
 * entries from an already decoded MeasurementLogResultsMessage. System.Composition exports the
 * class as an IAiOMessageTypeCog, and it is registered under the SetMeasurementLogResults message
 * ID.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.Messages.COG.Response;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG.Request
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.SetMeasurementLogResults, AiOMessageTypeType.RequestRequiringResponse)]
    [Export(typeof(IAiOMessageTypeCog))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.SetMeasurementLogResults, typeof(SetMeasurementLogResultsMessage))]
    public class SetMeasurementLogResultsMessage : MeasurementLogResultsMessage
    {
        public override void Initialize(AiOMessage aiOMessage)
        {
            // The cast throws InvalidCastException unless the message is a
            // MeasurementLogResultsMessage or derives from one. A null argument gets past the cast
            // and then throws NullReferenceException on the next line.
            MeasurementLogResultsMessage serMessage = (MeasurementLogResultsMessage)aiOMessage;
            NumberOfEntries = serMessage.NumberOfEntries;
            EntryLength = serMessage.EntryLength;
            MeasurementLogEntries = serMessage.MeasurementLogEntries;
        }
    }
}
