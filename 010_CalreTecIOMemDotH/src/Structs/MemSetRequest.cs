/*
 * Request under wire type 130 pairing a uint address and int memory type with one byte Value and a
 * uint Size, in elements 0 to 3.
 */
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;
using System.Composition;
using CalreTec.IO.Ports.SP;

namespace CalreTec.IO.MemDotH.Structs
{
    [Export(typeof(IWireType))]
    [ExportWireType(130, typeof(MemSetRequest))]
    public class MemSetRequest : SPMsgBase
    {
        [ProtoBufStyleElement(0)]
        public uint Address;
        [ProtoBufStyleElement(1)]
        public int MemoryType;
        [ProtoBufStyleElement(2)]
        public byte Value;
        [ProtoBufStyleElement(3)]
        public uint Size;
    }
}
