/*
 * Defines the DSPPowerOff request as an AiOMessage with no fields of its own, so it carries only
 * what the base type holds, and marks it as a request that needs a reply.
 */
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    /// <summary>
    /// It is exported under the DD108 and DD106 contracts only; the MTX and Cog interfaces are
    /// implemented but have no Export attribute here.
    /// </summary>
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.DSPPowerOff, AiOSerializer.KnownTypes.AiOEnums.AiOMessageTypeType.RequestRequiringResponse)]
    [System.Composition.Export(typeof(IAiOMessageTypeDD108))]
    [System.Composition.Export(typeof(IAiOMessageTypeDD106))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.DSPPowerOff, typeof(DSPPowerOffMessage))]
    public class DSPPowerOffMessage : AiOMessage, IAiOMessageTypeDD108, IAiOMessageTypeMTX, IAiOMessageTypeDD106, IAiOMessageTypeCog
    {
    }
}
