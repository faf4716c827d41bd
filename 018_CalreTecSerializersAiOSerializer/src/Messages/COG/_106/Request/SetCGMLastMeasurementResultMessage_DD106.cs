/*
 * Request form of the last-measurement-result message for the IAiOMessageTypeDD106 set. Initialize
 * casts the argument to CGMLastMeasurementResultMessage_DD106, which throws for other types. It
 * copies the results, time stamp, graph and histogram so received data can be sent back as a
 * request requiring a response.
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
    [AiOSerializerMessage(AiOMessageIDType.SetLastMeasurementResult, AiOMessageTypeType.RequestRequiringResponse)]
    [ExportAiOMessageType((ushort)AiOMessageIDType.SetLastMeasurementResult, typeof(SetCGMLastMeasurementResultMessage_DD106))]
    [Export(typeof(IAiOMessageTypeDD106))]
    public class SetCGMLastMeasurementResultMessage_DD106 : CGMLastMeasurementResultMessage_DD106
    {
        public override void Initialize(AiOMessage aiOMessage)
        {
            CGMLastMeasurementResultMessage_DD106 message = (CGMLastMeasurementResultMessage_DD106)aiOMessage;
            this.Results = message.Results;
            this.TimeStamp = message.TimeStamp;
            // This type names the graph and histogram CBG_Graph and CBG_Histogram, unlike the
            // DD105 version.
            this.CBG_Graph = message.CBG_Graph;
            this.CBG_Histogram = message.CBG_Histogram;
        }
    }
}
