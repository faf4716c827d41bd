/*
 * Defines a disposable flasher contract: Start takes a file name, Abort stops a run, and progress,
 * log text, target-reset needs, completion and errors are reported through events.
 */
using System;
using CalreTec.IO.Ports;

namespace CalreTec.TIBootAndFlash
{
    public interface ISfhFlasher : IDisposable
    {
        SerialPortProperties SerialProps { get; set; }
        event EventHandler ProgressChanged;
        event EventHandler ResetTargetRequired;
        event EventHandler ResetDone;
        string SfhFileName { get; set; }
        event EventHandler Done;
        event EventHandler AddLog;
        event EventHandler Error;

        bool InProcess { get; }
        int Timeout { get; set; }
        int Progress { get; }

        void Start(string fileName);
        void Abort();
    }
}
