/*
 * Defines an empty, [Serializable] request registered under the GetDeviceAiOConfiguration ID and
 * exported under IAiOMessageType.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    /// <summary>
    /// The ID name differs from the class name; lookups by ID go through GetDeviceAiOConfiguration
    /// as written.
    /// </summary>
    [Serializable()]
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDeviceAiOConfiguration)]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDeviceAiOConfiguration, typeof(GetDeviceConfigurationAiOMessage))]
    public class GetDeviceConfigurationAiOMessage : AiOMessage
    {
    }
}
