/*
 * Response message for the last CGM measurement result in the IAiOMessageTypeDD105 set. It adds no
 * members and only registers the inherited LastMeasurementResultAiOMessage layout under the
 * CGMLastMeasurementResult message ID, for both the serializer attribute and the export.
 */
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.Response;
using System;
using System.Composition;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG._105.Response
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.CGMLastMeasurementResult)]
    [ExportAiOMessageType((ushort)AiOMessageIDType.CGMLastMeasurementResult, typeof(CGMLastMeasurementResultMessage))]
    [Export(typeof(IAiOMessageTypeDD105))]
    public class CGMLastMeasurementResultMessage : LastMeasurementResultAiOMessage, IAiOMessageTypeDD105
    {
    }
}
