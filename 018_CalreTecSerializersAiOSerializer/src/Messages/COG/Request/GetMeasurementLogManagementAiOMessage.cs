using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG.Request;

/// <summary>
///   Get Measurement Log Management AiO Message Packet
/// </summary>
[Export(typeof(IAiOMessageTypeCog))]
[ExportAiOMessageType((ushort)AiOMessageIDType.GetMeasurementLogManagement, typeof(GetMeasurementLogManagementAiOMessage))]
[AiOSerializerMessage(AiOMessageIDType.GetMeasurementLogManagement)]
[Serializable]
// ReSharper disable once InconsistentNaming
public class GetMeasurementLogManagementAiOMessage : AiOMessage, IAiOMessageTypeCog
{
}
