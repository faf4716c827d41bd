/*
 * Boots a target over a serial port by handing an AIS image file to AIS_Parser together with UART
 * read and write callbacks. Start reads the file and opens the port on the caller's thread, then
 * runs UTIL_boot on a background task and raises ResetRequired. UTIL_boot always closes the port
 * and, unless the run was cancelled, reports Done or Error. Abort cancels the shared token source,
 * closes the port and waits for the task.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using TI.AISLib;

namespace CalreTec.TIBootAndFlash
{
    public class SecureUartHost
    {
        /// <summary>
        /// Passed unchanged to the parser as its OpcodeDelay and IoTimeout settings.
        /// </summary>
        private const int OpcodeDelay = 50;
        private const int IoTimeout = 2000;

        /// <summary>
        /// Shared by the boot task, the parser and the read loop; Abort signals its token.
        /// </summary>
        private CancellationTokenSource _cancellationSrc;
        private byte[] _ais;
        private Task _bootTask;
        private SerialPort _myUart;

        public SecureUartHost()
        {
            PortName = "COM1";
            BaudeRate = 115200;
            WaitForBootme = true;
            AisSecure = AisSecureType.GENERIC;
            _cancellationSrc = new CancellationTokenSource();
        }

        public int BaudeRate { get; set; }

        public string PortName { get; set; }

        public bool WaitForBootme { get; set; }

        public string AisFilePath { get; set; }

        public AisSecureType AisSecure { get; set; }

        public bool LastError { get; private set; }

        /// <summary>
        /// True only while the task is in the Running state, so a task not yet scheduled reads
        /// false.
        /// </summary>
        public bool InProcess => _bootTask?.Status == TaskStatus.Running;

        public event EventHandler AddLog;
        public event EventHandler Done;
        public event EventHandler Error;
        public event EventHandler ResetRequired;
        public event EventHandler BootmeArrived;

        public void UTIL_log(string text)
        {
            AddLog?.Invoke(this, new TiBootAndFlashEventArgs(text));
        }

        /// <summary>
        /// The file read and the port open run synchronously; their errors are logged and rethrown,
        /// so no task starts and no events are raised.
        /// </summary>
        public void Start()
        {
            if (InProcess)
                throw new OperationCanceledException("Already running.");

            LastError = false;
            try
            {
                _ais = File.ReadAllBytes(AisFilePath);
                UTIL_log(string.Format("Read {0} bytes from file ", _ais.Length) + AisFilePath + ".");
            }
            catch (Exception ex)
            {
                UTIL_log("Error reading file \"" + AisFilePath + "\". (" + ex.Message + ")");
                throw;
            }

            try
            {
                UTIL_log("Opening " + PortName + " at " + BaudeRate + " baud...");
                _myUart = new SerialPort(PortName, BaudeRate, Parity.None, 8, StopBits.One);
                _myUart.Open();
            }
            catch (Exception ex)
            {
                UTIL_log("Error opening " + PortName + "! (" + ex.Message + ")");
                throw;
            }

            // A CancellationTokenSource cannot be reset, so after an Abort a fresh one is made for
            // the next run.
            if (_cancellationSrc.IsCancellationRequested)
                _cancellationSrc = new CancellationTokenSource();
            _bootTask = Task.Factory.StartNew(UTIL_boot, _cancellationSrc.Token);
            // Raised after the task starts, so the port is already open when the target is reset.
            ResetRequired?.Invoke(this, new TiBootAndFlashEventArgs("Reset target required."));
        }

        /// <summary>
        /// Closes the port while the boot task may be blocked in a read, then waits for the task;
        /// the task's own close then does nothing, because the port is no longer open.
        /// </summary>
        public void Abort()
        {
            UTIL_log("Aborting...");
            if (InProcess)
            {
                _cancellationSrc.Cancel();
                UTIL_close_boot();
                _bootTask.Wait();
            }
            UTIL_log("Aborted.");
        }

        /// <summary>
        /// Reads until exactly rcvSize bytes fill rcvBuf from index, with the port's own read
        /// timeout set to infinite (-1). An IOException is rethrown once cancellation is requested.
        /// Otherwise the loop keeps reading, and with a finite timeout it throws TimeoutException
        /// once the counted time exceeds it. Success always returns IN_PROGRESS.
        /// </summary>
        private AisStatus UTIL_uartRead(byte[] rcvBuf, int index, int rcvSize, int timeout)
        {
            var numBytesRead = 0;
            if (timeout == -1)
                timeout = -1;

            _myUart.ReadTimeout = -1;
            var endTime = DateTime.Now;
            var totalTime = 0;
            while (numBytesRead < rcvSize)
            {
                try
                {
                    numBytesRead += _myUart.Read(rcvBuf, index + numBytesRead, rcvSize - numBytesRead);
                } catch (IOException)
                {
                    if (timeout != -1)
                    {
                        totalTime += (DateTime.Now - endTime).Milliseconds;
                        if (totalTime > timeout)
                        {
                            throw new TimeoutException("Timeout occured.");
                        }
                    }
                    if (_cancellationSrc.Token.IsCancellationRequested) throw;
                }
            }
            return AisStatus.IN_PROGRESS;
        }

        /// <summary>
        /// Writes all xmtSize bytes in one call, after setting the port's write timeout to the
        /// given value.
        /// </summary>
        private AisStatus UTIL_uartWrite(byte[] xmtBuf, int index, int xmtSize, int timeout)
        {
            if (timeout == -1)
                timeout = -1;

            _myUart.WriteTimeout = timeout;
            _myUart.Write(xmtBuf, index, xmtSize);
            return AisStatus.IN_PROGRESS;
        }

        /// <summary>
        /// Runs on the background task; exceptions from parser.boot are captured instead of
        /// propagated, so the task itself completes normally.
        /// </summary>
        private void UTIL_boot()
        {
            if (_cancellationSrc.Token.IsCancellationRequested)
            {
                _cancellationSrc.Token.ThrowIfCancellationRequested();
            }

            var retval = AisStatus.ERROR;
            var parser = new AIS_Parser(AisHostType.UART, AisSecure, UTIL_log, UTIL_uartRead, UTIL_uartWrite, _cancellationSrc.Token )
            {
                WaitBootme = WaitForBootme,
                OpcodeDelay = OpcodeDelay,
                IoTimeout = IoTimeout
            };
            parser.BootmeArrived += parser_BootmeArrived;

            Exception exception = null;

            try
            {
                retval = parser.boot(_ais);
            }
            catch (Exception exp)
            {
                exception = exp;
            }
            finally
            {
                // Closing first releases the port before any handler runs, and the handlers are
                // started on separate tasks so they do not run on the boot task.
                UTIL_close_boot();

                if (!_cancellationSrc.Token.IsCancellationRequested)
                {
                    if (exception != null)
                    {
                        if (Error != null)
                            Task.Factory.StartNew(() => Error(this, new TiBootAndFlashEventArgs("Failed load operation.  ", exception)));
                    }
                    else
                    {
                        // Only COMPLETE counts as success; any other returned status is reported
                        // through Error with the status in the message.
                        if (retval == AisStatus.COMPLETE)
                        {
                            if (Done != null)
                                Task.Factory.StartNew(() => Done(this, new TiBootAndFlashEventArgs("Load operation done.")));
                        }
                        else
                        {
                            if (Error != null)
                                Task.Factory.StartNew(() => Error(this, new TiBootAndFlashEventArgs("Failed load operation.  " + retval)));
                        }
                    }
                }
                else
                {
                    UTIL_log("Operation canceled.");
                }
            }
        }

        private void parser_BootmeArrived(object sender, EventArgs e)
        {
            BootmeArrived?.Invoke(sender, new TiBootAndFlashEventArgs("Target was reset."));
        }

        /// <summary>
        /// The IsOpen check lets both Abort and UTIL_boot call this; whichever runs second does
        /// nothing.
        /// </summary>
        private void UTIL_close_boot()
        {
            if (_myUart.IsOpen)
            {
                UTIL_log("Closing port " + PortName + ".");
                _myUart.Close();
                UTIL_log("Port closed.");
            }
        }
    }
}
