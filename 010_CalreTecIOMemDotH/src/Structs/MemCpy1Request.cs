/*
 * Copy request under wire type 123 naming a destination and a source, each as a uint address with
 * an int memory type, plus a uint size; the destination comes first in elements 0 to 4.
 */
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;
using System.Composition;
using CalreTec.IO.Ports.SP;

namespace CalreTec.IO.MemDotH.Structs
{
    [Export(typeof(IWireType))]
    [ExportWireType(123, typeof(MemCpy1Request))]
    public class MemCpy1Request : SPMsgBase
    {
        [ProtoBufStyleElement(0)]
        public uint DestAddress;
        [ProtoBufStyleElement(1)]
        public int DestMemoryType;
        [ProtoBufStyleElement(2)]
        public uint SrcAddress;
        [ProtoBufStyleElement(3)]
        public int SrcMemoryType;
        [ProtoBufStyleElement(4)]
        public uint Size;
    }
}
