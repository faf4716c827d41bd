/*
 * Defines the GetLeds request, an AiOMessage with no fields of its own, registered under the
 * GetDeviceLeds ID and marked as needing a reply.
 */
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    /// <summary>
    /// Exported under DD108 and DD106; the MTX and Cog interfaces are implemented without an
    /// Export. SetLedsMessage builds on GetLedsResponse rather than on this class.
    /// </summary>
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDeviceLeds, AiOSerializer.KnownTypes.AiOEnums.AiOMessageTypeType.RequestRequiringResponse)]
    [System.Composition.Export(typeof(IAiOMessageTypeDD108))]
    [System.Composition.Export(typeof(IAiOMessageTypeDD106))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDeviceLeds, typeof(GetLedsMessage))]
    public class GetLedsMessage : AiOMessage, IAiOMessageTypeDD108, IAiOMessageTypeMTX, IAiOMessageTypeDD106, IAiOMessageTypeCog
    {
    }
}
