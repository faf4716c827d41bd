/*
 * Registers DeviceCapabilitiesAiOMessage, from the MTX 108 response namespace, as a BLE message
 * under the DeviceAiOPersonalSettings ID. It adds no fields, so its layout is entirely the
 * inherited one.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.MTX._108.Response;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Responses {
    [ExportAiOMessageType((ushort) AiOMessageIDType.DeviceAiOPersonalSettings, typeof (DeviceMeasurementCapabilitiesMessage))]
    [AiOSerializerMessage(AiOMessageIDType.DeviceAiOPersonalSettings)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Serializable()]
    public class DeviceMeasurementCapabilitiesMessage : DeviceCapabilitiesAiOMessage, IAiOMessageTypeMTX_BLE {
    }
}
