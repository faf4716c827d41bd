/*
 * Request message for the GetDeviceCapabilities ID. It declares no fields of its own, so anything
 * it carries comes from the AiOMessage base.
 */
using System;
using System.Composition;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using XmlIgnoreAttribute = System.Xml.Serialization.XmlIgnoreAttribute;
using SerializableAttribute = System.SerializableAttribute;
using DataMemberAttribute = System.Runtime.Serialization.DataMemberAttribute;

namespace CalreTec.Serializers.AiOSerializer.Messages.MTX._108.Request
{
    /// <summary>
    /// These attributes bind the class to the GetDeviceCapabilities message ID, export it under the
    /// IAiOMessageTypeDD108 contract through System.Composition, and register the type against the
    /// numeric message ID.
    /// </summary>
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.GetDeviceCapabilities)]
    [Export(typeof(IAiOMessageTypeDD108))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.GetDeviceCapabilities, typeof(GetDeviceCapabilitiesAiOMessage))]
    public class GetDeviceCapabilitiesAiOMessage : AiOMessage, IAiOMessageTypeDD108, IAiOMessageTypeMTX
    {
    }
}
