namespace CalreTec.FirmwareUpgrader.Types.SDK_APIs
{
    /// <summary>
    /// Occurs when measurements has started.
    /// </summary>
    [System.Obsolete]
    public delegate void MeasurementsStatusEventHandler(object sender);

}
