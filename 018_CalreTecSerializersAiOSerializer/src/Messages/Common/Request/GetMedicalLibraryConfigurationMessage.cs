/*
 * Defines an empty, [Serializable] request for the GetMedicalLibraryConfiguration ID and exports
 * it under the general IAiOMessageType contract.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    /// <summary>
    /// No message kind is given to the attribute here, only the ID.
    /// </summary>
    [Serializable()]
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetMedicalLibraryConfiguration)]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetMedicalLibraryConfiguration, typeof(GetMedicalLibraryConfigurationMessage))]
    public class GetMedicalLibraryConfigurationMessage : AiOMessage
    {
    }
}
