/*
 * Request message under wire type 178 whose only field, Memory, is an int serialized as element 0.
 */
using System;
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;
using CalreTec.IO.Ports.SP;

namespace CalreTec.IO.MemDotH.Structs
{
    [System.Composition.Export(typeof(IWireType))]
    [ExportWireType(178, typeof(GetMemoryPropertiesRequest))]
    public class GetMemoryPropertiesRequest : SPMsgBase
    {
        [ProtoBufStyleElement(0)]
        public int Memory;
    }
}
