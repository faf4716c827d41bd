using System;
using System.Collections.Generic;

namespace CalreTec.IO.Ports
{
    /// <summary>
    /// Programs a binary file into targets on several serial ports at once.
    /// </summary>
    public interface ISerialProgram
    {
        string[] Ports { get; }
        bool InProcess { get; }
        int Progress { get; }
        Dictionary<string, Exception> LastError { get; }

        event EventHandler ProgressChanged;
        event EventHandler Error;
        event EventHandler Done;
        event EventHandler Finished;
        event EventHandler ResetTargetRequired;
        event EventHandler ResetDone;

        void Start(string binaryFileName, string[] ports);
        void Abort();
    }
}
