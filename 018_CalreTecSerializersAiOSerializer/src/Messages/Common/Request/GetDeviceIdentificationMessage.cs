/*
 * Defines an empty request for the GetDeviceIdentification ID and exports it under both
 * IAiOMessageType and IAiOMessageTypeInit.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    [Serializable()]
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDeviceIdentification)]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [System.Composition.Export(typeof(CalreTec.Serializers.AiOSerializer.IAiOMessage.IAiOMessageTypeInit))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDeviceIdentification, typeof(GetDeviceIdentificationMessage))]
    public class GetDeviceIdentificationMessage : AiOMessage, IAiOMessageTypeInit
    {
    }
}
