/*
 * Builds a request that expects a response by copying the entry count, entry length and CBG
 * samples from an already decoded SamplesMessage. System.Composition exports the class as an
 * IAiOMessageTypeCog under the SetSamples message ID.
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
    [AiOSerializerMessage(AiOMessageIDType.SetSamples, AiOMessageTypeType.RequestRequiringResponse)]
    [Export(typeof(IAiOMessageTypeCog))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.SetSamples, typeof(SetSamplesMessage))]
    public class SetSamplesMessage : SamplesMessage
    {
        public override void Initialize(AiOMessage aiOMessage)
        {
            // Throws InvalidCastException when the message is not a SamplesMessage. A null
            // argument gets past the cast and then fails when the next line reads a field.
            SamplesMessage serMessage = (SamplesMessage)aiOMessage;
            NumberOfEntries = serMessage.NumberOfEntries;
            EntryLength = serMessage.EntryLength;
			CBGSamples = serMessage.CBGSamples;
        }
    }
}
