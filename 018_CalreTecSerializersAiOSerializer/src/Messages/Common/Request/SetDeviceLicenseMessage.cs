/*
 * Defines the SetDeviceLicense request by subclassing DeviceLicenseResponse, so it carries exactly
 * the fields inherited from that response. It adds nothing of its own, and its attribute passes no
 * message kind.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Response;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    [Serializable()]
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.SetDeviceLicense)]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.SetDeviceLicense, typeof(SetDeviceLicenseMessage))]
    public class SetDeviceLicenseMessage : DeviceLicenseResponse
    {
    }
}
