/*
 * Copy request under wire type 125 that carries its source bytes in the message itself, with a
 * uint destination address, an int memory type and a uint size.
 */
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;
using System.Composition;
using CalreTec.IO.Ports.SP;

namespace CalreTec.IO.MemDotH.Structs
{
    [Export(typeof(IWireType))]
    [ExportWireType(125, typeof(MemCpy2Request))]
    public class MemCpy2Request : SPMsgBase
    {
        [ProtoBufStyleElement(0)]
        public uint DestAddress;
        [ProtoBufStyleElement(1)]
        public int DestMemoryType;
        [ProtoBufStyleElement(2)]
        public byte[] SrcBuffer;
        [ProtoBufStyleElement(3)]
        public uint Size;
    }
}
