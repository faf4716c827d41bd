using System;

namespace CalreTec.Threading
{
    /// <summary>
    /// A progress reporter that also tells when a report has been delivered (as System.Progress does).
    /// </summary>
    public interface ICProgress<T> : IProgress<T>
    {
        event EventHandler<T> ProgressChanged;
    }
}
