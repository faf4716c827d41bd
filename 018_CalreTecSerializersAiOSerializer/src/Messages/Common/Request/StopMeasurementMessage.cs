using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request;

/// <summary>
/// The StopMeasurementMessage message stops a measurement session of a MTX device when sent to the device.
/// 
/// The measurement session stops at the end of the cycle in which the StopMeasurementMessage was received.   
/// If a measurement session is not taking place, this message does nothing and returns OK
/// </summary>
[Export(typeof(IAiOMessageTypeDD106))]
[Export(typeof(IAiOMessageTypeDD108))]
[ExportAiOMessageType((ushort)AiOMessageIDType.StopMeasurementSending, typeof(StopMeasurementMessage))]
[AiOSerializerMessage(AiOMessageIDType.StopMeasurementSending, AiOMessageTypeType.RequestRequiringResponse)]
public class StopMeasurementMessage : AiOMessage, IAiOMessageTypeMTX, IAiOMessageTypeCog, IAiOMessageTypeDD106, IAiOMessageTypeDD108
{

}
