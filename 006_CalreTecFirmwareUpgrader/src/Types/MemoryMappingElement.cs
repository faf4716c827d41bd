namespace CalreTec.FirmwareUpgrader.Types
{
    public class MemoryMappingElement
    {
        /// <summary>
        /// Values are stored as sbyte, matching the one-byte memory type fields in the registry
        /// record.
        /// </summary>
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
        }
    }
}
