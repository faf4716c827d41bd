namespace CalreTec.IO.Ports.ISP
{
    /// <summary>
    /// One unit that a port writes to its device.
    /// </summary>
    public interface IWritePacket
    {
        byte[] BodyArray { get; }
    }
}
