/*
 * Request message with no fields of its own, exported as an IWireType under wire type 176.
 */
using CalreTec.IO.Ports.SP;
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;

namespace CalreTec.IO.MemDotH.Structs
{
    [System.Composition.Export(typeof(IWireType))]
    [ExportWireType(176, typeof(GetMemoriesRequest))]
    public class GetMemoriesRequest : SPMsgBase
    { }
}
