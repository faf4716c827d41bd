/*
 * Defines the StopMeasurementResponse message, which carries a single ushort success value. It is
 * registered by its response ID and exported under the DD108 and DD106 contracts, while also
 * implementing MTX and Cog.
 */
using System;
using System.Xml.Serialization;
using System.Composition;
using System.Runtime.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Request;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
    [Serializable()]
    [AiOSerializerMessage(AiOMessageIDType.StopMeasurementResponse)]
    [Export(typeof(IAiOMessageTypeDD108))]
    [Export(typeof(IAiOMessageTypeDD106))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.StopMeasurementResponse, typeof(StopMeasurementResponse))]
    public class StopMeasurementResponse : AiOMessage, IAiOMessageTypeDD108, IAiOMessageTypeMTX, IAiOMessageTypeDD106, IAiOMessageTypeCog
    {
        /// <summary>
        /// CommParameter index 0 marks this public field, and XmlElement names its XML element
        /// successeResponse.
        /// </summary>
        [CommParameter(0)]
        [XmlElement("successeResponse")]
        public ushort successeResponse;

        /// <summary>
        /// DataMember gives this wrapper the same name as the field, with Order 10 and IsRequired
        /// false. XmlSerializer skips it because its setter is private, so the value appears once
        /// in XML.
        /// </summary>
        [DataMember(IsRequired = false, Name = "successeResponse", Order = 10)]
        public ushort SuccesseResponse { get => successeResponse; private set => successeResponse = value; }
    }
}
