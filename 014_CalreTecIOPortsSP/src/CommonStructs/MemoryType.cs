using CalreTec.Logging.ContextData;
using System;
using System.Linq;
using System.Reflection;

namespace CalreTec.IO.Ports.SP.CommonStructs
{
    using MT = MemoryType;
    /// <summary>
    /// Memory type
    /// </summary>
    /// <remarks>id's are specified in the document RS232_Serial_protocol_V3.0</remarks>
    public enum MemoryType : sbyte
    {
        /// <summary>
        /// Fallback returned by MemoryTypeHelper.Parse when no name matches; it has no
        /// MemoryAttribute, so parsing can never yield it from a name.
        /// </summary>
        NotSupported = -1,
        /// <summary>
        /// The L2RAM
        /// </summary>
        [MemoryAttribute("L2RAM")]
        L2RAM = 0,
        /// <summary>
        /// The spi flash
        /// </summary>
        [MemoryAttribute("SPIFLASH")]
        SpiFlash = 2,
        /// <summary>
        /// The on chip ram
        /// </summary>
        [MemoryAttribute("OnChipRAM")]
        OnChipRAM = 3,
        /// <summary>
        /// The internal flash
        /// </summary>
        [MemoryAttribute("InternalFlash")]
        InternalFlash = 4,
        /// <summary>
        /// Other names callers use for the same memories: the device memory maps (RAM, FLASH), the
        /// CFU records (Flash) and the DFU interfaces "Internal Flash" (FlashLow) and "SPI Flash"
        /// (OspiFlash).
        /// </summary>
        RAM = OnChipRAM,
        FLASH = SpiFlash,
        Flash = SpiFlash,
        FlashLow = InternalFlash,
        OspiFlash = SpiFlash,
    }

    /// <summary>
    /// Name constants must stay identical to the MemoryAttribute names on MemoryType, since Parse
    /// matches against the attributes, not these constants.
    /// </summary>
    public static class MemoryTypeName
    {
        /// <summary>
        /// Display list for messages only; nothing parses it, so keep it in step with the enum by
        /// hand.
        /// </summary>
        public const string AllMemoryTypes = "L2RAM, OnChipRAM, SPIFLASH, InternalFlash.";
        /// <summary>
        /// The l2RAM
        /// </summary>
        public const string L2RAM = "L2RAM";
        /// <summary>
        /// The onchipram
        /// </summary>
        public const string ONCHIPRAM = "OnChipRAM";
        /// <summary>
        /// The spiflash
        /// </summary>
        public const string SPIFLASH = "SPIFLASH";
        /// <summary>
        /// The internalflash
        /// </summary>
        public const string INTERNALFLASH = "InternalFlash";
    }

    public static class MemoryTypeExtensions
    {
        public static void ThrowIfNotDefined(this MemoryType memType)
        {
                // IsDefined also accepts NotSupported (-1), so this only rejects values outside
                // the declared members, such as 1 or 5.
                if (!Enum.IsDefined(typeof(MemoryType), memType))
                    throw new ArgumentOutOfRangeException($"Not defined memory type {memType}");
        }

        /// <summary>
        /// Returns null and sets e to null for any declared member, NotSupported included;
        /// otherwise builds both the exception and an Error listing every enum value.
        /// </summary>
        public static Error GetErrorIfOutOfBoundaries(this MemoryType value, out Exception e, string paramName = null)
        {
            if (Enum.IsDefined(typeof(MemoryType), value))
            {
                e = null;
                return null;
            }
            e = new ArgumentOutOfRangeException(paramName, value, "Out of boundaries memory type.");
            return new Error{ErrorMessage = "Out of boundaries memory type.", ErrorType = value.ToString(), Value =  value, ErrorParam = paramName, Allowed = new ErrorAllowedValues { Values = Enum.GetValues(typeof(MemoryType))}};
        }
    }
    public static class MemoryTypeHelper
    {
        public static MemoryType Parse(string value, System.Globalization.CultureInfo culture)
        {
            // Only members carrying MemoryAttribute are scanned, which excludes NotSupported and
            // the enum's special value__ field.
            var memoryTypes =
                typeof(MT).GetTypeInfo()
                    .GetMembers()
                    .Where(
                        p =>
                            p.GetCustomAttributes(typeof(MemoryAttribute), true)
                                .Any());

            foreach (var memType in memoryTypes)
            {
                var attributes = memType.GetCustomAttributes(typeof(MemoryAttribute), true);
                if (!attributes.Any())
                    continue;
                // Match is case-insensitive and ordinal, so "spiflash" parses to SpiFlash
                // regardless of culture; the culture argument is not used.
                var counter = attributes.Count(p => ((MemoryAttribute) p).MemoryName.Equals(value, StringComparison.OrdinalIgnoreCase));
                if (counter.Equals(0))
                    continue;
                // Converts via the member name, so renaming a member keeps parsing working as long
                // as its attribute name is unchanged.
                return (MemoryType)Enum.Parse(typeof(MemoryType), memType.Name);
            }
            return MemoryType.NotSupported;
        }
    }
}
