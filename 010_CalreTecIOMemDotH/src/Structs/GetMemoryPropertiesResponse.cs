/*
 * Errorable response under wire type 179 with three int fields in elements 1 to 3, the same three
 * values the MemoryProperties constructor takes.
 */
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;
using CalreTec.IO.Ports.SP;

namespace CalreTec.IO.MemDotH.Structs
{
    [System.Composition.Export(typeof(IWireType))]
    [ExportWireType(179, typeof(GetMemoryPropertiesResponse))]
    public class GetMemoryPropertiesResponse : SPMsgErrorable
    {
        [ProtoBufStyleElement(1)]
        public int StartAddress;
        [ProtoBufStyleElement(2)]
        public int Size;
        [ProtoBufStyleElement(3)]
        public int SectorSize;
    }
}
