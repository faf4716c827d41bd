/*
 * Carries a signed 16-bit ambient temperature reading as a response message, exported under
 * IAiOMessageType and bound to the AmbientTemperature ID. The public field holds the value and
 * supplies the AmbientTemperature XML element, while the property gives outside code read-only
 * access.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
    [Serializable()]
    [AiOSerializerMessage(AiOMessageIDType.AmbientTemperature)]
    [Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.AmbientTemperature, typeof(AmbientTemperatureMessage))]
    public class AmbientTemperatureMessage : AiOMessage
    {
        public AmbientTemperatureMessage()
            : base()
        {
        }

        [XmlElement("AmbientTemperature")]
        [CommParameter(0)]
        public Int16 ambientTemperature;

        [DataMember(IsRequired = false, Name = "AmbientTemperature", Order = 10)]
        public Int16 AmbientTemperature
        {
            get { return ambientTemperature; }
            // Because this setter is private, XmlSerializer skips the property, so only the field
            // produces an AmbientTemperature element.
            private set { ambientTemperature = value; }
        }
    }
}
