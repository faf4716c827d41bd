/*
 * Defines an empty, [Serializable] request for the GetDevicePersonalSettings ID and exports it
 * under IAiOMessageType.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    /// <summary>
    /// No message kind is given to the attribute; SetDevicePersonalSettingsMessage passes
    /// RequestRequiringResponse.
    /// </summary>
    [Serializable()]
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDevicePersonalSettings)]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDevicePersonalSettings, typeof(GetDevicePersonalSettingsMessage))]
    public class GetDevicePersonalSettingsMessage : AiOMessage
    {
    }
}
