/*
 * Write packets handed to the port writer. AiOWritePacket holds one ready frame, while
 * AiOChunkWritePacket groups chunk frames and leaves its own BodyArray null, so that
 * DeviceMsgWritePacket sends them one by one.
 */
namespace CalreTec.IO.Ports.AiORaw
{
    internal class AiOChunkWritePacket : ISP.IWritePacket
    {

        public System.Collections.Generic.IReadOnlyList<ISP.IWritePacket> ChunkWritePacket { get; }
        public byte[] BodyArray { get; } = null;

        public AiOChunkWritePacket(System.Collections.Generic.IReadOnlyList<ISP.IWritePacket> chunkWritePacket)
        {
            ChunkWritePacket = chunkWritePacket;
        }
    }

    internal class AiOWritePacket : ISP.IWritePacket
    {
        public byte[] BodyArray { get; }

        public AiOWritePacket(byte[] body)
        {
            BodyArray = body;
        }
    } //class

}
