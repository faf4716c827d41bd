/*
 * Models one 16-byte entry of a device's memory registry: destination and source addresses, size,
 * two memory types and a CRC-16 over the first 14 bytes. The constructors fill the fields through
 * the properties and then run CalculateCRC, which builds the five-part byte queue and the CRC that
 * Serialize and CRCCompare use. The layout is destination address at 0-3, source address at 4-7,
 * size at 8-11, destination and source memory types at 12 and 13, and CRC at 14-15, with
 * multi-byte values in BitConverter's machine byte order.
 */
using CalreTec.Cryptography.CRC;
using CalreTec.IO.Ports.SP.CommonStructs;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CalreTec.FirmwareUpgrader.Types
{
    public class DeviceMemoryRegistryRecord // This class represnets a single file that is uploaded to device's Memory Registry 
    {
        /// <summary>
        /// The five field parts built by CalculateCRC; Serialize appends the CRC as a sixth part on
        /// its first call.
        /// </summary>
        Queue<byte[]> q;
        uint destAddress;
        sbyte destMemoryType;
        uint srcAddress;
        sbyte srcMemoryType;
        uint size;
        ushort crc;

        public string DestAddress
        {
            // Formats as uppercase hex without padding, so 4096 reads back as "0x1000".
            get => "0x" + destAddress.ToString("X");
            set
            {
                // Strips an optional 0x or 0X prefix and parses the rest as hex, so "0x1000" and
                // "1000" both store 4096.
                var val = IfHexConvertHexStringToNormal(value);
                if (!int.TryParse(val, out int _))
                {
                    destAddress = 0;
                }

                destAddress = uint.Parse(val, NumberStyles.HexNumber);
            }
        }
        public MemoryType DestMemoryType { get => (MemoryType)destMemoryType; set => destMemoryType = (sbyte)value; }
        public string SrcAddress
        {
            get => "0x" + srcAddress.ToString("X");
            set
            {
                var val = IfHexConvertHexStringToNormal(value);
                if (!int.TryParse(val, out int _))
                {
                    srcAddress = 0;
                }

                srcAddress = uint.Parse(val, NumberStyles.HexNumber);
            }
        }
        public MemoryType SrcMemoryType { get => (MemoryType)srcMemoryType; set => srcMemoryType = (sbyte)value; }
        public long Size { get => size; set => size = (uint)value; }

        public int RecordByteSize { get => 16; }

        /// <summary>
        /// crc and q are computed only in the constructors, so later property changes are not
        /// reflected in Serialize or CRCCompare.
        /// </summary>
        public DeviceMemoryRegistryRecord(string destAddress, MemoryType destMemoryType,
                        string srcAddress, MemoryType srcMemoryType, long size)
        {
            DestAddress = destAddress;
            DestMemoryType = destMemoryType;
            SrcAddress = srcAddress;
            SrcMemoryType = srcMemoryType;
            Size = size;

            CalculateCRC();
        }

        /// <summary>
        /// Reads the layout that Serialize writes and needs at least 14 bytes. An array longer than
        /// 16 returns before any field, the queue or the CRC is set. The addresses pass through hex
        /// text and back through the setters.
        /// </summary>
        public DeviceMemoryRegistryRecord(byte[] data) // create this calss from recieved memory registry data from device 
        {
            if (data.Length > RecordByteSize) return;

            var startIndex = 0;
            DestAddress = "0x" + BitConverter.ToUInt32(data, startIndex).ToString("X");
            startIndex += 4;

            SrcAddress = "0x" + BitConverter.ToUInt32(data, startIndex).ToString("X");
            startIndex += 4;

            Size = BitConverter.ToUInt32(data, startIndex);
            startIndex += 4;

            // The byte is reinterpreted as sbyte, so 0xFF becomes -1, matching the (byte) cast
            // used when the queue is built.
            DestMemoryType = (MemoryType)(sbyte)data[startIndex];
            startIndex += 1;

            SrcMemoryType = (MemoryType)(sbyte)data[startIndex];
            // no need crc here

            CalculateCRC();
        }

        public byte[] Serialize()
        {
            // The CRC is appended only while the queue holds just the five field parts, so
            // repeated calls return the same 16 bytes instead of adding it again.
            if (q.Count == 5)
            {
                byte[] b = BitConverter.GetBytes(crc);
                q.Enqueue(b);
            }

            return q.SelectMany(x => x).ToArray();
        }

        public bool CRCCompare(byte[] data)
        {
            // Only a full 16-byte record is checked. Its last two bytes are compared with the CRC
            // computed from this object's fields, which the byte constructor parsed from the same
            // data.
            if (data.Length != RecordByteSize) return false;

            var receiveCrc = BitConverter.ToUInt16(data, RecordByteSize - 2);
            return receiveCrc == crc;
        }

        public bool CRCCompare(DeviceMemoryRegistryRecord record) => record.crc == crc;

        void CalculateCRC()
        {
            q = new Queue<byte[]>();

            // create bit array
            byte[] b = BitConverter.GetBytes(destAddress);
            q.Enqueue(b);
            b = BitConverter.GetBytes(srcAddress);
            q.Enqueue(b);
            b = BitConverter.GetBytes(size);
            q.Enqueue(b);
            b = new byte[1] { (byte)destMemoryType };
            q.Enqueue(b);
            b = new byte[1] { (byte)srcMemoryType };
            q.Enqueue(b);

            // The CRC covers the 14 field bytes in queue order: 4 + 4 + 4 + 1 + 1.
            crc = CRC.CalculateCRC16(q.SelectMany(x => x).ToArray());
        }

        private string IfHexConvertHexStringToNormal(string original)
        {
            string val;
            if (original.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                val = original.Remove(0, 2);
            else val = original;
            return val;
        }
    }
}
