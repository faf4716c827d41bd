/*
 * Compare request under wire type 121: two uint addresses, each followed by its memory type as a
 * plain int, then a uint size, filling elements 0 to 4 in that order.
 */
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;
using System.Composition;
using CalreTec.IO.Ports.SP;

namespace CalreTec.IO.MemDotH.Structs
{
    [Export(typeof(IWireType))]
    [ExportWireType(121, typeof(MemCmpRequest))]
    public class MemCmpRequest : SPMsgBase
    {
        [ProtoBufStyleElement(0)]
        public uint Address1;
        [ProtoBufStyleElement(1)]
        public int Address1MemoryType;
        [ProtoBufStyleElement(2)]
        public uint Address2;
        [ProtoBufStyleElement(3)]
        public int Address2MemoryType;
        [ProtoBufStyleElement(4)]
        public uint Size;
    }
}
