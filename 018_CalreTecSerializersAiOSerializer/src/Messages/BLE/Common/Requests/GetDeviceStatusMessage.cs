/*
 * Declares a BLE request with no parameters of its own. The GetBatteryStatus ID named in both
 * registration attributes is all that distinguishes it.
 */
using System;
using System.Composition;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Requests {
    [ExportAiOMessageType((ushort) AiOMessageIDType.GetBatteryStatus, typeof (GetDeviceStatusMessage))]
    [AiOSerializerMessage(AiOMessageIDType.GetBatteryStatus)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Serializable()]
    public class GetDeviceStatusMessage : AiOMessage, IAiOMessageTypeMTX_BLE {
    }
}
