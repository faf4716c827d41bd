namespace CalreTec.Platforms.Device
{
    /// <summary>
    /// Firmware types of devices that are not reported to the update service. No
    /// CalreTecFirmware.FirmwareType names a Raspberry device, so both stand for Unknown.
    /// </summary>
    public static class R_FirmwareTypes
    {
        public const CalreTecFirmware.FirmwareType NULL = CalreTecFirmware.FirmwareType.Unknown;

        public const CalreTecFirmware.FirmwareType RASPBERRY = CalreTecFirmware.FirmwareType.Unknown;
    }
}
