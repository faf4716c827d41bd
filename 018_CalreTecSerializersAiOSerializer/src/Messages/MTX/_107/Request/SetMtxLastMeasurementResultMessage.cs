/*
 * Defines a request that reuses the last-measurement payload layout under the
 * SetLastMeasurementResult message ID, flagged as requiring a response. Initialize fills it from
 * an existing last-measurement message.
 */
using System;
using System.Composition;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.MTX._107.Response;

namespace CalreTec.Serializers.AiOSerializer.Messages.MTX._107.Request
{
    [Serializable]
    [Export(typeof(IAiOMessage.IAiOMessageTypeDD107))]
    [AiOSerializerMessage(AiOMessageIDType.SetLastMeasurementResult, AiOMessageTypeType.RequestRequiringResponse)]
    [ExportAiOMessageType((uint)AiOMessageIDType.SetLastMeasurementResult, typeof(SetMtxLastMeasurementResultMessage))]
    public class SetMtxLastMeasurementResultMessage : MTXLastMeasurementResultMessage
    {
        /// <summary>
        /// Arrays are copied by reference, so both messages share the same arrays. TimeStamp passes
        /// through the DateTime property on both sides: for example, a stored 86400 reads back as
        /// 1970-01-02 00:00:00 and is written back as 86400. Whole seconds therefore survive the
        /// copy unchanged. A non-matching argument throws InvalidCastException at the cast.
        /// </summary>
        public override void Initialize(AiOMessage aiOMessage)
        {
            MTXLastMeasurementResultMessage item = (MTXLastMeasurementResultMessage)aiOMessage;
            Results = item.Results;
            TimeStamp = item.TimeStamp;
            PPWGraph = item.PPWGraph;
            BpWave = item.BpWave;
            BpDiastolicGraph = item.BpDiastolicGraph;
            BpSystolicGraph = item.BpSystolicGraph;
            PPWAvailable = item.PPWAvailable;
            BpWaveAvailable = item.BpWaveAvailable;
        }
    }
}
