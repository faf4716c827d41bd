namespace CalreTec.FirmwareUpgrader.Types.SDK_APIs
{
    /// <summary>
    /// Event that occurs when measurements status has changed.
    /// </summary>
    public delegate void MeasurementsStatusChangedEventHandler(object sender, MeasurementsStatus measurementsStatus);

    /// <summary>
    /// Status delivered through MeasurementsStatusChangedEventHandler; the obsolete handler carries
    /// no status.
    /// </summary>
    public enum MeasurementsStatus
    {
        /// <summary>
        /// Started is the default value.
        /// </summary>
        Started,
        Stopped,
    }

}
