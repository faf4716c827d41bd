/*
 * Runs an external flashing tool as a child process on a serial port and turns its console output
 * into progress, log, reset, completion and error events. Start builds the command line from
 * SfhFileName, the given image path and SerialProps, raises ResetTargetRequired, then launches the
 * process with redirected output. Standard output lines are parsed in proc_OutputDataReceived, and
 * any non-empty standard error line ends the run as a failure. Every path that ends a run (exit,
 * error text, timeout, Abort, Dispose) goes through stop, which cancels reading, kills the process
 * and waits for it to disappear. _lockObject guards _inProcess and the output handling.
 */
namespace CalreTec.TIBootAndFlash
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Timers;
    using CalreTec.IO.Ports;

    public class SfhFlasher : ISfhFlasher, IDisposable
    {
        private readonly object _lockObject;
        /// <summary>
        /// Stays 0 until the "Programming application into flash..." line appears, then becomes 1,
        /// so reported progress fills 0 to 50 first and 50 to 100 after.
        /// </summary>
        private int _factor;
        private readonly Process _proc;
        /// <summary>
        /// Created anew on each Start and set to null by stop, so readers copy it into a local
        /// before use.
        /// </summary>
        private Timer _timeOutTimer;
        private bool _inProcess;

        public SerialPortProperties SerialProps { get; set; }

        public string SfhFileName { get; set; }

        public bool InProcess
        {
            get
            {
                // Monitor locks are reentrant, so Start can read this while already holding
                // _lockObject without deadlocking.
                lock (_lockObject)
                    return _inProcess;
            }
        }

        /// <summary>
        /// Used as the timer Interval in milliseconds; System.Timers.Timer rejects zero or negative
        /// values, so Start throws if this is left at 0.
        /// </summary>
        public int Timeout { get; set; }

        public int Progress { get; private set; }

        public event EventHandler ProgressChanged;
        public event EventHandler Error;
        public event EventHandler AddLog;
        public event EventHandler Done;
        public event EventHandler ResetTargetRequired;
        public event EventHandler ResetDone;

        public SfhFlasher()
        {
            _lockObject = new object();
            _inProcess = false;
            _proc = new Process
            {
                StartInfo =
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                },
                EnableRaisingEvents = true
            };
            _proc.OutputDataReceived += proc_OutputDataReceived;
            _proc.ErrorDataReceived += proc_ErrorDataReceived;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~SfhFlasher()
        {
            Dispose(false);
        }

        /// <summary>
        /// The finalizer path does nothing; only an explicit Dispose stops and kills the process.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                stop();
            }
        }

        public void Start(string fileName)
        {
            lock (_lockObject)
            {
                if (InProcess)
                    throw new OperationCanceledException("Already in process.");

                _timeOutTimer = new Timer
                {
                    Interval = Timeout
                };
                _timeOutTimer.Elapsed += timeOutTimer_Elapsed;

                _factor = 0;
                // Quoting keeps a tool path that contains spaces as a single executable name.
                _proc.StartInfo.FileName = "\"" + SfhFileName + "\"";
                _proc.StartInfo.Arguments = " -flash_noubl \"" + fileName + "\" -targetType C6748 -flashType SPI_MEM -p " + SerialProps.PortName + " -baud " + SerialProps.BaudeRate;
                // Raised synchronously before the process starts, so a handler can prompt for a
                // target reset before the tool runs.
                if (ResetTargetRequired != null)
                    ResetTargetRequired(this, new TiBootAndFlashEventArgs("Reset target required."));
                try
                {
                    Progress = 0;
                    _proc.Start();
                    _proc.BeginOutputReadLine();
                    _proc.BeginErrorReadLine();
                    // Set only after the process and both asynchronous reads have started; on any
                    // failure Abort kills whatever was started and the exception is rethrown.
                    _inProcess = true;
                    Log("Started.");
                }
                catch (Exception)
                {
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
                _inProcess = false;
                Log("Aborted.");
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
            try
            {
                _timeOutTimer?.Stop();
                _timeOutTimer = null;

                try
                {
                    _proc.CancelOutputRead();
                }
                catch (Exception)
                { }
                try
                {
                    _proc.CancelErrorRead();
                }
                catch (Exception)
                { }

                // Id throws InvalidOperationException when no process was ever started; the outer
                // catch then ends stop, after the timer and reads are already cancelled.
                var processId = _proc.Id;
                try
                {
                    _proc.CloseMainWindow();
                }
                catch (Exception)
                { }
                try
                {
                    _proc.Kill();
                }
                catch (InvalidOperationException)
                { }
                catch (System.ComponentModel.Win32Exception)
                { }
                try
                {
                    // GetProcessById throws ArgumentException once the process is gone, so this
                    // loop spins until that happens.
                    while (Process.GetProcessById(processId) != null)
                    { }
                }
                catch (ArgumentException)
                { }
            }
            catch (InvalidOperationException)
            { }
        }

        private void proc_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Data))
            {
                error(e.Data);
            }
        }

        private void proc_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Pausing the timer while a line is handled keeps slow event handlers from counting
            // toward the timeout.
            var timer = _timeOutTimer;
            if (timer != null)
                timer.Stop();
            lock (_lockObject)
            {
                // Null Data marks the end of the output stream; the loop polls every 100 ms until
                // the process exits, then reports the outcome.
                if (e.Data == null)
                {
                    while (!_proc.HasExited)
                    { 
                        System.Threading.Thread.Sleep(100);
                    }
                    ProcExited();
                    return;
                }

                if (e.Data.Contains("BOOTME received!") || e.Data.Contains("Please reset or power-cycle the board and try again..."))
                {
                    var resetTimer = _timeOutTimer;
                    if (resetTimer != null)
                        resetTimer.Stop();
                    if (ResetDone != null)
                        Task.Factory.StartNew(() => ResetDone(this, new TiBootAndFlashEventArgs("Target was reset.")));
                }
                if (AddLog != null)
                {
                    var ea = new TiBootAndFlashEventArgs {Message = e.Data};
                    if (ea.Message.Contains("Programming application into flash..."))
                    {
                        // Removes 11 characters right after the last period; the line needs that
                        // many characters there or Remove throws, and with no period it removes
                        // from index 0.
                        ea.Message = ea.Message.Remove(
                            ea.Message.LastIndexOf(".", StringComparison.Ordinal) + 1,
                            "Progress: 0".Length);
                        _factor = 1;
                    }
                    else
                    { 
                        if (e.Data.Contains("Progress: "))
                        {
                            // Takes the first run of digits in the line, clamps it to 100 and
                            // scales it to half the range. For example, "Progress: 40" gives 20
                            // while _factor is 0 and 70 once it is 1.
                            ea.Progress =
                                decimal.Parse(
                                    System.Text.RegularExpressions.Regex.Match(e.Data, @"\d+").Value);

                            if (ea.Progress > 100)
                                ea.Progress = 100;
                            ea.Progress = (int)((50 * _factor) + (50 * (ea.Progress / 100)));
                            // Only a changed value raises ProgressChanged, synchronously and under
                            // the lock.
                            if (Progress != ea.Progress)
                            {
                                Progress = (int)ea.Progress;
                                if (ProgressChanged != null)
                                    ProgressChanged(this, ea);
                            }
                            // Progress lines leave here, before AddLog and before the timer
                            // restart below.
                            return;
                        } else if (e.Data.Contains("The operation has timed out."))
                        {
                            error(e.Data);
                        }
                    }
                    // This read-abort message is left out of the log; every other line is passed
                    // to AddLog.
                    if (e.Data.Contains("Read error! (The I/O operation has been aborted because of either a thread exit or an application request.)"))
                    { }
                    else
                        AddLog(this, ea);
                }
                // The timer starts again from zero after each logged line; it is null once stop
                // has run.
                var restartTimer = _timeOutTimer;
                if (restartTimer != null)
                    restartTimer.Start();
            }
        }

        private void ProcExited()
        {
            // A nonzero exit code is reported through Error with the code as text; exit code 0
            // stops the run and raises Done on the thread pool.
            if (_proc.ExitCode != 0)
            {
                error(_proc.ExitCode.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                Stop();
                if (Done != null)
                    Task.Factory.StartNew(() => Done(this, new TiBootAndFlashEventArgs("Flash operation done.")));
            }
            _inProcess = false;
        }
        
        /// <summary>
        /// Both overloads stop the run, raise Error on the thread pool and clear _inProcess. They
        /// are also called from the error-stream and timer handlers, which do not take _lockObject.
        /// </summary>
        private void error(string text)
        {
            Stop();
            if (Error != null)
                Task.Factory.StartNew(() => Error(this, new TiBootAndFlashEventArgs("Flash operation failed.  " + text)));
            _inProcess = false;
        }

        private void error(Exception e)
        {
            Stop();
            if (Error != null)
                Task.Factory.StartNew(() => Error(this, new TiBootAndFlashEventArgs(e)));
            _inProcess = false;
        }

        private void Log(string text)
        {
            if (AddLog != null)
                AddLog(this, new TiBootAndFlashEventArgs(text));
        }


        /// <summary>
        /// Fires on a timer thread once Timeout milliseconds pass after the timer was last started.
        /// </summary>
        private void timeOutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            error(new TimeoutException("Timeout occured"));
        }
    }
}
