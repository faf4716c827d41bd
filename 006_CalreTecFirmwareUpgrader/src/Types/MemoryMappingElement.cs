/*
 * Names the memory areas of a device map with sbyte values: 0-9 are slots of the device's memory
 * mapping table and 10-19 are areas of the default map.
 */
namespace CalreTec.FirmwareUpgrader.Types
{
    public class MemoryMappingElement
    {
        public enum MemoryMappingRecordElement : sbyte
        {
            BootLoader = 0,
            SecondaryBL = 1,
            McuFirmware = 2,
            BLE = 3,
            DSP_Boot = 4,
            DspFirmware = 5,
            DataDictionary = 6,
            License = 7,
            SysInfo = 8,
            MemoryMappingTable = 9,
            /// <summary>
            /// MemoryMapping is a second name for 9, so ToString or Enum.GetName on 9 may yield
            /// either name, and a switch can't have a case for both.
            /// </summary>
            MemoryMapping = MemoryMappingTable,
            // Areas of the default map; they have no slot in the device's table.
            FlashBootloaderArea = 10,
            FlashBootloaderLicenseArea = 11,
            FlashLicenseArea = 12,
            FlashNvRamArea = 13,
            RamProcessEngineerArea = 14,
            RamBootloaderArea = 15,
            RamBootloaderLicenseArea = 16,
            RamNvRamArea = 17,
            RamLicenseArea = 18,
            RamSNArea = 19,
        }
    }
}
