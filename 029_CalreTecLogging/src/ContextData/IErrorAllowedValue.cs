namespace CalreTec.Logging.ContextData
{
    /// <summary>
    /// What an error allows: one value, several values or a range.
    /// </summary>
    public interface IErrorAllowedValue
    {
    }
}
