/*
 * Errorable response exported under wire type 177 whose only field, Memories, is a byte array
 * serialized as element 1.
 */
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;
using CalreTec.IO.Ports.SP;

namespace CalreTec.IO.MemDotH.Structs
{
    [System.Composition.Export(typeof(IWireType))]
    [ExportWireType(177, typeof(GetMemoriesResponse))]
    public class GetMemoriesResponse : SPMsgErrorable
    {
        [ProtoBufStyleElement(1)]
        public byte[] Memories;
    }
}
