/*
 * Defines an empty request for the GetBatteryStatus ID and exports it under the general
 * IAiOMessageType contract.
 */
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    /// <summary>
    /// The attribute gets the ID alone, so no message kind is stated for this request.
    /// </summary>
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetBatteryStatus)]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetBatteryStatus, typeof(GetBatteryStatusMessage))]
    public class GetBatteryStatusMessage : AiOMessage
    {
    }
}
