/*
 * Request under wire type 127 naming a source by uint address and int memory type with a uint
 * size, and no destination field.
 */
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;
using System.Composition;
using CalreTec.IO.Ports.SP;

namespace CalreTec.IO.MemDotH.Structs
{
    [Export(typeof(IWireType))]
    [ExportWireType(127, typeof(MemCpy3Request))]
    public class MemCpy3Request : SPMsgBase
    {
        [ProtoBufStyleElement(0)]
        public uint SrcAddress;
        [ProtoBufStyleElement(1)]
        public int SrcMemoryType;
        [ProtoBufStyleElement(2)]
        public uint Size;
    }
}
