/*
 * Defines an empty request for the GetDeviceInformation ID and exports it under IAiOMessageType
 * and IAiOMessageTypeInit.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    [Serializable()]
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDeviceInformation)]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [System.Composition.Export(typeof(IAiOMessageTypeInit))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDeviceInformation, typeof(GetDeviceInformationMessage))]
    public class GetDeviceInformationMessage : AiOMessage, IAiOMessageTypeInit
    {
    }
}
