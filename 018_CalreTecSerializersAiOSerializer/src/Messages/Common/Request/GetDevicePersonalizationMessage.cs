/*
 * Defines an empty request registered under the GetDevicePersonalizationSettings ID and exported
 * under IAiOMessageType.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    /// <summary>
    /// The attribute uses GetDevicePersonalizationSettings, which is a different ID from
    /// GetDevicePersonalSettings used by the neighbouring request.
    /// </summary>
    [Serializable()]
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDevicePersonalizationSettings)]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDevicePersonalizationSettings, typeof(GetDevicePersonalizationMessage))]
    public class GetDevicePersonalizationMessage : AiOMessage
    {
    }
}
