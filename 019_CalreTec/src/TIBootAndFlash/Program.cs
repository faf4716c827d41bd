/*
 * Holds public static defaults for a device name, an external RAM start address, and lists of
 * device and flash type names.
 */
using CommandLine;
using CommandLine.Text;
using System;
using System.Dynamic;

namespace TIBootAndFlash
{
    class Program
    {
        /// <summary>
        /// The default equals deviceTypes[0], and these fields are not readonly, so any code can
        /// overwrite them at run time.
        /// </summary>
        public static string devString = "OMAP-L138";
        public static UInt32 externalRAMStart = 0xC0000000;
        public static string[] deviceTypes = { "OMAP-L138", "C6748" };
        public static string[] flashTypes = { "SPI_MEM", "NAND", "NOR" };
    }
}
