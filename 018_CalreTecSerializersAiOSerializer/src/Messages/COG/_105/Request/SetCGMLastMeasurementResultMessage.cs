/*
 * Request form of the last-measurement-result message for the IAiOMessageTypeDD105 set, adding no
 * fields to the response type it extends. Initialize fills it from a received response so the same
 * data can be sent as a request that needs a reply.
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
    [AiOSerializerMessage(AiOMessageIDType.SetLastMeasurementResult, AiOMessageTypeType.RequestRequiringResponse)]
    [ExportAiOMessageType((ushort)AiOMessageIDType.SetLastMeasurementResult, typeof(SetCGMLastMeasurementResultMessage))]
    [Export(typeof(IAiOMessageTypeDD105))]
    public class SetCGMLastMeasurementResultMessage : CGMLastMeasurementResultMessage
    {
        public override void Initialize(AiOMessage aiOMessage)
        {
            // Any CGMLastMeasurementResultMessage passes the cast, including an instance of this
            // subclass; other types throw.
            CGMLastMeasurementResultMessage message = (CGMLastMeasurementResultMessage)aiOMessage;
            this.Results = message.Results;
            this.TimeStamp = message.TimeStamp;
            this.CBGGraph = message.CBGGraph;
            this.CBGHistogram = message.CBGHistogram;
        }
    }
}
