/*
 * Defines an empty, [Serializable] request for the GetMTXMeasurementResultsWithPPW ID.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    /// <summary>
    /// It is exported under the MTX and DD106 contracts and implements MTX, DD106 and Cog. Unlike
    /// the DSP and LED requests, it neither implements nor exports DD108, and the attribute gives
    /// no message kind.
    /// </summary>
    [Serializable()]
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetMTXMeasurementResultsWithPPW)]
    [System.Composition.Export(typeof(IAiOMessageTypeMTX))]
    [System.Composition.Export(typeof(IAiOMessageTypeDD106))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetMTXMeasurementResultsWithPPW, typeof(GetMTXMeasurementResultsWithPPWMessage))]
    public class GetMTXMeasurementResultsWithPPWMessage : AiOMessage, IAiOMessageTypeMTX, IAiOMessageTypeDD106, IAiOMessageTypeCog
    {
    }
}
