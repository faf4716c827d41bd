/*
 * Carries one ushort result, successeResponse, at CommParameter index 0 for the SetLedsResponse
 * message ID. The class implements five message-type interfaces but is exported under only the
 * DD108 and DD106 ones. Its property can be written only from inside the class.
 */
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System;
using System.Composition;
using System.Runtime.Serialization;
using CalreTec.Serializers.AiOSerializer;
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
    /// <summary>
    /// Two separate Export attributes publish the class under the DD108 and DD106 contracts. The
    /// other implemented interfaces get no export here.
    /// </summary>
    [Serializable]
    [Export(typeof(IAiOMessage.IAiOMessageTypeDD108))]
    [Export(typeof(IAiOMessage.IAiOMessageTypeDD106))]
    [ExportAiOMessageType((int)AiOMessageIDType.SetLedsResponse, typeof(SetLedsResponse))]
    [AiOSerializerMessage(AiOMessageIDType.SetLedsResponse)]
    public class SetLedsResponse : AiOMessage, IAiOMessage.IAiOMessageTypeDD108, IAiOMessage.IAiOMessageTypeMTX, IAiOMessage.IAiOMessageType, IAiOMessage.IAiOMessageTypeDD106, IAiOMessage.IAiOMessageTypeCog
    {

        #region Local variables
        /// <summary>
        /// The XmlElement name and the DataMember name use the same spelling, "successeResponse",
        /// so XML and data-contract output match.
        /// </summary>
        [XmlElement(ElementName = "successeResponse")]
        [CommParameter((ushort)0)]
        public ushort successeResponse;

        #endregion
        #region properties
        [DataMember(IsRequired = false, Name = "successeResponse", Order = 10)]
        public ushort SuccesseResponse
        {
            get
            {
                return successeResponse;
            }
            // Because the setter is private, outside code can change the value only through the
            // public field.
            private set
            {
                successeResponse = value;
            }
        }

        #endregion
    }
}
