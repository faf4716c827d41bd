namespace CalreTec.ApplicationInfo
{
    /// <summary>
    /// The program's editions; the edition picks the main window and main view model.
    /// </summary>
    public enum ApplicationEdition
    {
        Home,
        Professional,
        Manufacturer,
        Production,
        Standard,
        Obmerio
    }
}
