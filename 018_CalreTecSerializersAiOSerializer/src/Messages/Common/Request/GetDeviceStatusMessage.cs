/*
 * Defines the GetDeviceStatus request as an AiOMessage with no fields of its own. It is marked as
 * needing a reply and is exported for the DD108 and DD106 contracts.
 */
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    /// <summary>
    /// Four marker interfaces are implemented, but only DD108 and DD106 carry an Export attribute,
    /// so importers of the MTX and Cog contracts do not receive it through this class.
    /// </summary>
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDeviceStatus, AiOSerializer.KnownTypes.AiOEnums.AiOMessageTypeType.RequestRequiringResponse)]
    [System.Composition.Export(typeof(IAiOMessageTypeDD108))]
    [System.Composition.Export(typeof(IAiOMessageTypeDD106))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDeviceStatus, typeof(GetDeviceStatusMessage))]
    public class GetDeviceStatusMessage : AiOMessage, IAiOMessageTypeDD108, IAiOMessageTypeMTX, IAiOMessageTypeDD106, IAiOMessageTypeCog
    {

    }
}
