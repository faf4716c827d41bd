/*
 * Carries a battery charge level as an unsigned 16-bit response value, exported under
 * IAiOMessageType and bound to the BatteryStatus ID. The chargeLevel field is the only comm
 * parameter and supplies the ChargeLevel XML element, and the property only reads it.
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
    [AiOSerializerMessage(AiOMessageIDType.BatteryStatus)]
    [Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.BatteryStatus, typeof(BatteryStatusMessage))]
    public class BatteryStatusMessage : AiOMessage
    {
        public BatteryStatusMessage()
            : base()
        {
        }

        [XmlElement("ChargeLevel")]
        [CommParameter(0)]
        public ushort chargeLevel;

        [DataMember(IsRequired = false, Name = "ChargeLevel", Order = 10)]
        public ushort ChargeLevel
        {
            get { return chargeLevel; }
            // Because this setter is private, outside code can change the level only through the
            // public field.
            private set { chargeLevel = value; }
        }
    }
}
