/*
 * Errorable response under wire type 128 returning a single byte array, DestBuffer, as element 1.
 */
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;
using System.Composition;
using CalreTec.IO.Ports.SP;

namespace CalreTec.IO.MemDotH.Structs
{
    [Export(typeof(IWireType))]
    [ExportWireType(128, typeof(MemCpy3Response))]
    public class MemCpy3Response : SPMsgErrorable
    {
        [ProtoBufStyleElement(1)]
        public byte[] DestBuffer;
    }
}
