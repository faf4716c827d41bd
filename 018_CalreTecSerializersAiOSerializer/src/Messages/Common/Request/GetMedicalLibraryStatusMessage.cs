/*
 * Defines an empty, [Serializable] request for the GetMedicalLibraryStatus ID and exports it under
 * IAiOMessageType.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    /// <summary>
    /// Export comes before the serializer attribute; attribute order does not change how either is
    /// read.
    /// </summary>
    [Serializable()]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetMedicalLibraryStatus)]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetMedicalLibraryStatus, typeof(GetMedicalLibraryStatusMessage))]
    public class GetMedicalLibraryStatusMessage : AiOMessage
    {
    }
}
