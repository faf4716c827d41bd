/*
 * Defines the RequestStatus message, a request that expects a response and carries a request
 * status value and a message ID type as its two comm parameters. The attributes export it through
 * System.Composition under IAiOMessageType and IAiOMessageTypeInit and pair the numeric
 * RequestStatus ID with this type, so a composition container can find it by contract. The public
 * fields hold the data, and the properties only read and write them.
 */
using System;
using System.Composition;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common
{
    [Serializable]
    [Export(typeof(IAiOMessageType))]
    [Export(typeof(IAiOMessageTypeInit))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.RequestStatus, typeof(RequestStatusMessage))]
    [AiOSerializerMessage(AiOMessageIDType.RequestStatus, AiOMessageTypeType.RequestRequiringResponse)]
    public class RequestStatusMessage : AiOMessage, IAiOMessageTypeInit, IAiOMessageType
    {
        [CommParameter(0)]
        public AiORequestStatusType requestStatus;

        [CommParameter(1)]
        public AiOMessageIDType messageIdType;

        public AiORequestStatusType RequestStatus
        {
            get
            {
                return requestStatus;
            }
            set
            {
                requestStatus = value;
            }
        }
        public AiOMessageIDType MessageIdType
        {
            get
            {
                return messageIdType;
            }
            set
            {
                messageIdType = value;
            }
        }

        /// <summary>
        /// The parameterless constructor leaves both fields at their enum zero value, so callers
        /// must set them through the fields or the properties before the message means anything.
        /// </summary>
        public RequestStatusMessage()
            : base()
        {
        }
    }
}
