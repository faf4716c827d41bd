/*
 * Errorable response under wire type 122 whose single bool, ReturnValue, is serialized as element
 * 1.
 */
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;
using System.Composition;
using CalreTec.IO.Ports.SP;

namespace CalreTec.IO.MemDotH.Structs
{
    [Export(typeof(IWireType))]
    [ExportWireType(122, typeof(MemCmpResponse))]
    public class MemCmpResponse : SPMsgErrorable
    {
        [ProtoBufStyleElement(1)]
        public bool ReturnValue;
    }
}
