/*
 * Declares the handler for detection state changes, passing the sender and a bool status.
 */
namespace CalreTec.FirmwareUpgrader.Types.SDK_APIs
{
    public delegate void
        DetectionStateChangedEventHandler(object sender, bool status);
}
