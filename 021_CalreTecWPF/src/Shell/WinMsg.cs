namespace CalreTec.WPF.Shell
{
    /// <summary>
    /// Windows message ids as NativeMethods.MessageHandler receives them.
    /// </summary>
    internal enum WinMsg
    {
    }
}
