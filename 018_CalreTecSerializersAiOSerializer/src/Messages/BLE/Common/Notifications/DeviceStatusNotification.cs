/*
 * Registers a BLE device-status notification under its own ID (BLE_DeviceStatusNotification),
 * exported through the MTX BLE interface. It inherits every field of DeviceStatusMessage and
 * declares none of its own.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Responses;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Notifications {
    [ExportAiOMessageType((ushort) AiOMessageIDType.BLE_DeviceStatusNotification, typeof (DeviceStatusNotification))]
    [AiOSerializerMessage(AiOMessageIDType.BLE_DeviceStatusNotification)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Serializable()]
    public class DeviceStatusNotification : DeviceStatusMessage {
    }
}
