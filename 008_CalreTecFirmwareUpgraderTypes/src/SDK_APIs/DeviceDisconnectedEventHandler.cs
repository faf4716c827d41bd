/*
 * Declares the handler that receives the sender and the IOPSWDevice that disconnected.
 */
namespace CalreTec.FirmwareUpgrader.Types.SDK_APIs
{
    public delegate void DeviceDisconnectedEventHandler(object sender, IOPSWDevice oPsWDevice);
}
