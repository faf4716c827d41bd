namespace CalreTec.Validation
{
    /// <summary>
    /// The stage in which a rule is checked; Program rules are checked when a device is programmed.
    /// </summary>
    public enum ValidationGroup
    {
        Program
    }
}
