namespace CalreTec.Platforms
{
    /// <summary>
    /// The way the program talks to a device.
    /// </summary>
    public enum CommunicationTypes
    {
        Default,
        UsbRaw,
        AiOBle,
        AiOSerial,
        AiOBluetooth
    }
}
