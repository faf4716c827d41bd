/*
 * Declares the handler signalling that device detection finished; it carries only the sender.
 */
namespace CalreTec.FirmwareUpgrader.Types.SDK_APIs
{
    public delegate void DevicesDetectionFinishedEventHandler(
        object sender);
}
