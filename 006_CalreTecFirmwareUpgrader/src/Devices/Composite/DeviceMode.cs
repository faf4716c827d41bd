/*
 * Lists the modes a device can be in; None is the default value zero.
 */
namespace CalreTec.FirmwareUpgrader.Devices.Composite
{
    public enum DeviceMode
    {
        None = 0,
        AiO = 1,
        Cfu = 2,
    }
}
