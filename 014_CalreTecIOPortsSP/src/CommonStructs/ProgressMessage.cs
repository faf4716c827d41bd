/*
 * Defines a message exported as wire type 173 that carries one progress byte, serialized as
 * element 0 and initialized to 0.
 */
using System;
using System.Composition;
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;

namespace CalreTec.IO.Ports.SP.CommonStructs
{
    [Export(typeof(IWireType))]
    [ExportWireType(173, typeof(ProgressMessage))]
    public class ProgressMessage: SPMsgBase
    {
        [ProtoBufStyleElement(0)]
        public byte Progress = 0;
    }
}
