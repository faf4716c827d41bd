/*
 * Defines a request/reply pair exported as wire types 174 and 175. The request carries one mode
 * byte, and the reply adds nothing to SPMsgErrorable.
 */
using System;
using System.Composition;
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;


namespace CalreTec.IO.Ports.SP.CommonStructs
{
    [Export(typeof(IWireType))]
    [ExportWireType(174, typeof(SetFuModeRequest))]
    public class SetFuModeRequest : SPMsgBase
    {
        /// <summary>
        /// Sent as element 0. It stays 0 when the parameterless constructor is used.
        /// </summary>
        [ProtoBufStyleElement(0)]
        public Byte Mode = 0;

        public SetFuModeRequest()
        {
        }

        public SetFuModeRequest(Byte mode)
        {
            Mode = mode;
        }
    }

    [Export(typeof(IWireType))]
    [ExportWireType(175, typeof(SetFuModeResponse))]
    public class SetFuModeResponse : SPMsgErrorable
    {
    }
}
