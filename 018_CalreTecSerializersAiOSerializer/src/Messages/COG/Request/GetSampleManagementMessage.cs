using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG.Request;

/// <summary>
///   Get Sample Management Packet
/// </summary>
[Export(typeof(IAiOMessageTypeCog))]
[ExportAiOMessageType((ushort)AiOMessageIDType.GetSampleVectorManagement, typeof(GetSampleManagementMessage))]
[AiOSerializerMessage(AiOMessageIDType.GetSampleVectorManagement)]
[Serializable]
// ReSharper disable once InconsistentNaming
public class GetSampleManagementMessage : AiOMessage, IAiOMessageTypeCog
{

}
