namespace CalreTec.WPF.Localization
{
    /// <summary>
    /// The sender of PropertyChangedMessage&lt;LocalizationProvider&gt;, by which the main view
    /// model hears that the UI culture changed.
    /// </summary>
    public class LocalizationProvider
    {
    }
}
