/*
 * A response message with one 32-bit unsigned counter at parameter index 0. It is exported under
 * IAiOMessageTypeInit and IAiOMessageType, so the Init set and every set that includes the common
 * contract collect it.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
    /// <summary>
    /// The device's usage counters.
    /// </summary>
    [Serializable]
    [Export(typeof(IAiOMessageTypeInit))]
    [Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((int)AiOMessageIDType.DeviceStatsResponse, typeof(DeviceStatsResponse))]
    [AiOSerializerMessage(AiOMessageIDType.DeviceStatsResponse)]
    public class DeviceStatsResponse : AiOMessage, IAiOMessageTypeInit
    {
        [CommParameter(0)]
        public uint CurrentMeasurementsCount;
    }
}
