namespace CalreTec.Platforms.Device
{
    /// <summary>
    /// Marks a device licence (measurement count and dates) as the device or the server holds it.
    /// </summary>
    public interface IDeviceLicense
    {
    }
}
