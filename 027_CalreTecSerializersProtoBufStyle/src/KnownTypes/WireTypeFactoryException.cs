/*
 * Exception thrown by WireTypeFactory.Refresh when one wire type code is exported for different
 * types; the constructors follow the usual exception pattern, and the protected one is used for
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.ProtoBufStyle.KnownTypes
{
    public class WireTypeFactoryException : Exception
    {
        public WireTypeFactoryException()
        {
        }

        public WireTypeFactoryException(string message)
            : base(message)
        {
        }

        public WireTypeFactoryException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected WireTypeFactoryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
