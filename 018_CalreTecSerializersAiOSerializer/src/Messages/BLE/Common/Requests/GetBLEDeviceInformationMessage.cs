/*
 * Declares a parameterless request under the GetDeviceIdentification ID. Like
 * BLE_DeviceInformationMessage and the BLE headers and footer, it is exported through both the MTX
 * and the Init BLE interfaces, so it belongs to both message sets.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Requests {
    [ExportAiOMessageType((ushort) AiOMessageIDType.GetDeviceIdentification, typeof (GetBLEDeviceInformationMessage))]
    [AiOSerializerMessage(AiOMessageIDType.GetDeviceIdentification)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Export(typeof(IAiOMessageTypeInit_BLE))]
    [Serializable()]
    public class GetBLEDeviceInformationMessage : AiOMessage, IAiOMessageTypeMTX_BLE, IAiOMessageTypeInit_BLE {
    }
}
