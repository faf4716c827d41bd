namespace CalreTec.Cryptography.CRC
{
    /// <summary>
    /// Checksums of device records and messages.
    /// </summary>
    public static class CRC
    {
        /// <summary>
        /// CRC-16/CCITT: polynomial 0x1021, initial value 0xFFFF, most significant bit first.
        /// </summary>
        public static ushort CalculateCRC16(byte[] data)
        {
            ushort crc = 0xFFFF;
            foreach (var b in data)
            {
                crc ^= (ushort)(b << 8);
                for (var i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }
    }
}
