/*
 * Declares the handler that receives the sender and each detected device as an IDetectableDevice.
 */
namespace CalreTec.FirmwareUpgrader.Types.SDK_APIs
{
    public delegate void DeviceDetectedEventHandler(object sender, IDetectableDevice detectableDevice);
}
