using System.Composition;

using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request;

/// <summary>
/// The StartMeasurementMessage message starts a measurement session of a MTX device when sent to the device.
/// 
/// The measurement session starts  at the next cycle after the StartMeasurementMessage message.   
/// If a measurement session is taking place, this message does nothing and returns OK
/// </summary>
[Export(typeof(IAiOMessageTypeDD106))]
[Export(typeof(IAiOMessageTypeDD108))]
[ExportAiOMessageType((ushort)AiOMessageIDType.StartMeasurementSending, typeof(StartMeasurementMessage))]
[AiOSerializerMessage(AiOMessageIDType.StartMeasurementSending, AiOMessageTypeType.RequestRequiringResponse)]
public class StartMeasurementMessage : AiOMessage, IAiOMessageTypeMTX, IAiOMessageTypeCog, IAiOMessageTypeDD106, IAiOMessageTypeDD108
{

}
