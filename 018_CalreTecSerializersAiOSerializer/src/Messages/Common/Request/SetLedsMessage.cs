/*
 * Defines the SetDeviceLeds request on top of GetLedsResponse, so it shares that reply's four LED
 * values at 625, 740, 850 and 940. Initialize copies them from any GetLedsResponse. The request
 * needs a reply and is exported under DD108 and DD106.
 */
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Response;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.SetDeviceLeds, AiOSerializer.KnownTypes.AiOEnums.AiOMessageTypeType.RequestRequiringResponse)]
    [System.Composition.Export(typeof(IAiOMessageTypeDD108))]
    [System.Composition.Export(typeof(IAiOMessageTypeDD106))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.SetDeviceLeds, typeof(SetLedsMessage))]
    public class SetLedsMessage : GetLedsResponse, IAiOMessageTypeDD108, IAiOMessageTypeMTX, IAiOMessageTypeDD106, IAiOMessageTypeCog
    {
        public override void Initialize(AiOMessage aiOMessage)
        {
            // Throws InvalidCastException if the argument is not a GetLedsResponse or a subclass.
            // Because SetLedsMessage derives from GetLedsResponse, one set request can initialize
            // another.
            GetLedsResponse message = (GetLedsResponse) aiOMessage;
            base.LED_625_Value = message.LED_625_Value;
            base.LED_740_Value = message.LED_740_Value;
            base.LED_850_Value = message.LED_850_Value;
            base.LED_940_Value = message.LED_940_Value;
        }
    }
}
