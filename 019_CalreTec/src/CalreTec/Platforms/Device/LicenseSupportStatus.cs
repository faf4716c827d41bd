namespace CalreTec.Platforms.Device
{
    /// <summary>
    /// What a device reports about its licence (LicenseInfo.LicenseSupportStatus); a licence
    /// written to the device carries Supported.
    /// </summary>
    public enum LicenseSupportStatus
    {
        NotSupported = 0,
        Supported = 1,
        MissingLicense = 2
    }
}
