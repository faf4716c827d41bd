/*
 * Marks a message class with the id and message type written in its header. AllowMultiple allows
 * several per class, and Inherited = false keeps a derived class from receiving them.
 */
using System;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    /// <summary>
    /// The message id and message type written in the message header.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class AiOSerializerMessageAttribute : Attribute
    {
        public AiOMessageIDType MessageID { get; }

        public AiOMessageTypeType MessageType { get; }

        /// <summary>
        /// When messageType is omitted, the message is recorded as RequestRequiringResponse.
        /// </summary>
        public AiOSerializerMessageAttribute(AiOMessageIDType messageId, AiOMessageTypeType messageType = AiOMessageTypeType.RequestRequiringResponse)
        {
            MessageID = messageId;
            MessageType = messageType;
        }
    }
}
