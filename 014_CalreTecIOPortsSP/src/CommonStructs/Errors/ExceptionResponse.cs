/*
 * Defines two error replies exported as wire types 10000 and 10001. Both derive from
 * SPMsgErrorable.
 */
using System;
using System.Composition;
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;

namespace CalreTec.IO.Ports.SP.CommonStructs.Errors
{
    [Serializable]
    [Export(typeof(IWireType))]
    [ExportWireType(10000, typeof(ExceptionResponse))]
    public class ExceptionResponse : SPMsgErrorable
    {
        /// <summary>
        /// Serialized as protobuf-style element 1, so the exception object travels in the reply.
        /// </summary>
        [ProtoBufStyleElement(1)]
        public Exception Exception;
    }

    /// <summary>
    /// Has no fields of its own, so wire id 10001 alone marks it.
    /// </summary>
    [Serializable]
    [Export(typeof(IWireType))]
    [ExportWireType(10001, typeof(OutOfMemoryResponse))]
    public class OutOfMemoryResponse : SPMsgErrorable
    {
    }
}
