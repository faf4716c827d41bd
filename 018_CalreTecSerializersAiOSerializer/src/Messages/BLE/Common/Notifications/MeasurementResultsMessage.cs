/*
 * Binds the BLE measurement-results notification ID to
 * MTXMeasurementResultsWithPPWMessage_DD106DD108 without adding fields, so the inherited payload
 * is used under the BLE ID. The class is exported as an MTX BLE message.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.Response;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Notifications {
    [ExportAiOMessageType((ushort) AiOMessageIDType.BLE_MeasurementResultsNotification, typeof (MeasurementResultsMessage))]
    [AiOSerializerMessage(AiOMessageIDType.BLE_MeasurementResultsNotification)]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    [Serializable()]
    public class MeasurementResultsMessage : MTXMeasurementResultsWithPPWMessage_DD106DD108, IAiOMessageTypeMTX_BLE {
    }
}
