using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.WinWrappers.WinUSB;
using Microsoft.Extensions.Logging;
using Microsoft.Win32.SafeHandles;
using CalreTec.Extensions;
using System.Runtime.CompilerServices;
using CalreTec.Logging;
using CalreTec.Logging.ContextData;
using System.Collections.Generic;

namespace CalreTec.IO.Ports.USB
{
    /// <summary>
    /// Each public operation logs its start, completion and failure with the serial number. A
    /// derived class supplies InternalRead and InternalWrite. This base opens the device, finds the
    /// two bulk pipes and aborts them on cancellation.
    /// </summary>
    public abstract class USBDeviceBase : IPort
    {
        /// <summary>
        /// Use to avoid a read on pipe timeout.
        /// </summary>
        public const int InfiniteTimeout = 0;

        /// <summary>
        /// Allows you to test USBDeviceBase without actually using any device.
        /// </summary>
        protected readonly IWinUSBWrapper Wrapper;

        /// <summary>
        /// A semaphore is used rather than lock because Open and Close await while holding it. Its
        /// count of 1 lets only one of them run at a time.
        /// </summary>
        private readonly SemaphoreSlim _openAndCloseLocker = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Gives access to the bulk in pipe data.
        /// </summary>
        protected PipeInformation BulkIn;

        /// <summary>
        /// Gives access to the bulk out pipe data.
        /// </summary>
        protected PipeInformation BulkOut;

        /// <summary>
        /// Useful for inheriting handling.
        /// </summary>
        protected readonly object ReadLockObject = new object();

        /// <summary>
        /// Useful for inheriting handling.
        /// </summary>
        protected readonly object WriteLockObject = new object();

        /// <summary>
        /// In case the user application decides to handle logging on its own and its own terms.
        /// </summary>
        protected ILogger<USBDeviceBase> Logger;

        /// <summary>
        /// “Represents an open interface to the WinUSB device” - microsoft.com
        /// </summary>
        protected IntPtr PhWinUSBHandle;

        /// <summary>
        /// Non-null only while a file handle is held. Dispose uses it to decide whether to close.
        /// </summary>
        private SafeFileHandle _deviceHandle;

        private int _readTimeout;

        private int _writeTimeout;

        /// <summary>
        /// Creates a new USBDeviceBase.
        /// </summary>
        /// <param name="logger">The application logger.</param>
        /// <param name="devicePath">The device path.</param>
        /// <param name="wrapper">The WinUSB wrapper, a default one is created when null.</param>
        /// <exception cref="ArgumentNullException">If devicePath is null or white space.</exception>
        /// <exception cref="ArgumentException">If devicePath is not a valid USB device path.</exception>
        protected USBDeviceBase(ILogger<USBDeviceBase> logger, string devicePath,
            IWinUSBWrapper wrapper = null)
        {
            var lpd = new { DevicePath = devicePath, Wrapper = wrapper };
            var logContextData = new SerialNumberContextData(SerialNumber, lpd);
            try
            {
                Logger = logger;
                // SerialNumber is set below

                if (string.IsNullOrWhiteSpace(devicePath))
                {
                    var ex = new ArgumentNullException(nameof(devicePath));
                    // The error info is attached before throwing, so the catch below logs it as an
                    // already described failure.
                    logContextData =
                        logContextData.ChangeContextData(errorInfo: LogHelper.GetLogError(ex, devicePath,
                            "Correct device path, see online help."));
                    throw ex;
                }

                try
                {
                    SerialNumber = USBHelper.GetSerialNumberFromDevicePath(devicePath);
                }
                catch (Exception)
                {
                    var ex = new ArgumentException("Bad USB device path: " + devicePath, nameof(devicePath));
                    logContextData =
                        logContextData.ChangeContextData(errorInfo: LogHelper.GetLogError(ex, devicePath,
                            "Correct device path, see online help."));
                    throw ex;
                }

                Wrapper = wrapper ?? new WinUSBWrapper();
                _readTimeout = InfiniteTimeout;
                _writeTimeout = InfiniteTimeout;
                DevicePath = devicePath;
                // IntPtr.Zero means no WinUSB interface handle is held, and CloseInternal then
                // skips freeing.
                PhWinUSBHandle = IntPtr.Zero;
                DeviceInformation = new DeviceInformation();
                InterfaceDescriptor = new InterfaceDescriptor();
            }
            catch (Exception exception)
            {
                if (exception is OperationCanceledException)
                {
                    logContextData.ErrorInfo = LogHelper.GetLogError(exception);
                    Logger.LogDebug("{@ContextData}.", logContextData);
                }
                else
                {
                    // An error already described where it was thrown is logged without the
                    // exception object. Anything else gets generic error info plus the exception.
                    if (logContextData.ErrorInfo.IsNotNull())
                        Logger.LogError("{@ContextData}.", logContextData);
                    else
                    {
                        logContextData.ErrorInfo = LogHelper.GetLogError(exception);
                        Logger.LogError(exception, "{@ContextData}.", logContextData);
                    }

                    OnError(exception);
                }

                throw;
            }
        }

        /// <summary>
        /// Gets the device information.
        /// </summary>
        public DeviceInformation DeviceInformation { get; }


        /// <summary>
        /// Gets the interface descriptor.
        /// </summary>
        public InterfaceDescriptor InterfaceDescriptor { get; }

        /// <summary>
        /// Gets/sets the read timeout.
        /// </summary>
        public int ReadTimeout
        {
            get => _readTimeout;
            set
            {
                _readTimeout = value;
                // Sent to the bulk IN pipe at once, so this needs an open device with BulkIn set.
                // The value is in milliseconds and 4u is its size in bytes. A value of 0
                // (InfiniteTimeout) means WinUSB waits without limit.
                Wrapper.WinUSBSetPipePolicy(PhWinUSBHandle, BulkIn.PipeID, PipePolicy.PIPE_TRANSFER_TIMEOUT, 4u,
                    _readTimeout);
            }
        }

        public virtual bool IsOpen { get; protected set; }

        /// <summary>
        /// Gets/sets the write timeout.
        /// </summary>
        public int WriteTimeout
        {
            get => _writeTimeout;
            set
            {
                _writeTimeout = value;
                // Same rule as ReadTimeout, applied to the bulk OUT pipe.
                Wrapper.WinUSBSetPipePolicy(PhWinUSBHandle, BulkOut.PipeID, PipePolicy.PIPE_TRANSFER_TIMEOUT, 4u,
                    _writeTimeout);
            }
        }

        /// <summary>
        /// Gets the device path.
        /// </summary>
        public string DevicePath { get; }

        /// <summary>
        /// Gets the device serial number.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Reads data from the port.
        /// </summary>
        /// <param name="buffer">The buffer in which to write the data.</param>
        /// <param name="offset">The offset of where to start writing in the buffer.</param>
        /// <param name="size">The number of bytes to read.</param>
        /// <returns>The number of bytes read.</returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        ///   <para>offset is less than 0.</para>
        ///   <para>-or-</para>
        ///   <para>size is less than 0.</para>
        /// </exception>
        /// <exception cref="T:System.ArgumentNullException">buffer is null.</exception>
        /// <exception cref="T:System.ArgumentException">The buffer + offset length is greater than size.</exception>
        public int Read(byte[] buffer, int offset, int size)
        {
            return Read(buffer, offset, size, CancellationToken.None);
        }

        /// <summary>
        /// Reads data from the port.
        /// </summary>
        /// <param name="buffer">The buffer in which to write the data.</param>
        /// <param name="offset">The offset of where to start writing in the buffer.</param>
        /// <param name="size">The number of bytes to read.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>The number of bytes read.</returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        ///   <para>offset is less than 0.</para>
        ///   <para>-or-</para>
        ///   <para>size is less than 0.</para>
        /// </exception>
        /// <exception cref="T:System.ArgumentNullException">buffer is null.</exception>
        /// <exception cref="T:System.ArgumentException">The buffer + offset length is greater than size.</exception>
        public int Read(byte[] buffer, int offset, int size, CancellationToken token)
        {
            var parameters =
                new { BufferLength = buffer?.Length, Offset = offset, Size = size, token.IsCancellationRequested };
            var logContextData = new SerialNumberContextData(SerialNumber, parameters);
            try
            {
                Logger.LogDebug("Operation started. {@ContextData}.", logContextData);
                // A token cancelled before the call fails here, before the open check, without
                // touching the pipe.
                token.ThrowIfCancellationRequested();

                if (!IsOpen)
                {
                    var ex = new InvalidOperationException("The port is closed.");
                    logContextData = logContextData.ChangeContextData(errorInfo: LogHelper.GetLogError(ex, IsOpen,
                        !IsOpen));
                    throw ex;
                }

                // A non-null error means the arguments were rejected. The matching exception comes
                // back in exception and is thrown after the log context is updated.
                var error = buffer.GetErrorIfOutOfBoundaries(offset, size, out var exception, nameof(buffer),
                    nameof(offset), nameof(size));
                if (error.IsNotNull())
                {
                    logContextData = logContextData.ChangeContextData(null, null, errorInfo: error);
                    throw exception;
                }

                // Failures here are logged as warnings and swallowed. This runs on the cancelling
                // thread or a timer thread, where a throw would not reach the reader.
                Action abortPipe = () =>
                {
                    try
                    {
                        Wrapper.WinUSBAbortPipe(PhWinUSBHandle, BulkIn.PipeID);
                        Logger.LogDebug("Operation aborted. {@ContextData}.", NewContextData(parameters));
                    }
                    catch (ArgumentException ae)
                    {
                        Logger.LogWarning("{@ContextData}.", NewContextData(parameters, errorInfo: LogHelper.GetLogError(ae, PhWinUSBHandle,"Valid handle.")));
                    }
                    catch (Exception e)
                    {
                        Logger.LogWarning("{@ContextData}.", NewContextData(parameters, errorInfo: LogHelper.GetLogError(e)));
                    }
                };

                System.Timers.ElapsedEventHandler onAbortTimerElapsed = (sender, args) =>
                {
                    var t = (System.Timers.Timer)sender;
                    // Elapsed can still be raised after the finally block has stopped the timer,
                    // so a stopped timer does not abort.
                    if (!t.Enabled) return;
                    // Stopping before the abort keeps a slow abort from overlapping the next tick.
                    t.Stop();
                    abortPipe();

                    if (!t.Enabled) return;
                    try
                    {
                        t.Start();
                    }
                    catch (ObjectDisposedException ode)
                    {
                        Logger.LogWarning("{@ContextData}.", NewContextData(parameters, errorInfo: LogHelper.GetLogError(ode)));
                    }
                };

                System.Timers.Timer abortTimer = null;
                // Cancelling the token runs this on the cancelling thread. It aborts the bulk IN
                // pipe at once, which makes a transfer blocked in InternalRead return with an
                // error. It then starts a 100 ms timer that aborts again on each tick.
                var ctr = token.Register(() =>
                {
                    abortTimer = new System.Timers.Timer(100);
                    abortTimer.Elapsed += onAbortTimerElapsed;
                    abortPipe();
                    try
                    {
                        abortTimer?.Start();
                    }
                    catch (ObjectDisposedException ode)
                    {
                        Logger.LogWarning("{@ContextData}.", NewContextData(parameters, errorInfo: LogHelper.GetLogError(ode)));
                    }
                });

                try
                {
                    var r = InternalRead(buffer, offset, size);
                    logContextData = logContextData.ChangeContextData(new { result = r });
                    Logger.LogDebug("Operation completed. {@ContextData}.", logContextData);
                    return r;
                }
                finally
                {
                    // abortTimer stays null unless the token was cancelled during the read.
                    if (abortTimer != null)
                    {
                        abortTimer.Stop();
                        abortTimer.Elapsed -= onAbortTimerElapsed;
                    }

                    // Disposing the registration waits for a cancellation callback already running
                    // on another thread. No callback runs after it returns.
                    ctr.Dispose();
                }
            }
            catch (Exception exception)
            {
                // Cancellation is logged at debug level and does not reach OnError; every other
                // failure is logged as an error.
                if (exception is OperationCanceledException)
                {
                    logContextData = logContextData.ChangeContextData(errorInfo: LogHelper.GetLogError(exception));
                    Logger.LogDebug("{@ContextData}.", logContextData);
                }
                else
                {
                    if (logContextData.ErrorInfo.IsNotNull())
                        Logger.LogError("{@ContextData}.", logContextData);
                    else
                    {
                        logContextData = logContextData.ChangeContextData(errorInfo: LogHelper.GetLogError(exception));
                        Logger.LogError(exception, "{@ContextData}.", logContextData);
                    }

                    OnError(exception);
                }

                throw;
            }
        }

        /// <summary>
        /// Writes data to the port.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="size">The size.</param>
        /// <returns>The number of bytes written.</returns>
        public int Write(byte[] buffer, int offset, int size)
        {
            return Write(buffer, offset, size, CancellationToken.None);
        }

        /// <summary>
        /// Writes data to the port.
        /// </summary>
        /// <param name="buffer">The buffer in which to read the data.</param>
        /// <param name="offset">The offset of where to start reading in the buffer.</param>
        /// <param name="size">The number of bytes to write.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>The number of bytes written.</returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// 	<para>offset is less than 0.</para>
        /// 	<para>-or-</para>
        /// 	<para>size is less than 0.</para>
        /// </exception>
        /// <exception cref="T:System.ArgumentNullException">buffer is null.</exception>
        /// <exception cref="T:System.ArgumentException">The buffer + offset length is greater than size.</exception>
        public int Write(byte[] buffer, int offset, int size, CancellationToken token)
        {
            // Mirrors Read, using InternalWrite and the bulk OUT pipe.
            var parameters =
                new { BufferLength = buffer?.Length, Offset = offset, Size = size, token.IsCancellationRequested };
            var logContextData = new SerialNumberContextData(SerialNumber, parameters);
            try
            {
                Logger.LogDebug("Operation started. {@ContextData}.", logContextData);
                token.ThrowIfCancellationRequested();

                if (!IsOpen)
                {
                    var ex = new InvalidOperationException("The port is closed.");
                    logContextData = logContextData.ChangeContextData(errorInfo: LogHelper.GetLogError(ex, IsOpen,
                        !IsOpen));
                    throw ex;
                }

                var error = buffer.GetErrorIfOutOfBoundaries(offset, size, out var exception, nameof(buffer),
                    nameof(offset), nameof(size));
                if (error.IsNotNull())
                {
                    logContextData = logContextData.ChangeContextData(null, null, errorInfo: error);
                    throw exception;
                }

                // Aborts pending transfers on the bulk OUT pipe. Failures are only logged, as in
                // Read.
                Action abortPipe = () =>
                {
                    try
                    {
                        Wrapper.WinUSBAbortPipe(PhWinUSBHandle, BulkOut.PipeID);
                        Logger.LogDebug("Operation aborted. {@ContextData}.", NewContextData(parameters));
                    }
                    catch (ArgumentException ae)
                    {
                        Logger.LogWarning("{@ContextData}.", NewContextData(parameters, errorInfo: LogHelper.GetLogError(ae, PhWinUSBHandle,"Valid handle.")));
                    }
                    catch (Exception e)
                    {
                        Logger.LogWarning("{@ContextData}.", NewContextData(parameters, errorInfo: LogHelper.GetLogError(e)));
                    }
                };

                System.Timers.ElapsedEventHandler onAbortTimerElapsed = (sender, args) =>
                {
                    var t = (System.Timers.Timer)sender;
                    if (!t.Enabled) return;
                    t.Stop();
                    abortPipe();

                    if (!t.Enabled) return;
                    try
                    {
                        t.Start();
                    }
                    catch (ObjectDisposedException ode)
                    {
                        Logger.LogWarning("{@ContextData}.", NewContextData(parameters, errorInfo: LogHelper.GetLogError(ode)));
                    }
                };

                System.Timers.Timer abortTimer = null;
                var ctr = token.Register(() =>
                {
                    abortTimer = new System.Timers.Timer(100);
                    abortTimer.Elapsed += onAbortTimerElapsed;
                    abortPipe();
                    try
                    {
                        abortTimer?.Start();
                    }
                    catch (ObjectDisposedException ode)
                    {
                        Logger.LogWarning("{@ContextData}.", NewContextData(parameters, errorInfo: LogHelper.GetLogError(ode)));
                    }
                });

                try
                {
                    var r = InternalWrite(buffer, offset, size);
                    logContextData = logContextData.ChangeContextData(new { result = r });
                    Logger.LogDebug("Operation completed. {@ContextData}.", logContextData);
                    return r;
                }
                finally
                {
                    if (abortTimer != null)
                    {
                        abortTimer.Stop();
                        abortTimer.Elapsed -= onAbortTimerElapsed;
                    }

                    ctr.Dispose();
                }
            }
            catch (Exception exception)
            {
                if (exception is OperationCanceledException)
                {
                    logContextData = logContextData.ChangeContextData(errorInfo: LogHelper.GetLogError(exception));
                    Logger.LogDebug("{@ContextData}.", logContextData);
                }
                else
                {
                    if (logContextData.ErrorInfo.IsNotNull())
                        Logger.LogError("{@ContextData}.", logContextData);
                    else
                    {
                        logContextData = logContextData.ChangeContextData(errorInfo: LogHelper.GetLogError(exception));
                        Logger.LogError(exception, "{@ContextData}.", logContextData);
                    }

                    OnError(exception);
                }

                throw;
            }
        }

        /// <summary>
        /// Destroys the USBDeviceBase instance.
        /// </summary>
        ~USBDeviceBase()
        {
            // Runs Close through Dispose(false) when the object was never disposed.
            Dispose(false);
        }

        /// <summary>
        /// Overrides the SerialNumber. If the DevicePath was constructed with a manipulated SerialNumber then it doesn't matter anymore
        /// by calling this.
        /// </summary>
        /// <param name="serialNumber"> A non null or empty SerialNumber.</param>
        public void SetSerialNumber(string serialNumber)
        {
            // Whitespace-only values are rejected as well as null and empty ones.
            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                var ex = new ArgumentNullException(nameof(serialNumber));
                Logger.LogError("{@ContextData}.",
                    new SerialNumberContextData(SerialNumber, new { serialNumber },
                        errorInfo: LogHelper.GetLogError(ex, serialNumber, "Correct serial number.")));
                throw ex;
            }

            SerialNumber = serialNumber;
        }

        /// <summary>
        /// Opens the port.
        /// </summary>
        public async Task Open()
        {
            var logContextData = NewContextData(null, null, new { IsOpen });
            try
            {
                await _openAndCloseLocker.WaitAsync();

                Logger.LogDebug("Operation started. {@ContextData}.", logContextData);
                if (IsOpen)
                {
                    var ex = new InvalidOperationException("Port already open.");
                    logContextData = logContextData.ChangeContextData(errorInfo: LogHelper.GetLogError(ex, IsOpen,
                        !IsOpen));
                    throw ex;
                }

                // The order matters. WinUSB is initialized from the file handle, and both queries
                // need the interface handle. QueryInterfaceSettings fills BulkIn and BulkOut,
                // which reads, writes and the timeout setters use. Only CreateFile is retried, up
                // to 5 times on ArgumentException. IsOpen becomes true only after all four steps
                // succeed.
                ErrorHandler(CreateFile, new Dictionary<Type, int> { { typeof(ArgumentException), 5 } });
                ErrorHandler(InitializeWinUSB);
                ErrorHandler(QueryDeviceInformation);
                ErrorHandler(QueryInterfaceSettings);
                IsOpen = true;
                logContextData = logContextData.ChangeContextData(null, new { IsOpen });
                Logger.LogDebug("Operation completed. {@ContextData}.", logContextData);
            }
            catch (Exception exception)
            {
                if (exception is OperationCanceledException)
                {
                    logContextData = logContextData.ChangeContextData(errorInfo: LogHelper.GetLogError(exception));
                    Logger.LogDebug("{@ContextData}.", logContextData);
                }
                else
                {
                    if (logContextData.ErrorInfo.IsNotNull())
                        Logger.LogError("{@ContextData}.", logContextData);
                    else
                    {
                        logContextData = logContextData.ChangeContextData(errorInfo: LogHelper.GetLogError(exception));
                        Logger.LogError(exception, "{@ContextData}.", logContextData);
                    }

                    OnError(exception);
                }

                // Any failure on a port not already open, including cancellation, releases the
                // handles acquired so far while the semaphore is still held. A failed Open
                // therefore leaves nothing for Close or the finalizer to free.
                if (!IsOpen) await CloseInternal();

                throw;
            }
            finally
            {
                _openAndCloseLocker.Release();
            }
        }

        /// <summary>
        /// Closes the port.
        /// </summary>
        public async Task Close()
        {
            try
            {
                await _openAndCloseLocker.WaitAsync();
                Logger.LogDebug("Operation started. {@ContextData}.", NewContextData(null, null, new { IsOpen }));
                // CloseInternal runs only when open. The finally below clears IsOpen even if
                // CloseInternal throws.
                if (IsOpen) await CloseInternal();
            }
            finally
            {
                // Take in consideration that closing is done by the finalizer so it can be too late to not
                // change IsOpen.
                IsOpen = false;
                Logger.LogDebug("Operation completed. {@ContextData}.", NewContextData(null, null, new { IsOpen }));

                _openAndCloseLocker.Release();
            }
        }

        /// <summary>
        /// Reads a pipe. Useful in derived classes.
        /// </summary>
        /// <param name="interfaceHandle">Prefer the handle stored in PhWinUSBHandle because of lock issues.</param>
        /// <param name="pipeID">The pipe id.</param>
        /// <param name="buffer">The buffer.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="length">The length.</param>
        /// <param name="lengthTransferred">The actual number of bytes read.</param>
        protected void ReadPipe(IntPtr interfaceHandle, byte pipeID, byte[] buffer, int offset, int length, ref UInt32 lengthTransferred)
        {
            lock (ReadLockObject)
            {
                // A lambda cannot capture a ref parameter, so the count goes through this local
                // and is copied out after the call.
                UInt32 lengthTransferredLocal = 0;
                ErrorHandler(() =>
                {
                    lengthTransferredLocal = InternalReadPipe(PhWinUSBHandle, pipeID, buffer, offset, length);
                }, callerMemberName: "ReadPipe");
                lengthTransferred = lengthTransferredLocal;
            }
        }

        /// <summary>
        /// Writes to a pipe. Useful in derived classes.
        /// </summary>
        /// <param name="interfaceHandle">Prefer the handle stored in PhWinUSBHandle because of lock issues.</param>
        /// <param name="pipeID">The id of the pipe</param>
        /// <param name="buffer">The buffer.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="length">The length.</param>
        /// <param name="lengthTransferred">The actual number of bytes sent.</param>
        protected void WritePipe(IntPtr interfaceHandle, byte pipeID, byte[] buffer, int offset, int length, ref UInt32 lengthTransferred)
        {
            lock (WriteLockObject)
            {
                UInt32 lengthTransferredLocal = 0;
                ErrorHandler(() =>
                {
                    lengthTransferredLocal = InternalWritePipe(PhWinUSBHandle, pipeID, buffer, offset, length);
                }, callerMemberName: "WritePipe");
                lengthTransferred = lengthTransferredLocal;
            }
        }

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the USBDeviceBase and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The close at the end is keyed on _deviceHandle rather than IsOpen, so it runs
            // whenever a file handle is still held. Called from the finalizer, it blocks on the
            // open/close semaphore until any running Open or Close finishes.
            if (disposing)
            {
                // no managed resources to dispose currently, but leaving this structure for consistency in case
                // new types are added to the class that needs to be disposed.
            }

            // On unmanaged resources cleanup if still open.
            if (_deviceHandle != null) Close().Wait();
        }

        /// <summary>
        /// Queries the device.
        /// </summary>
        protected virtual void QueryDeviceInformation()
        {
            lock (WriteLockObject)
            {
                ErrorHandler(() =>
                {
                    // Information type 0x01 is WinUSB's DEVICE_SPEED. Its answer is a single byte,
                    // matching the one-byte buffer InternalQueryDeviceInformation allocates.
                    var info = InternalQueryDeviceInformation(PhWinUSBHandle, 0x01);
                    DeviceInformation.Speed = (DeviceSpeed)info[0];
                }, callerMemberName: "QueryDeviceInformation");
            }
        }

        /// <summary>
        /// Queries the interface descriptor, bulkin bulkout port information.
        /// </summary>
        protected virtual void QueryInterfaceSettings()
        {
            lock (WriteLockObject)
            {
                ErrorHandler(() => Wrapper.WinUSBQueryInterfaceSettings(PhWinUSBHandle, 0, InterfaceDescriptor),
                    callerMemberName: "QueryInterfaceSettings");

                var agg = new List<PipeInformation>();
                // An interface descriptor's endpoint count leaves out the default control
                // endpoint, so indices 0 to count - 1 cover only the data pipes.
                for (var i = 0; i < InterfaceDescriptor.NumberOfEndpoints; i++)
                {
                    var pipeInformation = new PipeInformation();
                    Wrapper.WinUSBQueryPipe(PhWinUSBHandle, 0, (byte)i, pipeInformation);
                    agg.Add(pipeInformation);
                }

                // Exactly two endpoints are accepted. Any other count makes Open fail and close
                // again.
                if (agg.Count != 2) throw new IOException("Requires 2 pipes: bulk IN and bulk OUT");

                foreach (var info in agg)
                    if (info.PipeType == PipeType.UsbdPipeTypeBulk)
                    {
                        // USB endpoint addresses carry the direction in bit 7, for example 0x81 is
                        // IN and 0x02 is OUT.
                        if (info.PipeID.GetPipeDirection() == PipeDirection.In)
                            BulkIn = info;
                        else
                            BulkOut = info;
                    }
            }
        }

        /// <summary>
        /// Put breakpoints in this method to catch low level errors and act upon them.
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="callerMemberName"></param>
        /// <param name="callerFilePath"></param>
        /// <param name="callerLineNumber"></param>
        protected void OnError(
            Exception exp,
            [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null,
            [CallerLineNumber] int callerLineNumber = 0
        )
        {
        }

        /// <summary>
        /// Creates context data with the SerialNumber.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="response"></param>
        /// <param name="status"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        protected SerialNumberContextData NewContextData(
            object request = null, object response = null, object status = null,
            Error errorInfo = null)
        {
            return new SerialNumberContextData(SerialNumber, request, response, status, errorInfo);
        }

        private Task CloseInternal()
        {
            // The WinUSB interface handle is freed before the file handle it was initialized from
            // is closed. Both fields are reset to zero and null, so a second CloseInternal or
            // Dispose finds nothing to release.
            if (PhWinUSBHandle != IntPtr.Zero)
            {
                ErrorHandler(() => Wrapper.WinUSBFree(PhWinUSBHandle), callerMemberName: "CloseInternal");
                PhWinUSBHandle = IntPtr.Zero;
            }

            if (_deviceHandle != null)
            {
                _deviceHandle.Close();
                _deviceHandle.Dispose();
                _deviceHandle = null;
            }

            return Task.CompletedTask;
        }

        private void CreateFile()
        {
            _deviceHandle = Wrapper.WinUSBCreateFile(DevicePath);
        }

        private void InitializeWinUSB()
        {
            lock (ReadLockObject)
            {
                // The interface handle is written straight into PhWinUSBHandle through the ref
                // argument.
                Wrapper.WinUSBInitialize(_deviceHandle, ref PhWinUSBHandle);
            }
        }

        private uint InternalReadPipe(IntPtr interfaceHandle, byte pipeID, byte[] buffer, int offset, int length)
        {
            var lengthTransferred = (uint)0;
            Wrapper.WinUSBReadPipe(interfaceHandle, pipeID, buffer, offset, length, ref lengthTransferred);

            return lengthTransferred;

        }

        private uint InternalWritePipe(IntPtr interfaceHandle, byte pipeID, byte[] buffer, int offset, int length)
        {
            var lengthTransferred = (uint)0;
            Wrapper.WinUSBWritePipe(interfaceHandle, pipeID, buffer, offset, length, ref lengthTransferred);
            return lengthTransferred;
        }

        private byte[] InternalQueryDeviceInformation(IntPtr interfaceHandle, uint informationType)
        {
            // One byte is enough for the speed answer; bufferLength tells WinUSB how large the
            // buffer is.
            var buffer = new byte[1];
            var bufferLength = (uint)buffer.Length;
            Wrapper.WinUSBQueryDeviceInformation(interfaceHandle, informationType, ref bufferLength, buffer);
            return buffer;
        }
        
        private void ErrorHandler(Action method, Dictionary<Type, int> retries = null,
            [CallerMemberName] string callerMemberName = null)
        {
            // Without a table, every exception is rethrown after the first failure.
            if(retries.IsNull()) retries = new Dictionary<Type, int>();

            // Retries are counted per exception type, each starting at 0.
            var counter = new Dictionary<Type, int>();
            foreach (var keyValuePair in retries) counter.Add(keyValuePair.Key, 0);
            var lp = new { Retries = retries, CallerName = callerMemberName };
            var logContextData = new SerialNumberContextDataWithRetries(SerialNumber, lp, 0, 0, 100);
            Exception exception = null;
            while (true)
                try
                {
                    method();
                    if (exception.IsNotNull())
                    {
                        // Reaching here with exception set means earlier attempts failed and this
                        // one worked. The counter already holds the number of retries, so adding
                        // one gives the total calls: two failed tries leave it at 2, and the
                        // message reports 3 calls.
                        counter[exception.GetType()]++;
                        logContextData = logContextData.ChangeContextData(errorInfo: LogHelper.GetLogError(exception));
                        Logger.LogInformation(
                            $"Call succeeded after {counter[exception.GetType()]} calls. See previous error in the context. {{@ContextData}}.",
                            logContextData);
                    }

                    return;
                }
                catch (Exception e)
                {
                    // Failures from Task.Wait arrive wrapped in AggregateException. Unwrapping to
                    // the first inner exception lets the retry table and the checks below see the
                    // real type.
                    exception = ((e as AggregateException)?.InnerException ?? e) as Exception;
                    // Cancellation is never retried. canceledException is built only for its log
                    // message; the exception originally caught is the one rethrown.
                    if (exception is TaskCanceledException)
                    {
                        var canceledException = new OperationCanceledException("Operation " + callerMemberName + " was canceled.", exception);
                        logContextData = logContextData.ChangeContextData(errorInfo: LogHelper.GetLogError(exception));
                        Logger.LogDebug($"{canceledException.Message}{{@ContextData}}.",
                            logContextData);
                        throw;
                    }

                    var type = exception.GetType();
                    if (retries.ContainsKey(type) && counter[type] < retries[type])
                    {
                        logContextData =
                            new SerialNumberContextDataWithRetries(SerialNumber, lp, counter[type] + 1,
                                retries[type], 100, errorInfo: LogHelper.GetLogError(exception));
                        Logger.LogWarning("Call failed, trying again. {@ContextData}", logContextData);
                        // Blocks the calling thread for 100 ms before the next attempt. During
                        // Open, the open/close semaphore stays held through this wait.
                        Task.Delay(100).Wait();
                        counter[type]++;
                    }
                    else
                    {
                        // Out of memory from the call is reported to callers as an IOException,
                        // with the original as inner exception.
                        if (exception is OutOfMemoryException)
                            throw new IOException(exception.Message, exception);

                        // An unwrapped inner exception has to be thrown explicitly, which resets
                        // its stack trace. Every other exception is rethrown with its stack
                        // intact.
                        if (e is AggregateException)
                            throw exception;

                        throw;
                    }
                }
        }

        /// <summary>
        /// Called by Read after the cancellation, open and bounds checks, with no lock held. A
        /// cancellation reaches it only as a failed transfer once the bulk IN pipe is aborted. Its
        /// result is what Read returns.
        /// </summary>
        protected abstract int InternalRead(byte[] buffer, int offset, int size);

        /// <summary>
        /// Called by Write after the same checks as InternalRead. Cancellation reaches it by
        /// aborting the bulk OUT pipe.
        /// </summary>
        protected abstract int InternalWrite(byte[] buffer, int offset, int size);
    }
}
