/*
 * Descriptor layouts and the sector record of a DFU device's memory map. Both structs use
 * sequential layout with Pack = 1, so their fields lie in declared order with no padding bytes.
 * Reordering a field or changing its type moves every later field.
 */
using System.Runtime.InteropServices;

namespace CalreTec.IO.ST.Types
{
    /// <summary>
    /// USB_DEVICE_DESCRIPTOR as STDFU_GetDeviceDescriptor fills it; BcdDevice is the bootloader version.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DeviceDescriptor
    {
        public byte Length;
        public byte DescriptorType;
        public ushort BcdUSB;
        public byte DeviceClass;
        public byte DeviceSubClass;
        public byte DeviceProtocol;
        public byte MaxPacketSize0;
        public ushort IdVendor;
        public ushort IdProduct;
        public ushort BcdDevice;
        public byte Manufacturer;
        public byte Product;
        public byte SerialNumber;
        public byte NumConfigurations;
    }

    /// <summary>
    /// The DFU functional descriptor.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FunctionalDescriptor
    {
        public byte Length;
        public byte DescriptorType;
        public byte Attributes;
        /// <summary>
        /// Sits at byte offset 3, right after the one-byte Attributes, because Pack = 1 leaves no
        /// gap. TransferSize then sits at offset 5 and BcdDFUVersion at 7, so the struct is 9 bytes
        /// long.
        /// </summary>
        public ushort DetachTimeOut;
        public ushort TransferSize;
        public ushort BcdDFUVersion;
    }

    /// <summary>
    /// The sector letters of the ST string descriptor; their low bits are readable (1), erasable (2)
    /// and writable (4).
    /// </summary>
    public enum SectorType : byte
    {
        /// <summary>
        /// 'a' is 0x61, whose low three bits 001 mean readable only. 'g' is 0x67, whose bits 111
        /// mean readable, erasable and writable.
        /// </summary>
        Read = (byte)'a',
        ReadWriteAndErase = (byte)'g'
    }

    /// <summary>
    /// An immutable sector entry: the constructor sets every property once, and none of them has a
    /// setter.
    /// </summary>
    public class MappingSector
    {
        public uint StartAddress { get; }
        public uint AliasedAddress { get; }
        public uint SectorIndex { get; }
        public uint SectorSize { get; }
        public SectorType MappingSectorType { get; }
        public uint UseForOperation { get; }

        /// <summary>
        /// Copies the arguments without checking them, so a zero size or an unlisted SectorType
        /// value is stored as given.
        /// </summary>
        public MappingSector(uint startAddress, uint aliasedAddress, uint sectorIndex, uint sectorSize,
            SectorType mappingSectorType, uint useForOperation)
        {
            StartAddress = startAddress;
            AliasedAddress = aliasedAddress;
            SectorIndex = sectorIndex;
            SectorSize = sectorSize;
            MappingSectorType = mappingSectorType;
            UseForOperation = useForOperation;
        }
    }
}
