/*
 * Holds the header, body and footer byte arrays of one outgoing frame, which are joined and
 * written as one array.
 */
using CalreTec.IO.Ports.ISP;

namespace CalreTec.IO.Ports.AiOBleRaw
{
    internal class AiOBleWritePacket : IWritePacket
    {

        public byte[] HeaderArray { get; }
        public byte[] BodyArray { get; }
        public byte[] FooterArray { get; }

        public AiOBleWritePacket(byte[] header, byte[] body, byte[] footer)
        {
            BodyArray = body;
            HeaderArray = header;
            FooterArray = footer;
        }
    }
}
