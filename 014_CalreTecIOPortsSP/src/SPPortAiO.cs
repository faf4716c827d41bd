/*
 * Variant of SPPort whose header read first waits for a single 0x16 byte and only then reads the
 * rest of the header.
 */
using Microsoft.Extensions.Logging;
using CalreTec.IO.Ports.ISP;
using CalreTec.Logging.ContextData;
using CalreTec.Serialization;

namespace CalreTec.IO.Ports.SP
{
    public class SPPortAiO : SPPort
    {
        public SPPortAiO(ILogger<SPPortAiO> logger, IPort port, ISerializable serializer) : base(logger, port, serializer)
        {
        }

        protected override int TryReadHeader()
        {
            var readToken = ReadCancelationTokenSource.Token;
            var recievedLength = Port.Read(ReceiveBuffer, 0, 1, readToken);
            // Any other first byte returns -1, so SPPort.Read discards it and tries the next byte.
            if (ReceiveBuffer[0] != 0x16) return -1;
            recievedLength += Port.Read(ReceiveBuffer, 1, SPM_Header.SizeOf() - 1, readToken);
            return recievedLength;

        }
    }
}
