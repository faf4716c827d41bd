/*
 * Reuses DeviceInformationResponse as a BLE message under the DeviceIdentification ID and adds no
 * fields. Like GetBLEDeviceInformationMessage, it is exported through both the MTX and the Init
 * BLE interfaces, so it is available in both sets.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.Common;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Response;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Responses {
    [ExportAiOMessageType((ushort) AiOMessageIDType.DeviceIdentification, typeof (BLE_DeviceInformationMessage))]
    [AiOSerializerMessage(AiOMessageIDType.DeviceIdentification)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Export(typeof(IAiOMessageTypeInit_BLE))]
    [Serializable()]
    public class BLE_DeviceInformationMessage : DeviceInformationResponse, IAiOMessageTypeMTX_BLE, IAiOMessageTypeInit_BLE {
    }
}
