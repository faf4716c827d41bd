/*
 * Declares a custom exception type that adds no fields or behavior of its own; each constructor
 * passes its arguments unchanged to the matching base Exception constructor.
 */
using System;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory
{
    public class AiOMessageTypeFactoryException : Exception
    {
        public AiOMessageTypeFactoryException()
        {
        }

        public AiOMessageTypeFactoryException(string message) : base(message)
        {
        }

        public AiOMessageTypeFactoryException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// The runtime uses this protected constructor to rebuild the exception from
        /// SerializationInfo; it restores only the base Exception data.
        /// </summary>
        protected AiOMessageTypeFactoryException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
