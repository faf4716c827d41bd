/*
 * Defines an empty request for the GetAmbientTemperature ID, marked [Serializable] and exported
 * under IAiOMessageType.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    [Serializable()]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetAmbientTemperature)]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetAmbientTemperature, typeof(GetAmbientTemperatureMessage))]
    public class GetAmbientTemperatureMessage : AiOMessage
    {
    }
}
