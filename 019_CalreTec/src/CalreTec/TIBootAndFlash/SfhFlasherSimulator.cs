/*
 * Replays a text file line by line on a background task and turns each line into events, as a
 * flashing tool's output would be reported. Start opens the file named by SfhFileName, raises
 * ResetTargetRequired and launches the reading task. Each line goes through
 * proc_OutputDataReceived, which raises ResetDone, ProgressChanged, AddLog or Error. _lockObject
 * guards Start, Abort and per-line handling. Abort and Dispose cancel the token and wait until the
 * task reaches a final state.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace CalreTec.TIBootAndFlash
{
    public class SfhFlasherSimulator : ISfhFlasher, IDisposable
    {
        private readonly object _lockObject;

        private CancellationTokenSource _cancellationTokenSource;
        private Task _executationTask;
        /// <summary>
        /// 0 until the "Programming application into flash..." line is seen, then 1; it picks
        /// whether progress lines fill the lower or upper half of 0–100.
        /// </summary>
        private int _factor;

        #region Public Members

        #region Properties

        public CalreTec.IO.Ports.SerialPortProperties SerialProps { get; set; }

        public string SfhFileName { get; set; }

        public bool InProcess { get; private set; }

        public int Timeout { get; set; }

        public int Progress { get; private set; }

        #endregion Properties

        #region Constructor/Destructor

        public SfhFlasherSimulator()
        {
            _lockObject = new object();
            InProcess = false;
        }

        ~SfhFlasherSimulator()
        {
            Dispose(false);
        }

        #endregion Constructor/Destructor

        #region Events

        public event EventHandler ProgressChanged;

        public event EventHandler Error;

        public event EventHandler AddLog;

        public event EventHandler Done;

        public event EventHandler ResetTargetRequired;

        public event EventHandler ResetDone;

        #endregion Events

        #region Methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Start(string fileName)
        {
            lock (_lockObject)
            {
                // Only one run at a time; a second Start while InProcess is true throws instead of
                // launching another task.
                if (InProcess) throw new OperationCanceledException("Already in process.");

                _factor = 0;

                // Raised synchronously, under the lock, before the reading task exists.
                ResetTargetRequired?.Invoke(this, new TiBootAndFlashEventArgs("Reset target required."));

                try
                {
                    Progress = 0;

                    _cancellationTokenSource = new CancellationTokenSource();
                    _executationTask = Task.Factory.StartNew(() =>
                    {
                        // The file comes from SfhFileName; the fileName argument is not read here.
                        using (var fstream = File.Open(SfhFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            using (var sr = new StreamReader(fstream))
                            {                                
                                while (!sr.EndOfStream)
                                {
                                    // Cancellation is checked once per line, so a stop takes
                                    // effect between lines, never in the middle of one.
                                    if(_cancellationTokenSource.Token.IsCancellationRequested)
                                    {
                                        break;
                                    }

                                    var line = sr.ReadLine();
                                    proc_OutputDataReceived(new CDataReceivedEventArgs(line));
                                }
                            }
                        }
                        InProcess = false;

                        // Done is raised after InProcess is cleared, on its own task, and is also
                        // raised when the loop ends through cancellation.
                        if(Done != null) Task.Factory.StartNew(() => Done(this, new TiBootAndFlashEventArgs("Flash operation done.")));
                    }, _cancellationTokenSource.Token);

                    // Set after the task is launched; the task clears it when it finishes.
                    InProcess = true;
                    Log("Started.");
                }
                catch (Exception)
                {
                    // If launching fails, any partly created run is stopped before the exception
                    // reaches the caller.
                    Abort();
                    throw;
                }
            }
        }

        public void Abort()
        {
            lock (_lockObject)
            {
                Log("Aborting...");
                Stop();
                Log("Aborted.");
            }
        }

        #endregion Methods

        #endregion Public Members

        #region InternalMethods

        /// <summary>
        /// Only the disposing path stops the task; a call from the finalizer does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                stop();
            }
        }

        private void Stop()
        {
            Log("Stopping...");
            stop();
            Log("Stopped.");
        }

        private void stop()
        {
            // Nothing to stop if Start has never created a run.
            if (_cancellationTokenSource == null || _executationTask == null) return;

            try
            {
                _cancellationTokenSource.Cancel();

                // Busy-waits until the task is Canceled, RanToCompletion or Faulted, so InProcess
                // is cleared only after reading has ended.
                while(true)
                {
                    if (_executationTask.Status == TaskStatus.Canceled) break;
                    else if (_executationTask.Status == TaskStatus.RanToCompletion) break;
                    else if (_executationTask.Status == TaskStatus.Faulted) break;

                    // Lets the reading task take the lock while this thread waits for it.
                    if (Monitor.IsEntered(_lockObject)) Monitor.Wait(_lockObject, 1);
                }

                InProcess = false;
            }
            catch (InvalidOperationException) { }
        }

        private void proc_OutputDataReceived(CDataReceivedEventArgs e)
        {
            lock (_lockObject)
            {
                // Null lines are ignored and raise no event.
                if (e.Data == null) return;

                // Either marker raises ResetDone, and the line is then still handled as a log
                // line.
                if (e.Data.Contains(@"BOOTME received!") || e.Data.Contains(@"Please reset or power-cycle the board and try again..."))
                {
                    ResetDone?.Invoke(this, new TiBootAndFlashEventArgs("Target was reset."));
                }

                if (AddLog != null)
                {
                    var args = new TiBootAndFlashEventArgs { Message = e.Data };

                    if (args.Message.Contains("Programming application into flash..."))
                    {
                        // Cuts the characters after the last period, as many as "Progress: 0" is
                        // long, so the logged text ends at that period.
                        args.Message = args.Message.Remove(args.Message.LastIndexOf(".", StringComparison.Ordinal) + 1, @"Progress: 0".Length);
                        _factor = 1;
                    }
                    else
                    if(e.Data.Contains(@"Progress: "))
                    {
                        // Takes the first run of digits in the line as the percentage.
                        args.Progress = Decimal.Parse(System.Text.RegularExpressions.Regex.Match(e.Data, @"\d+").Value);
                        if (args.Progress > 100) args.Progress = 100;

                        // Maps the percentage into one half of the range: "Progress: 40" gives 20
                        // while _factor is 0 and 70 once _factor is 1.
                        args.Progress = (int)(50 * _factor + 50 * (args.Progress / 100));

                        // ProgressChanged fires only when the scaled value changes, so repeated
                        // lines with the same value raise nothing.
                        if ((decimal)Progress != args.Progress)
                        {
                            Progress = (int)args.Progress;

                            if(ProgressChanged != null) ProgressChanged(this, args);
                        }

                        // Progress lines never reach AddLog.
                        return;
                    }
                    else if(e.Data.Contains("The operation has timed out."))
                    {
                        // A timeout line cancels the reading task and raises Error, and the line
                        // itself is still logged below.
                        error(e.Data);
                    }

                    // This read-abort line is dropped from the log.
                    if (e.Data.Contains(@"Read error! (The I/O operation has been aborted because of either a thread exit or an application request.)")) return;

                    AddLog?.Invoke(this, args);
                }
            }
        }

        /// <summary>
        /// Cancels the reading loop and raises Error on a separate task, with the text after a
        /// "Flash operation failed." prefix.
        /// </summary>
        private void error(string text)
        {
            _cancellationTokenSource.Cancel();
            if(Error != null) Task.Factory.StartNew(() => Error(this, new TiBootAndFlashEventArgs(@"Flash operation failed.  " + text)));
        }

        private void Log(string text)
        {
            AddLog?.Invoke(this, new TiBootAndFlashEventArgs(text));
        }

        private class CDataReceivedEventArgs
        {
            public string Data { get; }

            /// <summary>
            /// Constructor: Save the received line of text.
            /// </summary>
            public CDataReceivedEventArgs(string data)
            {
                Data = data;
            }
        }
        #endregion InternalMethods
    }
}
