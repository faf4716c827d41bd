namespace CalreTec.FirmwareUpgrader.Manager
{
    /// <summary>
    /// The manager of the edition selected by T, so each edition resolves its own instance.
    /// </summary>
    public interface ICfuDeviceManager<T> : ICfuDeviceManager
    {
    }
}
