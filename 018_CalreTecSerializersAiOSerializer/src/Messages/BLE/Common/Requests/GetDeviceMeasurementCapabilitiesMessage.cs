/*
 * Declares an empty BLE request whose only content is its identity. The type is registered under
 * GetDevicePersonalSettings, so lookups by that ID, not by the class name, produce this class.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Requests {
    [ExportAiOMessageType((ushort) AiOMessageIDType.GetDevicePersonalSettings, typeof (GetDeviceMeasurementCapabilitiesMessage))]
    [AiOSerializerMessage(AiOMessageIDType.GetDevicePersonalSettings)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Serializable()]
    public class GetDeviceMeasurementCapabilitiesMessage : AiOMessage, IAiOMessageTypeMTX_BLE {
    }
}
