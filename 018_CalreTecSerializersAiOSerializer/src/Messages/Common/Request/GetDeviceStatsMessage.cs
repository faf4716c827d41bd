/*
 * Defines an empty request for the GetDeviceStats ID and exports it under IAiOMessageTypeInit and
 * IAiOMessageType.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    [Serializable()]
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDeviceStats)]
    [System.Composition.Export(typeof(IAiOMessageTypeInit))]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDeviceStats, typeof(GetDeviceStatsMessage))]
    public class GetDeviceStatsMessage : AiOMessage, IAiOMessageTypeInit
    {
    }
}
