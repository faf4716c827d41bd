/*
 * A BLE notification that carries one virtual arm cuff value at parameter index 0. It is exported
 * only under IAiOMessageTypeMTX_BLE, so only the MTXBle108 factory set collects it.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Notifications {
    [ExportAiOMessageType((ushort)AiOMessageIDType.BLE_VirtualArmCuffNotification, typeof(VirtualArmCuffNotification))]
    [AiOSerializerMessage(AiOMessageIDType.BLE_VirtualArmCuffNotification)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Serializable()]
    public class VirtualArmCuffNotification : AiOMessage, IAiOMessageTypeMTX_BLE {
        [CommParameter(0)]
        public BleArmCuff virtualArmCuff;
    }
}
