/*
 * Drives a USB bootloader device through an IDFUWrapper to read and write its memories in
 * sector-sized units. Open shares a semaphore with Close. It opens the wrapper, reads the device
 * descriptor to pick the transfer block size, and parses the interface string descriptors into
 * per-memory sector maps. It then checks the link with a one-byte read. ReadAsync and WriteAsync
 * validate their arguments and sector permissions against those maps, then run the transfer
 * through ErrorHandler, which retries certain failures once after reopening the wrapper. Writes
 * patch partial sectors by read-modify-write, and every sector is erased before it is downloaded
 * in blocks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Extensions;
using CalreTec.IO.MemDotH;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.IO.ST.Exceptions;
using CalreTec.IO.ST.Types;
using CalreTec.Logging.ContextData;
using CalreTec.WinWrappers.WinUSB;
using Microsoft.Extensions.Logging;

namespace CalreTec.IO.ST
{
    /// <summary>
    /// Beyond the logger and wrapper, the state is the sector maps, the block size and the open
    /// flag, and Open sets all three again.
    /// </summary>
    public class DFUDevice : IDFUDevice
    {
        /// <summary>
        /// Lets only one Open or Close run at a time. ReadAsync, WriteAsync and JumpAndDetach do
        /// not take it and rely on IsOpen alone.
        /// </summary>
        private readonly SemaphoreSlim _openAndCloseLocker = new SemaphoreSlim(1, 1);

        #region Constructor and Destructors

        public DFUDevice(ILogger<DFUDevice> logger, IDFUWrapper wrapper)
        {
            // Built before the try block so the catch block can attach the error to it and log it.
            var contextData = NewContextData(new {wrapper.SerialNumber, wrapper});
            try
            {
                _logger = logger;
                _wrapper = wrapper;
                DevicePath = _wrapper.DevicePath;
                // Both dictionaries start empty and only MapDevice fills them, during Open. The
                // ReadOnlyDictionary views below wrap them rather than copy them, so Sectors and
                // SupportedMemories show the map from the latest Open.
                _sectors = new Dictionary<MemoryType, Tuple<int, IReadOnlyList<MappingSector>>>();
                _supportedMemories = new Dictionary<MemoryType, MemoryProperties>();
                SupportedMemories =
                    new ReadOnlyDictionary<MemoryType, MemoryProperties>(_supportedMemories);
                Sectors =
                    new ReadOnlyDictionary<MemoryType, Tuple<int, IReadOnlyList<MappingSector>>>(_sectors);
            }
            catch (Exception exp)
            {
                // The public operations share this pattern: cancellation is logged at Debug level,
                // anything else at Error level, and the exception is always rethrown.
                switch (exp)
                {
                    case OperationCanceledException _:
                        contextData.ErrorInfo = exp.GetLogError();
                        _logger.LogDebug("{@ContextData}.", contextData);
                        break;

                    default:
                        // When a validation step has already stored ErrorInfo, the entry is logged
                        // without the exception object. Otherwise the error info is derived from
                        // the exception itself.
                        if (contextData.ErrorInfo.IsNotNull())
                        {
                            _logger.LogError("{@ContextData}.", contextData);
                        }
                        else
                        {
                            contextData.ErrorInfo = exp.GetLogError();
                            _logger.LogError(exp, "{@ContextData}.", contextData);
                        }

                        this.OnError(exp);
                        break;
                }

                throw;
            }
        }

        /// <summary>
        /// The finalizer calls Dispose(false), which still blocks on Close.
        /// </summary>
        ~DFUDevice()
        {
            Dispose(false);
        }

        #endregion

        #region IDFUDevice Members

        /// <summary>
        /// For each memory type, Item1 is the interface alternate setting that
        /// SetAddressPointerAsync selects. Item2 is the sector list in address order, with each
        /// sector starting where the previous one ends, as MapDevice builds it.
        /// </summary>
        public ReadOnlyDictionary<MemoryType, Tuple<int, IReadOnlyList<MappingSector>>> Sectors { get; }

        /// <summary>
        /// Set true only at the end of a successful Open and false by Close. The transfer methods
        /// check it before touching the device.
        /// </summary>
        public virtual bool IsOpen { get; protected set; }

        public string DevicePath { get; }

        public int ReadTimeout { get; set; }

        public int WriteTimeout { get; set; }

        public ReadOnlyDictionary<MemoryType, MemoryProperties> SupportedMemories { get; }
        /// <summary>
        /// Chosen from the device descriptor in GetDeviceDescriptor. It is both the download block
        /// size for writes and the upload packet size for reads, and stays 0 until Open has read
        /// the descriptor.
        /// </summary>
        public int MaxWriteBlockSize { get; private set; }

        /// <summary>
        /// Setting it also pushes the value to the wrapper. The null-conditional call only guards
        /// the wrapper reference.
        /// </summary>
        public string SerialNumber
        {
            get => _serialNumber;
            set
            {
                _serialNumber = value;
                _wrapper?.SetSerialNumber(_serialNumber);
            }
        }

        #endregion

        #region Fields

        private readonly ILogger<DFUDevice> _logger;

        private readonly Dictionary<MemoryType, Tuple<int, IReadOnlyList<MappingSector>>> _sectors;
        private readonly Dictionary<MemoryType, MemoryProperties> _supportedMemories;

        private readonly IDFUWrapper _wrapper;
        /// <summary>
        /// Filled by reference from the wrapper in GetDeviceDescriptor on each Open.
        /// </summary>
        private DeviceDescriptor _deviceDescriptor;
        private string _serialNumber;

        #endregion

        #region IPort Members

        /// <summary>
        /// Standard dispose pattern: after an explicit Dispose the finalizer is suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Whitespace-only input is also rejected with ArgumentNullException, after the error is
        /// logged along with the current serial number.
        /// </summary>
        public void SetSerialNumber(string serialNumber)
        {
            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                var argEx = new ArgumentNullException(nameof(serialNumber));
                _logger.LogError("{@ContextData}.", new SerialNumberContextData(SerialNumber, new
                {
                    serialNumber
                })
                {
                    ErrorInfo = argEx.GetLogError(serialNumber, "Correct serial number.")
                });
                throw argEx;
            }

            SerialNumber = serialNumber;
        }

        public async Task Open()
        {
            var contextData = NewContextData(status: new {IsOpen});
            try
            {
                await _openAndCloseLocker.WaitAsync();
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);

                // Opening twice is an error, not a no-op. Because IsOpen is still true in that
                // case, the catch below skips CloseInternal and the live connection stays up.
                if (IsOpen)
                {
                    var exp = new InvalidOperationException("Port already open.");
                    contextData = contextData.ChangeContextData(
                        errorInfo: exp.GetLogError(IsOpen, !IsOpen));
                    throw exp;
                }

                // The order matters. The wrapper must be open before descriptors can be read.
                // GetDeviceDescriptor sets MaxWriteBlockSize, which ReadFromFlashAsync divides by.
                // MapDevice fills the maps that the test read is validated against. Each step goes
                // through the synchronous ErrorHandler, so an IOException, OutOfMemoryException or
                // StdfuBadparameterException gets one retry after a reopen.
                ErrorHandler(() => _wrapper.Open());
                ErrorHandler(GetDeviceDescriptor);
                ErrorHandler(MapDevice);
                // First() throws InvalidOperationException when MapDevice found no supported
                // memory, for example when every interface was Internal RAM, and Open then fails.
                var memTypeForTest = _supportedMemories.Keys.First();
                var testAddress = _supportedMemories[memTypeForTest].StartAddress;
                var testReadBuffer = new byte[1];
                // A one-byte read at the start of the first mapped memory confirms that the device
                // answers. It calls ReadAsyncInternal because IsOpen is still false here and
                // ReadAsync would reject the call.
                await ReadAsyncInternal(memTypeForTest, testAddress, testReadBuffer, 0, testReadBuffer.Length, null,
                    CancellationToken.None);
                IsOpen = true;
                contextData = contextData.ChangeContextData(response: new {IsOpen});
                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception exp)
            {
                switch (exp)
                {
                    case OperationCanceledException _:
                        contextData = contextData.ChangeContextData(errorInfo: exp.GetLogError());
                        _logger.LogDebug("{@ContextData}.", contextData);
                        break;

                    default:
                        Exception possibleException = null;
                        // Argument exceptions are relabelled against DevicePath for the log entry
                        // and OnError. The bare throw below still re-raises the exception that was
                        // originally caught.
                        if (exp is ArgumentNullException)
                            possibleException = new ArgumentNullException(nameof(DevicePath), exp);
                        else if (exp is ArgumentException)
                            possibleException = new ArgumentException(exp.Message, nameof(DevicePath), exp);

                        if (possibleException != null)
                            exp = possibleException;

                        if (contextData.ErrorInfo.IsNotNull())
                        {
                            _logger.LogError("{@ContextData}.", contextData);
                        }
                        else
                        {
                            contextData = contextData.ChangeContextData(errorInfo: exp.GetLogError());
                            _logger.LogError(exp, "{@ContextData}.", contextData);
                        }

                        this.OnError(exp);
                        possibleException = null;

                        break;
                }

                // Any failure on a device not already open, including cancellation, closes the
                // wrapper before rethrowing.
                if (!IsOpen)
                    await CloseInternal();
                throw;
            }
            finally
            {
                // Released on every path, including the already-open error and failures during the
                // open sequence.
                _openAndCloseLocker.Release();
            }
        }

        public async Task Close()
        {
            try
            {
                await _openAndCloseLocker.WaitAsync();
                _logger.LogDebug("Operation started. {@ContextData}.", NewContextData(status: new {IsOpen}));
                // When IsOpen is false the wrapper is not touched and the call only logs.
                if (IsOpen)
                    await CloseInternal();
            }
            finally
            {
                // Cleared in finally, so IsOpen becomes false even if closing the wrapper throws.
                IsOpen = false;
                _logger.LogDebug("Operation completed. {@ContextData}.",
                    NewContextData(status: new {IsOpen}));
                _openAndCloseLocker.Release();
            }
        }

        /// <summary>
        /// The synchronous stream-style overloads are not supported. Every transfer needs a memory
        /// type and address, which only the async methods take.
        /// </summary>
        public int Read(byte[] buffer, int offset, int size)
        {
            throw new NotSupportedException();
        }

        public int Read(byte[] buffer, int offset, int size, CancellationToken token)
        {
            throw new NotSupportedException();
        }

        public int Write(byte[] buffer, int offset, int size)
        {
            throw new NotSupportedException();
        }

        public int Write(byte[] buffer, int offset, int size, CancellationToken token)
        {
            throw new NotSupportedException();
        }

        public async Task WriteAsync(MemoryType memType, int address, byte[] buffer, int offset, int size,
            IProgress<int> progress, CancellationToken token)
        {
            // Only a summary of the buffer, its length, goes into the log, and the address is
            // formatted as eight hex digits.
            var parameters = new
            {
                memType,
                address = $"{address:x8}",
                bufferLength = buffer?.Length,
                offset,
                size,
                token.IsCancellationRequested
            };
            var contextData = NewContextData(parameters);
            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                // Checks run in this order: cancellation, open state, enum range, mapped memory,
                // buffer bounds, then sector permissions. Each failure records ErrorInfo first, so
                // the catch logs it without the exception object.
                token.ThrowIfCancellationRequested();

                if (!IsOpen)
                {
                    var exp = new InvalidOperationException("The port is closed.");
                    contextData = contextData.ChangeContextData(
                        errorInfo: exp.GetLogError(IsOpen, !IsOpen));
                    throw exp;
                }

                // Returns error info and the matching exception through out. A non-null error
                // means the value is invalid.
                var valErrorInfo = memType.GetErrorIfOutOfBoundaries(out var exception);
                if (valErrorInfo.IsNotNull())
                {
                    contextData = contextData.ChangeContextData(errorInfo: valErrorInfo);
                    throw exception;
                }

                // A valid enum value can still be missing from this device's map, because
                // MapDevice only adds the memories it recognises. The error lists the mapped types
                // as the allowed values.
                if (!_supportedMemories.ContainsKey(memType))
                {
                    contextData = contextData.ChangeContextData(errorInfo: new Error
                    {
                        ErrorMessage = "Out of boundaries memory type.",
                        ErrorType = memType.ToString(),
                        Value = memType,
                        ErrorParam = "memType",
                        Allowed = new ErrorAllowedValues {Values = _supportedMemories.Keys.ToArray()}
                    });
                    throw new ArgumentOutOfRangeException(nameof(memType), memType,
                        contextData.ErrorInfo.ErrorMessage);
                }

                // Checks offset and size against the buffer before any device access.
                valErrorInfo = buffer.GetErrorIfOutOfBoundaries(offset, size, out exception);
                if (valErrorInfo.IsNotNull())
                {
                    contextData = contextData.ChangeContextData(errorInfo: valErrorInfo);
                    throw exception;
                }

                int firstSectorIndex;
                int lastSectorIndex;
                try
                {
                    // The cast character value is the permission mask for this check. On success,
                    // firstSectorIndex names the sector that holds address, and the whole range
                    // lies in permitted, consecutive sectors.
                    ThrowExceptionIfNoPermissionsOnMemory(memType, (SectorType)'g', address, size,
                        out firstSectorIndex, out lastSectorIndex);
                }
                catch (ArgumentOutOfRangeException exp)
                {
                    contextData = contextData.ChangeContextData(
                        errorInfo: exp.GetLogError());
                    throw;
                }

                // A local function, so that ErrorHandler can rerun the whole write from the start
                // after a retryable error. A retry erases and rewrites again the sectors already
                // written.
                async Task WriteToFlashFunction()
                {
                    await WriteToFlashAsync(memType, address, buffer, offset, size, firstSectorIndex, progress,
                        token);
                }

                // Runs on a thread-pool thread through the Func<Task> overload of ErrorHandler,
                // which blocks there until the write finishes.
                await ErrorHandler(WriteToFlashFunction);
                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception exp)
            {
                switch (exp)
                {
                    case OperationCanceledException _:
                        contextData = contextData.ChangeContextData(errorInfo: exp.GetLogError());
                        _logger.LogDebug("{@ContextData}.", contextData);
                        break;

                    default:
                        if (contextData.ErrorInfo.IsNotNull())
                        {
                            _logger.LogError("{@ContextData}.", contextData);
                        }
                        else
                        {
                            contextData = contextData.ChangeContextData(errorInfo: exp.GetLogError());
                            _logger.LogError(exp, "{@ContextData}.", contextData);
                        }

                        this.OnError(exp);
                        break;
                }

                throw;
            }
        }

        public async Task ReadAsync(MemoryType memType, int address, byte[] buffer, int offset, int size,
            IProgress<int> progress, CancellationToken token)
        {
            var parameters = new
            {
                memType,
                address = $"{address:x8}",
                bufferLength = buffer?.Length,
                offset,
                size,
                token.IsCancellationRequested
            };
            var contextData = new SerialNumberContextData(SerialNumber, parameters);
            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                // Adds only the open-state check. Cancellation, argument and permission checks
                // happen in ReadAsyncInternal, which also logs failures, so one error is logged at
                // both levels.
                if (!IsOpen)
                {
                    var exp = new InvalidOperationException("The port is closed.");
                    contextData = contextData.ChangeContextData(
                        errorInfo: exp.GetLogError(IsOpen, !IsOpen));
                    throw exp;
                }

                await ReadAsyncInternal(memType, address, buffer, offset, size, progress, token);

                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception exp)
            {
                switch (exp)
                {
                    case OperationCanceledException _:
                        contextData = contextData.ChangeContextData(errorInfo: exp.GetLogError());
                        _logger.LogDebug("{@ContextData}.", contextData);
                        break;

                    default:
                        if (contextData.ErrorInfo.IsNotNull())
                        {
                            _logger.LogError("{@ContextData}.", contextData);
                        }
                        else
                        {
                            contextData = contextData.ChangeContextData(errorInfo: exp.GetLogError());
                            _logger.LogError(exp, "{@ContextData}.", contextData);
                        }

                        this.OnError(exp);
                        break;
                }

                throw;
            }
        }

        public async Task JumpAndDetach(int address)
        {
            var requestParameters = new
            {
                address = $"{address:x8}"
            };
            var contextData = NewContextData(requestParameters);
            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                if (!IsOpen)
                {
                    var exp = new InvalidOperationException("The port is closed.");
                    contextData = contextData.ChangeContextData(
                        errorInfo: exp.GetLogError(IsOpen, !IsOpen));
                    throw exp;
                }

                // Passes CancellationToken.None, so the detach cannot be cancelled. IsOpen stays
                // true afterwards, and only Close clears it.
                await ErrorHandler(async () => { await _wrapper.DetachAsync(address, CancellationToken.None); });
                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception exp)
            {
                switch (exp)
                {
                    case OperationCanceledException _:
                        contextData = contextData.ChangeContextData(errorInfo: exp.GetLogError());
                        _logger.LogDebug("{@ContextData}.", contextData);
                        break;

                    default:
                        if (contextData.ErrorInfo.IsNotNull())
                        {
                            _logger.LogError("{@ContextData}.", contextData);
                        }
                        else
                        {
                            contextData = contextData.ChangeContextData(errorInfo: exp.GetLogError());
                            _logger.LogError(exp, "{@ContextData}.", contextData);
                        }

                        this.OnError(exp);
                        break;
                }

                throw;
            }
        }

        #endregion

        #region Destructors

        /// <summary>
        /// Runs from both Dispose and the finalizer whatever the value of disposing, and blocks
        /// until Close has taken the semaphore and closed the wrapper.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Close().Wait();
        }

        #endregion

        #region Template Methods

        /// <summary>
        /// The read path shared by ReadAsync and Open's probe read. It does not check IsOpen, which
        /// lets Open use it before the device is marked open.
        /// </summary>
        protected async Task ReadAsyncInternal(MemoryType memType, int address, byte[] buffer, int offset, int size,
            IProgress<int> progress, CancellationToken token)
        {
            var parameters = new
            {
                memType,
                address = $"{address:x8}",
                bufferLength = buffer?.Length,
                offset,
                size,
                token.IsCancellationRequested
            };
            var contextData = NewContextData(parameters);
            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                // Cancellation is only checked here, before validation. During the transfer the
                // token is checked again by SetAddressPointerAsync before each packet.
                token.ThrowIfCancellationRequested();

                var valErrorInfo = memType.GetErrorIfOutOfBoundaries(out var exception);
                if (valErrorInfo.IsNotNull())
                {
                    contextData = contextData.ChangeContextData(errorInfo: valErrorInfo);
                    throw exception;
                }

                if (!_supportedMemories.ContainsKey(memType))
                {
                    contextData = contextData.ChangeContextData(errorInfo: new Error
                    {
                        ErrorMessage = "Out of boundaries memory type.",
                        ErrorType = memType.ToString(),
                        Value = memType,
                        ErrorParam = "memType",
                        Allowed = new ErrorAllowedValues {Values = _supportedMemories.Keys.ToArray()}
                    });
                    throw new ArgumentOutOfRangeException(nameof(memType), memType,
                        contextData.ErrorInfo.ErrorMessage);
                }

                valErrorInfo = buffer.GetErrorIfOutOfBoundaries(offset, size, out exception);
                if (valErrorInfo.IsNotNull())
                {
                    contextData = contextData.ChangeContextData(errorInfo: valErrorInfo);
                    throw exception;
                }

                try
                {
                    // Requires every byte of [address, address+size) to lie in readable sectors.
                    // The exception is rethrown after its info is attached to the context.
                    ThrowExceptionIfNotReadable(memType, address, size);
                }
                catch (ArgumentOutOfRangeException exp)
                {
                    contextData = contextData.ChangeContextData(
                        errorInfo: exp.GetLogError());
                    throw;
                }

                // A local function, so that ErrorHandler can restart the read from the first
                // packet after a reopen.
                async Task ReadFromFlashFunction()
                {
                    await ReadFromFlashAsync(memType, address, buffer, offset, size, progress, token);
                }

                await ErrorHandler(ReadFromFlashFunction);
                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception exp)
            {
                switch (exp)
                {
                    case OperationCanceledException _:
                        contextData = contextData.ChangeContextData(errorInfo: exp.GetLogError());
                        _logger.LogDebug("{@ContextData}.", contextData);
                        break;

                    default:
                        if (contextData.ErrorInfo.IsNotNull())
                        {
                            _logger.LogError("{@ContextData}.", contextData);
                        }
                        else
                        {
                            contextData = contextData.ChangeContextData(errorInfo: exp.GetLogError());
                            _logger.LogError(exp, "{@ContextData}.", contextData);
                        }

                        this.OnError(exp);
                        break;
                }

                throw;
            }
        }

        /// <summary>
        /// Overload for callers that need only the check and not the sector indices.
        /// </summary>
        protected void ThrowExceptionIfNoPermissionsOnMemory(MemoryType memType, SectorType permissions, int address,
            int size)
        {
            int firstSectorIndex;
            int lastSectorIndex;
            ThrowExceptionIfNoPermissionsOnMemory(memType, permissions, address, size, out firstSectorIndex,
                out lastSectorIndex);
        }
        protected void ThrowExceptionIfNotReadable(MemoryType memType, int address, int size)
        {
            // The cast character value is the read permission mask. A sector passes if its type
            // shares any bit with it.
            ThrowExceptionIfNoPermissionsOnMemory(memType, (SectorType)'a', address, size);
        }

        /// <summary>
        /// Walks the memory's sector list in two loops. The first finds the sector that contains
        /// address and counts the bytes from address to that sector's end. The second adds whole
        /// sectors until size is covered, treating list order as address order. Example with 16 KB
        /// sectors from 0x08000000: address 0x08004100 with size 0x5000 lands in sector 1 and
        /// covers 0x3F00. Sector 2 brings the total to 0x7F00, so first is 1 and last is 2.
        /// </summary>
        protected void ThrowExceptionIfNoPermissionsOnMemory(MemoryType memType, SectorType permissions, int address,
            int size, out int firstSectorIndex, out int lastSectorIndex)
        {
            // Indexing throws KeyNotFoundException for an unmapped memory type. The callers first
            // check _supportedMemories, which is filled alongside _sectors.
            var sectors = _sectors[memType].Item2;
            long coveredSize = 0;
            firstSectorIndex = -1;
            lastSectorIndex = -1;
            var index = 0;
            for (; index < sectors.Count; index++)
            {
                var sector = sectors[index];
                // Only the sector that contains address decides. If it lacks the permission, the
                // method throws at once instead of searching further.
                if ((address >= (long)sector.StartAddress) && (address < sector.StartAddress + sector.SectorSize))
                {
                    if (((byte)sector.MappingSectorType & (byte)permissions) > 0)
                    {
                        firstSectorIndex = index;
                        coveredSize += (sector.StartAddress + sector.SectorSize) - address;
                        // A size of 0 passes here at once, giving first and last the same index.
                        if (coveredSize >= size)
                        {
                            lastSectorIndex = index;
                            return;
                        }

                        // Steps past the first sector before leaving, because break skips the
                        // loop's own increment.
                        index++;
                        break;
                    }

                    else
                        throw new ArgumentOutOfRangeException(nameof(address), address.ToString("X"),
                            $"{memType} has no permissions for \"{permissions}\" operation on");
                }
            }

            // No sector contains address, for example when it lies below the memory's start or
            // past its end.
            if (firstSectorIndex == -1)
                throw new ArgumentOutOfRangeException(nameof(address), address.ToString("X"),
                    $"{memType} has no permissions for \"{permissions}\" operation on");

            // A sector without the permission, met before size is covered, ends the check. The
            // error reports the first address not covered.
            for (; index < sectors.Count; index++)
            {
                var sector = sectors[index];
                if (((byte)sector.MappingSectorType & (byte)permissions) > 0)
                {
                    coveredSize += sector.SectorSize;
                    if (coveredSize >= size)
                    {
                        lastSectorIndex = index;
                        return;
                    }
                }
                else
                    throw new ArgumentOutOfRangeException(nameof(size), $"{address + coveredSize:X}",
                        $"{memType} has no permissions for \"{permissions}\" operation on: {address + coveredSize:X}");
            }

            // Reached when the list ends before size is covered, so the range runs past the
            // memory's last sector.
            throw new ArgumentOutOfRangeException(nameof(size), $"{address + coveredSize:X}",
                $"{memType} has no permissions for \"{permissions}\" operation on: {address + coveredSize:X}");
        }

        #endregion

        #region Internal Close Methods

        /// <summary>
        /// A synchronous close returned as a completed Task. It skips the wrapper call when the
        /// wrapper is already closed, so it can run after a partly failed Open.
        /// </summary>
        private Task CloseInternal()
        {
            if(_wrapper.IsOpen)
                _wrapper.Close();
            return Task.CompletedTask;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Writes in whole sectors because WriteSectorAsync erases before programming. A partial
        /// head or tail sector is read first, patched with the caller's bytes and written back,
        /// which keeps the rest of that sector. Example with 16 KB sectors: address 0x08004100 with
        /// size 0x5000 gives a 0x3F00-byte prefix to the end of sector 1, no full sectors, and a
        /// 0x1100-byte suffix at the start of sector 2, so totalProgress is 2.
        /// </summary>
        private async Task WriteToFlashAsync(MemoryType memType, int address, byte[] buffer, int offset, int size,
            int firstSectorIndex, IProgress<int> progress, CancellationToken token)
        {
            var sectors = _sectors[memType].Item2;
            long writenBytes = 0;
            var currentSectorIndex = firstSectorIndex;
            var currentSector = sectors[currentSectorIndex];
            // The prefix, full-sector and suffix counts, and so the progress total, come from the
            // first sector's size. The loops below use each sector's own size.
            var sectorSize = (int) currentSector.SectorSize;
            // Taken on the absolute address, so it expects the sector's start to be a multiple of
            // its size. It is 0 when address is sector-aligned, and writing then begins with full
            // sectors.
            var prefix = address % sectorSize;
            prefix = prefix == 0 ? prefix : sectorSize - prefix;
            // A write that ends inside the first sector is all prefix.
            prefix = size < prefix ? size : prefix;
            var fullParts = (size - prefix) / sectorSize;
            var suffix = (size - prefix) % sectorSize;

            var totalProgress = (prefix > 0 ? 1 : 0) + fullParts + (suffix > 0 ? 1 : 0);
            var currentProgress = 0;
            var currentPersentage = 0;
            var isDone = false;
            progress?.Report(0);
            if (prefix > 0)
            {
                currentSector = sectors[currentSectorIndex];
                var sectorBuffer = new byte[currentSector.SectorSize];
                await ReadSectorAsync(memType, currentSector.StartAddress, sectorBuffer, token);
                // The offset of address within the sector, where the caller's first byte lands.
                var startAddress = address - currentSector.StartAddress;
                Array.Copy(buffer, offset, sectorBuffer, startAddress, prefix);
                await WriteSectorAsync(memType, currentSector.StartAddress, sectorBuffer, token);
                writenBytes += prefix;
                currentSectorIndex++;
                currentProgress++;
                currentPersentage = await FireProgress(progress, currentProgress, totalProgress, currentPersentage);
            }

            // isDone stops indexing past the last sector. The permission check has already
            // confirmed that the range fits.
            if (currentSectorIndex >= sectors.Count)
                isDone = true;
            else
                currentSector = sectors[currentSectorIndex];

            // One pass per remaining full sector. Each pass takes a fresh slice of the caller's
            // buffer, and no read is needed because the whole sector is replaced.
            while (!isDone && (size - writenBytes) / currentSector.SectorSize > 0)
            {
                var sectorBuffer = buffer.Skip(offset + (int)writenBytes).Take((int)currentSector.SectorSize).ToArray();
                await WriteSectorAsync(memType, currentSector.StartAddress, sectorBuffer, token);
                writenBytes += sectorBuffer.Length;
                currentSectorIndex++;
                currentProgress++;
                currentPersentage = await FireProgress(progress, currentProgress, totalProgress, currentPersentage);
                if (currentSectorIndex >= sectors.Count)
                    isDone = true;
                else
                    currentSector = sectors[currentSectorIndex];
            }

            // A tail shorter than a sector: the sector is read, its first bytes are overwritten
            // with what is left, and it is written back.
            if (!isDone && ((size - writenBytes) % currentSector.SectorSize > 0))
            {
                currentSector = sectors[currentSectorIndex];
                var sectorBuffer = new byte[currentSector.SectorSize];
                await ReadSectorAsync(memType, currentSector.StartAddress, sectorBuffer, token);
                Array.Copy(buffer, offset + writenBytes, sectorBuffer, 0, size - writenBytes);
                await WriteSectorAsync(memType, currentSector.StartAddress, sectorBuffer, token);
                currentProgress++;
                await FireProgress(progress, currentProgress, totalProgress, currentPersentage);
            }
        }

        /// <summary>
        /// Reads in packets of MaxWriteBlockSize, setting the address pointer before every packet
        /// and uploading into a reused buffer. Example with 1024-byte packets and size 2500: two
        /// full packets at address and address+1024, then a 452-byte read at address+2048, so
        /// totalProgress is 3. Open must have set MaxWriteBlockSize first, because at 0 the
        /// division throws DivideByZeroException.
        /// </summary>
        private async Task ReadFromFlashAsync(MemoryType memType, int address, byte[] buffer, int offset, int size,
            IProgress<int> progress, CancellationToken token)
        {
            var tmpAddress = address;
            var packet = MaxWriteBlockSize;
            var totalBlocks = size / packet;
            var remainder = size % packet;
            var totalProgress = totalBlocks + (remainder > 0 ? 1 : 0);
            var currentProgress = 0;
            var currentPersentage = 0;
            progress?.Report(0);
            var tmpBuffer = new byte[packet];
            int i;
            for (i = 0; i < totalBlocks; i++)
            {
                await SetAddressPointerAsync(memType, (uint) tmpAddress, token);
                await _wrapper.UploadAsync(tmpBuffer, tmpBuffer.Length, 2, token);
                tmpBuffer.CopyTo(buffer, offset + (i * packet));
                tmpAddress += tmpBuffer.Length;
                currentProgress++;
                currentPersentage = await FireProgress(progress, currentProgress, totalProgress, currentPersentage);
            }

            if (remainder > 0)
            {
                // A new buffer of exactly the remainder's size, so only the requested bytes are
                // uploaded. Here i equals totalBlocks, so the bytes are copied right after the
                // full packets.
                tmpBuffer = new byte[remainder];
                await SetAddressPointerAsync(memType, (uint) tmpAddress, token);
                await _wrapper.UploadAsync(tmpBuffer, tmpBuffer.Length, 2, token);
                tmpBuffer.CopyTo(buffer, offset + (i * packet));
                currentProgress++;
                await FireProgress(progress, currentProgress, totalProgress, currentPersentage);
            }
        }

        /// <summary>
        /// Turns step counts into a whole-number percentage and reports it only when it has grown,
        /// returning the last reported value for the next call. Example: steps 1, 2 and 3 of 3
        /// report 33, 66 and 100. Without a progress sink it reports nothing and returns 0.
        /// </summary>
        private async Task<int> FireProgress(IProgress<int> progress, int currentProgress, int totalProgress,
            int currentPersentage)
        {
            if (progress != null)
            {
                var tmpPersentage = (int) (100.0 * currentProgress / totalProgress);
                if (tmpPersentage > currentPersentage)
                {
                    currentPersentage = tmpPersentage;
                    progress.Report(currentPersentage);
                    // The 1 ms delay yields after each report.
                    await Task.Delay(1);
                }

                return currentPersentage;
            }

            return 0;
        }

        /// <summary>
        /// Picks the transfer block size from the descriptor's BcdDevice field. Two listed values
        /// give 1024 and one gives 2048. Any other value fails Open, with the value shown as four
        /// hex digits.
        /// </summary>
        private void GetDeviceDescriptor()
        {
            _deviceDescriptor = new DeviceDescriptor();
            _wrapper.GetDeviceDescriptor(ref _deviceDescriptor);

            switch (_deviceDescriptor.BcdDevice)
            {
                case 0x11a:
                case 0x200:
                    MaxWriteBlockSize = 1024;
                    break;

                case 0x2100:
                    MaxWriteBlockSize = 2048;
                    break;

                default:
                    throw new Exception("Unsupported bootloader version=" + _deviceDescriptor.BcdDevice.ToString("X4"));
            }
        }

        /// <summary>
        /// Rebuilds the memory map from the device's DFU interface descriptors. Each interface's
        /// string descriptor must start with '@' and have three '/'-separated parts: a name, a
        /// 0x-prefixed hex start address, and comma-separated sector groups written as count*size,
        /// where a K in the size multiplies it by 1024. Names with Internal and Flash map to
        /// FlashLow, names with Internal and RAM are skipped, names with SPI and Flash map to
        /// OspiFlash, and any other name throws NotSupportedException.
        /// </summary>
        private void MapDevice()
        {
            // Read the DFU Functional Descriptor
            _sectors.Clear();
            // Both maps are cleared first so that a reopen does not add duplicates. Dictionary.Add
            // below still throws ArgumentException if two interfaces map to the same memory type.
            _supportedMemories.Clear();
            var fd = new FunctionalDescriptor();
            var alt = new InterfaceDescriptor();
            // A 512-byte unmanaged buffer, reused for each string descriptor and read back as an
            // ANSI string.
            var stringDesc = Marshal.AllocHGlobal(512);

            _wrapper.GetDFUDescriptor(out var configurationDescriptorBuffer,
                out var configurationDescriptorBufferLength, ref fd);

            var interfaceIndex = 0;

            // interfaceIndex goes up by one per interface until it reaches the length reported for
            // the configuration descriptor buffer.
            while (interfaceIndex < configurationDescriptorBufferLength)
            {
                _wrapper.GetInterfaceDescriptor(0, configurationDescriptorBuffer, interfaceIndex, alt);
                // An interface number of 0 is treated as an error and fails Open. Otherwise that
                // number is the index of the string descriptor read next.
                if (alt.Interface == 0)
                {
                    throw new IOException("GetInterfaceDescriptor bad value in InterfaceNumber");
                }

                _wrapper.GetStringDescriptor(alt.Interface, stringDesc, 512);
                MemoryType memType;

                var str = Marshal.PtrToStringAnsi(stringDesc);

                if ('@' != str[0]) // not a valid STRING Interface Descriptor
                {
                    throw new IOException($"GetStringDescriptor bad value in MapDevice for Interface: {interfaceIndex}");
                }

                var chunks = str.Split('/');
                // Example: "@Internal Flash /0x08000000/..." gives the name "Internal Flash" once
                // '@' is dropped and spaces are trimmed. It gives the start address 0x08000000
                // once the 0x prefix is dropped and the rest is parsed as hex.
                var name = chunks[0].Remove(0, 1).Trim(' ');
                var addr = uint.Parse(chunks[1].Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
                // end holds the next sector's start address as the groups are expanded.
                var end = addr;
                var sectString = chunks[2].Split(',');

                if (name.IndexOf("Internal", StringComparison.InvariantCultureIgnoreCase) != -1 &&
                    name.IndexOf("Flash", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    memType = MemoryType.FlashLow;
                }
                else if (name.IndexOf("Internal", StringComparison.InvariantCultureIgnoreCase) != -1 &&
                         name.IndexOf("RAM", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    interfaceIndex++;
                    continue;
                }
                else if (name.IndexOf("SPI", StringComparison.InvariantCultureIgnoreCase) != -1 &&
                         name.IndexOf("Flash", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    memType = MemoryType.OspiFlash;
                }
                else
                {
                    throw new NotSupportedException("Not supported memory type: " + name);
                }

                var allSize = 0;
                ushort allSectors = 0;
                var mappingSegments = new List<MappingSector>();
                for (var i = 0; i < sectString.Length; i++)
                {
                    try
                    {
                        // Example: the group "4*16K" becomes 4 sectors of 16 * 1024 = 16384 bytes,
                        // provided CleanStringOfNonDigits leaves "4" and "16". The size digits go
                        // through ushort.Parse, so they must fit in 0 to 65535 before the K
                        // multiplier.
                        var secParams = sectString[i].Split('*');
                        var sectors = ushort.Parse(secParams[0].CleanStringOfNonDigits());
                        uint sectorSize = ushort.Parse(secParams[1].CleanStringOfNonDigits());
                        if (secParams[1].IndexOf("k", StringComparison.InvariantCultureIgnoreCase) != -1)
                            sectorSize *= 1024;
                        // With several groups, the first is mapped read-only and every later group
                        // as read, write and erase. With a single group, every sector is writable.
                        var isWritable = true;
                        if (sectString.Length > 1)
                            isWritable = i > 0;

                        for (ushort j = 0; j < sectors; j++, allSectors++)
                        {
                            // Consecutive sectors get consecutive indices and each starts where
                            // the previous one ends. The permission check relies on this when it
                            // treats list order as address order.
                            var tmpSeg = new MappingSector(end, end,
                                allSectors, sectorSize,
                                isWritable ? SectorType.ReadWriteAndErase : SectorType.Read, 0);

                            mappingSegments.Add(tmpSeg);

                            end += sectorSize;
                            allSize += (int) sectorSize;
                        }
                    }
                    catch (Exception exp)
                    {
                        // Parse failures are printed to the console and rethrown, which fails
                        // Open.
                        Console.WriteLine(exp);
                        throw;
                    }
                }

                // Item1 keeps the alternate setting so that SetAddressPointerAsync can select this
                // interface before each command.
                _sectors.Add(memType, new Tuple<int, IReadOnlyList<MappingSector>>(alt.AlternateSetting,
                    mappingSegments));

                // Built from the start address, the total byte count and the last sector's size.
                // Open's probe read uses its StartAddress.
                _supportedMemories.Add(memType,
                    new MemoryProperties((int) addr, allSize, (int) mappingSegments[mappingSegments.Count - 1].SectorSize));

                interfaceIndex++;
            }
        }
        /// <summary>
        /// Selects the memory's alternate setting, then downloads a five-byte command with block
        /// number 0: a command byte followed by the 32-bit address, least significant byte first.
        /// Example: 0x08004000 goes out as 00 40 00 08 after the command byte.
        /// </summary>
        private Task SetAddressPointerAsync(MemoryType memType, uint address, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            var alt = _sectors[memType].Item1;
            _wrapper.SelectCurrentConfiguration(0, 0, alt);
            var sizeAndTextBytes = new byte[5];
            sizeAndTextBytes[0] = 0x21;
            sizeAndTextBytes[1] = (byte)(address & 0xFF);
            sizeAndTextBytes[2] = (byte)((address >> 8) & 0xFF);
            sizeAndTextBytes[3] = (byte)((address >> 16) & 0xFF);
            sizeAndTextBytes[4] = (byte)((address >> 24) & 0xFF);

            return _wrapper.DnloadAsync(sizeAndTextBytes, 5, 0, token);
        }

        /// <summary>
        /// Points the device at the sector, then downloads the erase command carrying the same
        /// address, again low byte first. The length argument is 5, so only the first five bytes of
        /// the 16-byte array are sent.
        /// </summary>
        private async Task EraseSectorAsync(MemoryType memType, uint address, CancellationToken token)
        {
            var cmdData = new byte[]
            {
                0x41, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff
            };
            {
                cmdData[1] = (byte) (address & 0xFF);
                cmdData[2] = (byte) ((address >> 8) & 0xFF);
                cmdData[3] = (byte) ((address >> 16) & 0xFF);
                cmdData[4] = (byte) ((address >> 24) & 0xFF);
            }
            await SetAddressPointerAsync(memType, address, token);
            await _wrapper.DnloadAsync(cmdData, 5, 0, token);
        }

        /// <summary>
        /// Erases the sector, resets the address pointer to its start, then downloads the buffer in
        /// MaxWriteBlockSize blocks numbered from 2. Example: a 16384-byte sector with 1024-byte
        /// blocks goes out as 16 blocks numbered 2 to 17.
        /// </summary>
        private async Task WriteSectorAsync(MemoryType memType, uint address, byte[] buffer, CancellationToken token)
        {
            await EraseSectorAsync(memType, address, token);
            await SetAddressPointerAsync(memType, address, token);
            var blocks = buffer.Length / MaxWriteBlockSize;
            for (var i = 0; i < blocks; i++)
            {
                var block = buffer.Skip(i * MaxWriteBlockSize).Take(MaxWriteBlockSize).ToArray();
                await _wrapper.DnloadAsync(block, block.Length, (ushort) (i + 2), token);
            }
        }

        /// <summary>
        /// A whole-sector read for the read-modify-write in WriteToFlashAsync. It passes no
        /// progress sink, so only the write's progress is reported.
        /// </summary>
        private Task ReadSectorAsync(MemoryType memType, uint address, byte[] buffer, CancellationToken token)
        {
            return ReadFromFlashAsync(memType, (int) address, buffer, 0, buffer.Length, null, token);
        }

        /// <summary>
        /// Runs the async method on a thread-pool thread and blocks there, so the synchronous retry
        /// logic below applies. Failures come out of Wait as AggregateException, which that
        /// overload unwraps. The outer caller's name is passed through for messages.
        /// </summary>
        private Task ErrorHandler(Func<Task> method, [CallerMemberName] string methodName = null)
        {
            return Task.Run(() => ErrorHandler(() => { method().Wait(); }, methodName));
        }

        /// <summary>
        /// Calls method. On an OutOfMemoryException, IOException or StdfuBadparameterException, it
        /// closes and reopens the wrapper, waits 100 ms and calls again. With maxAttempts at 1 that
        /// allows at most two calls: the first failure makes i 1, which is within the limit, and a
        /// second makes i 2 and is rethrown. The lookup is by exact type, so a subclass of
        /// IOException gets a limit of 0 and is not retried.
        /// </summary>
        private void ErrorHandler(Action method, [CallerMemberName] string callerMemberName = null)
        {
            var contextData = new SerialNumberContextDataWithRetries(SerialNumber, null, 0, 0);
            const int maxAttempts = 1;
            var exs = new Dictionary<Type, int>
            {
                {typeof(OutOfMemoryException), maxAttempts},
                {typeof(IOException), maxAttempts},
                {typeof(StdfuBadparameterException), maxAttempts}
            };
            Exception ex = null;
            var timeout = 100;
            var i = 0;
            while (true)
            {
                try
                {
                    method();
                    i++;
                    if (ex != null)
                    {
                        contextData.Calls = i;
                        contextData.ErrorInfo?.Clear();
                        _logger.LogInformation("Call succeeded after {calls} calls. {@ContextData}", i, contextData);
                    }
                }
                catch (Exception exp)
                {
                    i++;
                    // An AggregateException comes from the Wait in the async overload. Its first
                    // inner exception decides whether to retry.
                    if (exp is AggregateException) ex = exp.InnerException;
                    else ex = exp;

                    // Cancellation comes out as an OperationCanceledException naming the caller,
                    // which the public methods log at Debug level.
                    if (ex is TaskCanceledException)
                        throw new OperationCanceledException("Operation " + callerMemberName + " was canceled");

                    var exType = ex.GetType();

                    var max = 0;
                    if (exs.ContainsKey(exType)) max = exs[exType];

                    if ((i <= max) && (ex is OutOfMemoryException || ex is IOException ||
                                       ex is StdfuBadparameterException))
                    {
                        try
                        {
                            contextData.Calls = i;
                            contextData.Total = max;
                            contextData.Delay = timeout;
                            contextData.ErrorInfo = ex.GetLogError();
                            _logger.LogWarning("Call failed, trying again. {@ContextData}", contextData);
                            // Reconnects before the retry. If Close or Open throws
                            // OutOfMemoryException, it becomes an IOException wrapping the
                            // original failure. Any other exception from them propagates.
                            _wrapper.Close();
                            _wrapper.Open();
                            Task.Delay(timeout).Wait();
                            continue;
                        }
                        catch (OutOfMemoryException)
                        {
                            throw new IOException(ex.Message, ex);
                        }
                    }
                    else
                    {
                        // For errors that cannot be retried or have used up their retry, an
                        // unwrapped inner exception is thrown directly. Otherwise the original is
                        // rethrown with its stack.
                        if (exp is AggregateException) throw ex;
                        throw;
                    }
                }

                // Reached only after a successful call.
                break;
            }
        }

        /// <summary>
        /// Context for log entries, stamped with the current serial number.
        /// </summary>
        private SerialNumberContextData NewContextData(object request = null, object response = null,
            object status = null, Error errorInfo = null)
        {
            return new SerialNumberContextData(SerialNumber, request, response, status, errorInfo);
        }

        /// <summary>
        /// An empty hook called from the public operations' catch blocks. The caller-info
        /// attributes fill in the call site.
        /// </summary>
        protected void OnError(Exception exp, [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null, [CallerLineNumber] int callerLineNumber = default(int))
        {
        }

        #endregion
    }
}
