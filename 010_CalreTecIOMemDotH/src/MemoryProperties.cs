/*
 * Holds a memory region's start address, size and sector size, each set once by the constructor
 * and read-only after.
 */
using CalreTec.IO.Ports.SP.CommonStructs;

namespace CalreTec.IO.MemDotH
{
    public class MemoryProperties
    {
        public int StartAddress { get; }
        public int Size { get; }
        public int SectorSize { get; }

        public MemoryProperties(int startAddress, int size, int sectorSize)
        {
            this.StartAddress = startAddress;
            SectorSize = sectorSize;
            Size = size;
        }
    }
}
