/*
 * A response message with four 16-bit LED values, written in CommParameter order 0 to 3. Its
 * Export attributes name only the DD106 and DD108 contracts, so the Cog106 and MTX108 sets collect
 * it.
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
    /// The four LED intensities read from the device.
    /// </summary>
    [Serializable]
    [Export(typeof(IAiOMessageTypeDD108))]
    [Export(typeof(IAiOMessageTypeDD106))]
    [ExportAiOMessageType((int)AiOMessageIDType.GetLedsResponse, typeof(GetLedsResponse))]
    [AiOSerializerMessage(AiOMessageIDType.GetLedsResponse)]
    public class GetLedsResponse : AiOMessage, IAiOMessageTypeDD108, IAiOMessageTypeMTX, IAiOMessageTypeDD106, IAiOMessageTypeCog
    {
        [CommParameter(0)]
        public ushort LED_625_Value;

        [CommParameter(1)]
        public ushort LED_740_Value;

        [CommParameter(2)]
        public ushort LED_850_Value;

        [CommParameter(3)]
        public ushort LED_940_Value;
    }
}
