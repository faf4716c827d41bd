/*
 * Gives callers memory operations on a device reached through a serial-protocol port: host buffer
 * to device, device to host, device to device, and comparing device memory with a buffer. The
 * constructor maps each MethodOrder number to a registry element holding a response object, a
 * callback and a wait handle, and registers them with the port so that each incoming response
 * wakes the call waiting on it. Initialize must run before the chunked copies, because the sector
 * sizes it reads from the device become their chunk sizes. Every request goes through WriteToPort,
 * which sends it and waits for the reply, a port error, cancellation or a 60-second timeout. The
 * public methods log each stage with serial-number context data.
 */
using CalreTec.Extensions;
using CalreTec.IO.MemDotH.Structs;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.SP;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.Logging;
using CalreTec.Logging.ContextData;
using CalreTec.Serialization;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace CalreTec.IO.MemDotH
{
    public partial class DeviceMemoryInterface : IDeviceMemoryInterface
    {
        // Constants members.
        //
        private const int TimeoutForAllOperations = 60000; // In milliseconds.

        // Read only members.
        //
        private readonly ILogger<DeviceMemoryInterface> _logger;
        /// <summary>
        /// Keyed by the MethodOrder number of each tagged method; that number is also the token
        /// used when writing and registering with the port. Each element keeps the response last
        /// delivered for its message, the callback the port invokes, and the wait handle
        /// WriteToPort blocks on. Requests sent through the same element therefore share its
        /// Response and its handle.
        /// </summary>
        private readonly Dictionary<int, RegistryElement> _registry;

        /// <summary>
        /// Maps each memory type to its start address, size and sector size. It stays empty until
        /// Initialize succeeds, so before that GetChunkSize, and with it every chunked copy, throws
        /// NotSupportedException.
        /// </summary>
        private Dictionary<MemoryType, MemoryProperties> _memoryMap;

        /// <summary>
        /// Requests, response registrations and the Error and OperationCanceled events all go
        /// through this port, and the serial number in every log entry is read from it.
        /// </summary>
        private ISPPort Port { get; }

        #region IDeviceMemoryInterface Members

        /// <summary>
        /// Gets whether a command is executing or not.
        /// </summary>
        public bool InProcess { get; }

        /// <summary>
        /// Gets a serial number of a device.
        /// </summary>
        public string SerialNumber => Port?.SerialNumber;

        // Private and protected members.
        //
        private class RegistryElement
        {
            /// <summary>
            /// Invoked by the port with the received response; it stores that object in Response
            /// and sets Mre, which releases the WriteToPort call waiting on this element.
            /// </summary>
            public readonly Action<object> Callback;
            public readonly ManualResetEventSlim Mre;
            public readonly int Token;
            /// <summary>
            /// Starts as a typed template whose runtime type is what the port is registered for;
            /// after that, each received response replaces it.
            /// </summary>
            public SPMsgErrorable Response;

            public RegistryElement(SPMsgErrorable response, Action<object> callback, ManualResetEventSlim mre,
                int token)
            {
                Response = response;
                Callback = callback;
                Mre = mre;
                Token = token;
            }
        }

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">Log handler.</param>
        /// <param name="port">Communication port.</param>
        public DeviceMemoryInterface(ILogger<DeviceMemoryInterface> logger, ISPPort port)
        {
            // Any failure while building the registry or registering with the port is logged with
            // the serial number, passed to OnError and rethrown, so no partly registered instance
            // is returned.
            try
            {
                // We need to initialize references before Port.Register.
                //
                _logger = logger;
                InProcess = false;
                _memoryMap = new Dictionary<MemoryType, MemoryProperties>();
                Port = port;

                ((ICatalogAddable) Port.Serializer).AddCatalog(Assembly.GetExecutingAssembly());

                // Collects the methods of this instance, public or not, that carry MethodOrder;
                // each Key.Integer becomes both a registry key and that message's port token.
                var dict = MethodOrderAttribute
                    .GetMembers(this, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(p => p.Value.MemberType == MemberTypes.Method)
                    .ToArray();

                _registry = new Dictionary<int, RegistryElement>();
                // One registry element is added per tagged method, so two methods with the same
                // order number make Add throw ArgumentException. Each callback looks its element
                // up by key when it runs.
                foreach (var element in dict)
                {
                    // Note: don't use it in this case(captured variable).
                    // 
                    _registry.Add(element.Key.Integer,
                        new RegistryElement(null,
                            obj =>
                            {
                                // The port delivers the response as object; casting it to
                                // SPMsgErrorable lets WriteToPort read ErrorInfo, and Set ends the
                                // wait.
                                _registry[element.Key.Integer].Response = (SPMsgErrorable) obj;
                                _registry[element.Key.Integer].Mre.Set();
                            }, new ManualResetEventSlim(), element.Key.Integer)
                    );
                }

                // Need to initialize.
                //
                _registry[1].Response = new MemCmpResponse();
                // Order numbers 1 to 7 are indexed directly, so a number without a tagged method
                // makes the indexer throw KeyNotFoundException, which the catch block logs and
                // rethrows. Elements 2, 3 and 5 use the plain SPMsgErrorable type; the others use
                // message-specific types that callers cast Response back to.
                _registry[2].Response = new SPMsgErrorable();
                _registry[3].Response = new SPMsgErrorable();
                _registry[4].Response = new MemCpy3Response();
                _registry[5].Response = new SPMsgErrorable();
                _registry[6].Response = new GetMemoriesResponse();
                _registry[7].Response = new GetMemoryPropertiesResponse();

                // Registration must follow the template assignments above, because the port is
                // told each element's response type through Response.GetType(); a null Response
                // here would throw NullReferenceException.
                foreach (var element in dict)
                    Port.Register(this, _registry[element.Key.Integer].Response.GetType(),
                        _registry[element.Key.Integer].Callback,
                        _registry[element.Key.Integer].Token, true);
            }
            catch (Exception e)
            {
                // SerialNumber is read through Port, so it is null when the failure happened
                // before Port was set.
                var contextData = new SerialNumberContextData(SerialNumber)
                {
                    ErrorInfo = LogHelper.GetLogError(e)
                };

                _logger.LogError(e, "{@ContextData}", contextData);
                OnError(e);
                throw;
            }
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~DeviceMemoryInterface()
        {
            // Dispose(false) only unregisters this object from an open port; the registry is not
            // touched during finalization.
            Dispose(false);
        }

        #endregion

        #region IDeviceMemoryInterface Members

        /// <summary>
        /// Must complete before any chunked copy, since it fills the map that GetChunkSize reads.
        /// It passes CancellationToken.None, so only a port error, a port cancel event or the
        /// timeout can end it early.
        /// </summary>
        public async Task Initialize()
        {
            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", NewContextDataWithOverload());

                var result = await BuildDeviceMemoryMap(CancellationToken.None);
                // The field is assigned only after the whole map is built, so a failure partway
                // leaves the previous map in place.
                _memoryMap = result;

                _logger.LogDebug("Operation completed. {@ContextData}.",
                    NewContextDataWithOverload(null, -1, new {_memoryMap}));
            }
            catch (Exception e)
            {
                // Errors are logged, passed to OnError and rethrown; _memoryMap keeps its earlier
                // contents.
                _logger.LogError(e, "{@ContextData}",
                    NewContextDataWithOverload(errorInfo: LogHelper.GetLogError(e)));
                OnError(e);
                throw;
            }
        }

        public void SetSerialNumber(string serialNumber)
        {
            // Null, empty and whitespace-only values are all rejected with ArgumentNullException,
            // logged first. Valid values go straight to the port, which SerialNumber and all log
            // context read from.
            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                var e = new ArgumentNullException(nameof(serialNumber));

                _logger.LogError("{@ContextData}.", NewContextDataWithOverload(errorInfo:
                    LogHelper.GetLogError(e, serialNumber, "Correct serial number.")));

                throw e;
            }

            Port.SetSerialNumber(serialNumber);
        }

        #endregion

        public void Dispose()
        {
            // Releases the port registrations now and suppresses the finalizer, which would
            // otherwise run Dispose(false) later.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Fills the memory block of the specified memory type with specified value.
        /// </summary>
        /// <param name="address">Target address.</param>
        /// <param name="memoryType">Target memory type.</param>
        /// <param name="value">Value for memory block.</param>
        /// <param name="size">Size of the memory block.</param>
        /// <param name="progress">Progress of operation.</param>
        /// <param name="token">Cancellation token.</param>
        [MethodOrder(5)]
        public Task Memset(uint address, MemoryType memoryType, byte value, uint size,
            IProgress<int> progress, CancellationToken token)
        {
            throw new NotSupportedException("Not supproted memset");
        }

        #region Private and protected members

        /// <summary>
        /// A function which disposes the resources.
        /// </summary>
        /// <param name="disposing">True indicates managed resources to be disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose walks the registry, unregistering each response type and
            // token pair, then clears it so a second Dispose has nothing left to unregister there.
            if (disposing)
            {
                // Unregistering own object from port.
                //
                foreach (var element in _registry)
                    Port.Unregister(this, element.Value.Response.GetType(), element.Value.Token);

                _registry.Clear();
            }

            // Runs for both Dispose and the finalizer; the whole-object unregister is skipped when
            // the port is missing or closed.
            if (Port != null && Port.IsOpen) Port.Unregister(this);
        }

        /// <summary>
        /// A function which gets chunk size for specified memory type.
        /// </summary>
        /// <param name="memoryType">Memory type.</param>
        /// <returns>Chunk size.</returns>
        protected int GetChunkSize(MemoryType memoryType)
        {
            try
            {
                // Any failure reading the map, including a type absent because Initialize has not
                // run, becomes NotSupportedException naming the type. The sector size is used as
                // the block size of each chunked request.
                return _memoryMap[memoryType].SectorSize;
            }
            catch
            {
                throw new NotSupportedException($"Not supported memory type: {memoryType}");
            }
        }

        protected void OnError(Exception exp, [CallerMemberName] string callerMemberName = null
            , [CallerFilePath] string callerFilePath = null
            , [CallerLineNumber] int callerLineNumber = 0)
        {
        }

        /// <summary>
        /// Sends one MemCpy2Request through registry element 3 carrying the selected slice of
        /// srcBuffer. An offset at or past the end throws even when size is 0; the chunked overload
        /// calls this only for non-empty chunks.
        /// </summary>
        [MethodOrder(3)]
        private async Task memcpy(uint destAddress, MemoryType destMemoryType,
            byte[] srcBuffer, uint srcOffset,
            uint size, IProgress<int> progress, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            if (srcOffset >= srcBuffer.Length)
                throw new ArgumentOutOfRangeException(nameof(srcOffset));
            // Example: for a 10-byte buffer with srcOffset 8, size 2 is accepted and size 3 is
            // rejected.
            if (srcOffset + size > srcBuffer.Length)
                throw new ArgumentOutOfRangeException(nameof(size));

            progress?.Report(0);

            var regElement = _registry[3];
            // The slice copies exactly size bytes from srcOffset, so the request carries only this
            // chunk, not the whole buffer.
            var request = new MemCpy2Request
            {
                DestAddress = destAddress,
                DestMemoryType = (int) destMemoryType,
                Size = size,
                SrcBuffer = srcBuffer.Skip((int) srcOffset).Take((int) size).ToArray()
            };

            await WriteToPort(request, regElement, TimeoutForAllOperations, token);

            progress?.Report(100);
        }

        /// <summary>
        /// Reads size bytes with one MemCpy3Request through registry element 4 and returns the
        /// response's DestBuffer; size 0 returns an empty array without touching the port.
        /// </summary>
        [MethodOrder(4)]
        private async Task<byte[]> memcpy(uint srcAddress, MemoryType srcMemoryType,
            uint size, IProgress<int> progress, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            progress?.Report(0);

            if (size == 0)
                return new byte[0];

            var regElement = _registry[4];
            var request = new MemCpy3Request
            {
                SrcAddress = srcAddress,
                SrcMemoryType = (int) srcMemoryType,
                Size = size
            };

            await WriteToPort(request, regElement, TimeoutForAllOperations, token);

            // Response is read right after the wait, from the shared element that the callback
            // just filled.
            var result = (MemCpy3Response) regElement.Response;
            var destBuffer = result.DestBuffer;

            progress?.Report(100);

            return destBuffer;
        }

        /// <summary>
        /// Runs its requests one after another: the memory list through element 6, then one
        /// properties request per memory through element 7. They cannot overlap, because each call
        /// reuses its element's Response and wait handle.
        /// </summary>
        [MethodOrder(6)]
        private async Task<Dictionary<MemoryType, MemoryProperties>> BuildDeviceMemoryMap(
            CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            var regElement = _registry[6];
            var request = new GetMemoriesRequest();

            await WriteToPort(request, regElement, TimeoutForAllOperations, token);

            var result = (GetMemoriesResponse) regElement.Response;
            var deviceMemoryMap = new Dictionary<MemoryType, MemoryProperties>();

            foreach (var item in result.Memories)
            {
                // The value is narrowed to a signed byte before the enum cast, so only its low
                // eight bits count; in the default unchecked context 200 would become -56.
                var memoryType = (MemoryType) (sbyte) item;
                var property = await GetMemoryProperty(memoryType, token);

                // A memory listed twice makes Add throw ArgumentException, which fails Initialize.
                deviceMemoryMap.Add(memoryType, property);
            }

            return deviceMemoryMap;
        }

        /// <summary>
        /// Asks for one memory's start address, size and sector size; the sector size later becomes
        /// that memory's chunk size.
        /// </summary>
        [MethodOrder(7)]
        private async Task<MemoryProperties> GetMemoryProperty(MemoryType memory, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            var regElement = _registry[7];
            var request = new GetMemoryPropertiesRequest {Memory = (int) memory};

            await WriteToPort(request, regElement, TimeoutForAllOperations, token);

            var response = (GetMemoryPropertiesResponse) regElement.Response;
            return new MemoryProperties(response.StartAddress, response.Size, response.SectorSize);
        }

        /// <summary>
        /// Sends one request and waits for its outcome, turning a timeout, cancellation, port error
        /// or response ErrorInfo into an exception. On success it returns with the response already
        /// stored in regElement.Response.
        /// </summary>
        private async Task WriteToPort(object request, RegistryElement regElement, int timeout,
            CancellationToken token)
        {
            var contextData = new SerialNumberContextDataWithOverload(SerialNumber
                , -1, new {Operation = request, regElement.Token, timeout});
            _logger.LogDebug("Operation started. {@ContextData}.", contextData);
            token.ThrowIfCancellationRequested();

            Exception error = null;
            var operationWasCanceled = false;

            // Error and OperationCanceled are port-wide events, and neither handler checks which
            // request caused them, so while they are attached any port error or cancel ends this
            // wait.
            PortErrorEventHandler errorHandler = (sender, exp) =>
            {
                error = exp;
                regElement.Mre.Set();
            };

            OperationCanceledEventHandler operationCanceledHandler = sender =>
            {
                operationWasCanceled = true;
                regElement.Mre.Set();
            };

            // Need to register a handlers. This will be removed in a "finally" block.
            //
            Port.Error += errorHandler;
            Port.OperationCanceled += operationCanceledHandler;

            try
            {
                // The token is checked before sending. Once the request is written, the port's
                // OperationCanceled event or the token ends the wait early.
                await Port.WriteAsync(request, regElement.Token);

                // The wait is bounded by the timeout argument. It ends earlier when the registered
                // response callback, the port error handler, the cancel handler or the token sets
                // the handle.
                bool taskResult;
                // The token registration lives only for the wait; disposing it afterwards keeps a
                // later cancellation from setting a handle the next request on this element will
                // use.
                using (token.Register(() =>
                       {
                           operationWasCanceled = true;
                           regElement.Mre.Set();
                       }))
                    taskResult = await regElement.Mre.WaitHandle.WaitOneAsync(timeout);

                // A false wait result is read as a timeout. Checks run in this order: timeout,
                // then cancellation, then error text in the response. An exception already stored
                // by the port error handler stays unless one of these replaces it.
                if (!taskResult) error = new TimeoutException("Timeout occured in waiting for a response.");
                else if (operationWasCanceled) error = new OperationCanceledException("Operation  was canceled.");
                else if (!string.IsNullOrEmpty(regElement.Response.ErrorInfo))
                    error = new IOException(regElement.Response.ErrorInfo);

                if (error != null)
                {
                    contextData.ErrorInfo = LogHelper.GetLogError(error);
                    _logger.LogError("Response resulted in error. {@ContextData}.", contextData);
                    throw error;
                }

                // Progress and response go only into this method's context, for the completion log
                // entry.
                contextData.Progress = 100;
                contextData.Response = new {Response = regElement.Response, regElement.Token, timeout};

                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
            }
            finally
            {
                // Resetting in finally readies the shared handle for the next request on this
                // element, whether this one succeeded or threw. Detaching the handlers keeps them
                // from reacting to later operations.
                regElement.Mre.Reset();
                Port.Error -= errorHandler;
                Port.OperationCanceled -= operationCanceledHandler;
            }
        }

        /// <summary>
        /// Writes size bytes of srcBuffer, starting at srcOffset, to device memory at destAddress
        /// in chunks aligned to the sector size of destMemoryType. Each chunk is one private write
        /// request that is awaited before the next one starts.
        /// </summary>
        public async Task Memcpy(uint destAddress, MemoryType destMemoryType,
            byte[] srcBuffer, uint srcOffset,
            uint size, IProgress<int> progress, CancellationToken token)
        {
            var parameters = new
            {
                destAddress = $"{destAddress:x8}",
                destMemoryType,
                srcBufferLength = srcBuffer?.Length,
                srcOffset = 0,
                size,
                isCancellationRequested = token.IsCancellationRequested
            };

            var contextData = NewContextDataWithChunk(parameters, 0);

            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                token.ThrowIfCancellationRequested();

                // Check parameters.
                //
                var error = destMemoryType.GetErrorIfOutOfBoundaries(out var e, nameof(destMemoryType));
                if (error.IsNotNull())
                {
                    contextData = contextData.ChangeContextData(errorInfo: error, progress: -1);
                    _logger.LogError("{@ContextData}.", contextData);
                    throw e;
                }

                error = srcBuffer.GetErrorIfOutOfBoundaries((int) srcOffset, (int) size, out e, nameof(srcBuffer));
                if (error.IsNotNull())
                {
                    contextData = contextData.ChangeContextData(errorInfo: error, progress: -1);
                    _logger.LogError("{@ContextData}.", contextData);
                    throw e;
                }

                // Range checks run before GetChunkSize, so an invalid argument is reported even
                // when Initialize has not run.
                var chunkSize = GetChunkSize(destMemoryType);
                // The prefix is the byte count up to the next sector boundary, capped at size.
                // Example with chunkSize 256, destAddress 496 and size 1000: 496 % 256 = 240, so
                // prefix = 256 - 240 = 16, which reaches address 512. An aligned address gives
                // prefix 0.
                var prefix = (int) (destAddress % chunkSize);
                prefix = prefix == 0 ? prefix : chunkSize - prefix;
                prefix = size < prefix ? (int) size : prefix;

                // Continuing the example, (1000 - 16) / 256 = 3 full sectors (768 bytes) and 984 %
                // 256 = 216 bytes remain, so chunks of 16, 256, 256, 256 and 216 cover all 1000
                // bytes. uint minus int yields long, and prefix never exceeds size, so the
                // difference cannot go negative.
                var fullParts = (long) (size - prefix) / chunkSize;
                var remainder = (long) (size - prefix) % chunkSize;
                contextData = contextData.ChangeContextData(
                    chunkData: BuildChunkInfo(prefix, (int) fullParts, (int) remainder, chunkSize), progress: -1);

                // In the example Count is 5, so each chunk adds 20 percent. With size 0 Count is 0
                // and the step is positive infinity, but no chunk runs to use it.
                var progressStep = 100.0 / contextData.ChunkData.Count;
                var currentProgress = 0.0;

                progress?.Report((int) currentProgress);

                // These cursors advance together after each chunk so the device address and the
                // buffer offset stay in step.
                var destAddressLocal = (int) destAddress;
                var srcOffsetLocal = (int) srcOffset;
                // The prefix chunk ends on a sector boundary, so every full chunk after it starts
                // aligned.
                if (prefix > 0)
                {
                    if (token.IsCancellationRequested)
                        token.ThrowIfCancellationRequested();

                    _logger.LogDebug("Chunk started. {@ContextData}.", contextData);

                    await memcpy((uint) destAddressLocal, destMemoryType, srcBuffer, (uint) srcOffsetLocal,
                        (uint) prefix, null, token);

                    destAddressLocal += prefix;
                    srcOffsetLocal += prefix;
                    currentProgress += progressStep;
                    progress?.Report((int) currentProgress);

                    contextData = contextData.Clone();
                    contextData.Progress = currentProgress;

                    _logger.LogDebug("Chunk completed. {@ContextData}.", contextData);

                    // Index counts finished chunks, so the next start log shows the chunk about to
                    // run.
                    contextData.ChunkData.Index++;
                }

                for (var i = 0; i < fullParts; i++)
                {
                    if (token.IsCancellationRequested)
                        token.ThrowIfCancellationRequested();

                    _logger.LogDebug("Chunk started. {@ContextData}.", contextData);

                    await memcpy((uint) destAddressLocal, destMemoryType, srcBuffer, (uint) srcOffsetLocal,
                        (uint) chunkSize, null, token);

                    destAddressLocal += chunkSize;
                    srcOffsetLocal += chunkSize;
                    currentProgress += progressStep;
                    progress?.Report((int) currentProgress);

                    contextData = contextData.Clone();
                    contextData.Progress = currentProgress;

                    _logger.LogDebug("Chunk completed. {@ContextData}.", contextData);

                    contextData.ChunkData.Index++;
                }

                // The tail, shorter than a sector, is sent last, so the cursors need no further
                // update.
                if (remainder > 0)
                {
                    if (token.IsCancellationRequested)
                        token.ThrowIfCancellationRequested();

                    _logger.LogDebug("Chunk started. {@ContextData}.", contextData);

                    await memcpy((uint) destAddressLocal, destMemoryType, srcBuffer, (uint) srcOffsetLocal,
                        (uint) remainder, null, token);

                    currentProgress += progressStep;
                    progress?.Report((int) currentProgress);

                    contextData = contextData.Clone();
                    contextData.Progress = currentProgress;

                    _logger.LogDebug("Chunk completed. {@ContextData}.", contextData);

                    contextData.ChunkData.Index++;
                }

                // if all prefixes, fullparts, remainder were zero. => size was zero
                if ((int) currentProgress == 0)
                {
                    // Only a run in which no chunk was sent leaves progress at 0 here, so
                    // listeners still receive 100 for an empty copy.
                    progress?.Report(100);

                    contextData = contextData.Clone();
                    contextData.Progress = currentProgress;
                }

                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception e)
            {
                // Cancellation is logged at debug level and skips OnError. Other failures are
                // logged once more, without the exception object when validation already stored
                // ErrorInfo, and passed to OnError. Every exception is rethrown unchanged.
                if (e is OperationCanceledException)
                {
                    contextData.ErrorInfo = LogHelper.GetLogError(e);
                    _logger.LogDebug(e.Message + " {@ContextData}.", contextData);
                }
                else
                {
                    if (contextData.ErrorInfo.IsNotNull())
                    {
                        _logger.LogError("{@ContextData}.", contextData);
                    }
                    else
                    {
                        contextData.ErrorInfo = LogHelper.GetLogError(e);
                        _logger.LogError(e, "{@ContextData}.", contextData);
                    }

                    OnError(e);
                }

                throw;
            }
        }

        /// <summary>
        /// Count is the number of chunks actually sent: the full parts plus one each for a non-zero
        /// prefix and remainder, so prefix 16, three full parts and remainder 216 give 5. Items
        /// lists all three kinds for the log with Count 1 and their sizes, even when a size is 0.
        /// </summary>
        private SerialNumberContextDataWithChunk.ChunkInfo BuildChunkInfo(int prefix, int fullParts, int remainder,
            int chunkSize)
        {
            var result = new SerialNumberContextDataWithChunk.ChunkInfo
            {
                Index = 0,
                Count = fullParts + (prefix == 0 ? 0 : 1) + (remainder == 0 ? 0 : 1),
                Items = new List<SerialNumberContextDataWithChunk.ChunkItem>
                {
                    new SerialNumberContextDataWithChunk.ChunkItem {Type = "Prefix", Count = 1, Size = prefix},
                    new SerialNumberContextDataWithChunk.ChunkItem
                        {Type = "FullParts", Count = 1, Size = chunkSize},
                    new SerialNumberContextDataWithChunk.ChunkItem {Type = "Remainder", Count = 1, Size = remainder}
                }
            };
            return result;
        }

        /// <summary>
        /// Reads size bytes from srcAddress in sector-sized requests and returns them in one new
        /// array. Unlike the write overload it does not align to sector boundaries: chunks start at
        /// srcAddress and advance by the sector size.
        /// </summary>
        public async Task<byte[]> Memcpy(uint srcAddress, MemoryType srcMemoryType, uint size,
            IProgress<int> progress, CancellationToken token)
        {
            var parameters = new
            {
                srcAddress = $"{srcAddress:x8}",
                srcMemoryType,
                size,
                isCancellationRequested = token.IsCancellationRequested
            };

            var contextData = NewContextDataWithChunk(parameters, 5);

            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                token.ThrowIfCancellationRequested();

                // Check parameters.
                //
                var error = srcMemoryType.GetErrorIfOutOfBoundaries(out var e, nameof(srcMemoryType));
                if (error.IsNotNull())
                {
                    contextData.ChangeContextData(null, null, null, null, error, -1);
                    _logger.LogError("{@ContextData}.", contextData);
                    throw e;
                }

                progress?.Report(0);

                // Using chunk size to send request. Using always size of default chunk size.
                //
                var chunkSize = GetChunkSize(srcMemoryType);
                // Example: size 600 with chunkSize 256 gives 2 full chunks and an 88-byte
                // remainder, so 3 requests and a progress step of about 33.3.
                var fullParts = size / chunkSize;
                var remainder = size % chunkSize;
                var progressStep = 100.0 / (fullParts + (remainder > 0 ? 1 : 0));
                var currentProgress = 0.0;

                var i = 0;
                // Allocated at full size up front; each chunk lands at i * chunkSize, which after
                // the loop is exactly where the remainder belongs.
                var destBuffer = new byte[size];
                var address = (int) srcAddress;

                contextData = contextData.Clone();
                contextData.ChunkData = BuildChunkInfo(0, (int) fullParts, (int) remainder, chunkSize);

                while (i < fullParts)
                {
                    if (token.IsCancellationRequested)
                        token.ThrowIfCancellationRequested();

                    _logger.LogDebug("Chunk started. {@ContextData}.", contextData);

                    var tmpBuffer = await memcpy((uint) address, srcMemoryType, (uint) chunkSize, null, token);
                    // Copies exactly chunkSize bytes, so a response shorter than requested makes
                    // Array.Copy throw ArgumentException.
                    Array.Copy(tmpBuffer, 0, destBuffer, i * chunkSize, chunkSize);

                    i++;
                    address += chunkSize;
                    currentProgress += progressStep;
                    progress?.Report((int) currentProgress);

                    contextData = contextData.Clone();
                    contextData.Progress = currentProgress;

                    _logger.LogDebug("Chunk completed. {@ContextData}.", contextData);

                    contextData.ChunkData.Index++;
                }

                if (remainder > 0)
                {
                    if (token.IsCancellationRequested)
                        token.ThrowIfCancellationRequested();

                    _logger.LogDebug("Chunk started. {@ContextData}.", contextData);

                    var tmpBuffer = await memcpy((uint) address, srcMemoryType, (uint) remainder, null, token);
                    Array.Copy(tmpBuffer, 0, destBuffer, i * chunkSize, remainder);
                    currentProgress += progressStep;
                    progress?.Report((int) currentProgress);

                    contextData = contextData.Clone();
                    contextData.Progress = currentProgress;

                    _logger.LogDebug("Chunk completed. {@ContextData}.", contextData);

                    contextData.ChunkData.Index++;
                }

                // if remainders were zero. => size was zero
                if ((int) currentProgress == 0)
                {
                    // With size 0 no request is sent, the result is an empty array, and listeners
                    // get a final report of 100.
                    progress?.Report(100);

                    contextData = contextData.Clone();
                    contextData.Progress = currentProgress;
                }

                contextData = contextData.Clone();
                // Only the byte count is logged, not the data read.
                contextData.Response = new {BytesRetrieved = destBuffer.Length};

                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
                return destBuffer;
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException)
                {
                    contextData.ErrorInfo = LogHelper.GetLogError(e);
                    _logger.LogDebug(e.Message + " {@ContextData}.", contextData);
                }
                else
                {
                    if (contextData.ErrorInfo.IsNotNull())
                    {
                        _logger.LogError("{@ContextData}.", contextData);
                    }
                    else
                    {
                        contextData.ErrorInfo = LogHelper.GetLogError(e);
                        _logger.LogError(e, "{@ContextData}.", contextData);
                    }

                    OnError(e);
                }

                throw;
            }
        }

        /// <summary>
        /// Asks the device to copy between two of its memories with a single MemCpy1Request through
        /// registry element 2. There is no chunking and no use of the memory map, so this overload
        /// does not depend on Initialize, and progress goes straight from 0 to 100.
        /// </summary>
        [MethodOrder(2)]
        public async Task Memcpy(uint destAddress, MemoryType destMemoryType,
            uint srcAddress, MemoryType srcMemoryType, uint size,
            IProgress<int> progress, CancellationToken token)
        {
            var parameters = new
            {
                destAddress = $"{destAddress:x8}",
                destMemoryType,
                srcAddress = $"{srcAddress:x8}",
                srcMemoryType,
                size,
                isCancellationRequested = token.IsCancellationRequested
            };
            var contextData = NewContextDataWithChunk(parameters, 1);

            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                token.ThrowIfCancellationRequested();

                // Check parameters.
                //
                var error = destMemoryType.GetErrorIfOutOfBoundaries(out var e, nameof(destMemoryType));
                if (error.IsNotNull())
                {
                    contextData.ChangeContextData(errorInfo: error, progress: -1);
                    _logger.LogError("{@ContextData}.", contextData);
                    throw e;
                }

                error = srcMemoryType.GetErrorIfOutOfBoundaries(out e, nameof(srcMemoryType));
                if (error.IsNotNull())
                {
                    contextData.ChangeContextData(errorInfo: error, progress: -1);
                    _logger.LogError("{@ContextData}.", contextData);
                    throw e;
                }

                progress?.Report(0);

                var regElement = _registry[2];

                var request = new MemCpy1Request
                {
                    DestAddress = destAddress,
                    DestMemoryType = (int) destMemoryType,
                    SrcAddress = srcAddress,
                    SrcMemoryType = (int) srcMemoryType,
                    Size = size
                };
                await WriteToPort(request, regElement, TimeoutForAllOperations, token);

                progress?.Report(100);

                contextData = contextData.Clone();
                contextData.Progress = 100;

                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException)
                {
                    contextData.ErrorInfo = LogHelper.GetLogError(e);
                    _logger.LogDebug(e.Message + " {@ContextData}.", contextData);
                }
                else
                {
                    if (contextData.ErrorInfo.IsNotNull())
                    {
                        _logger.LogError("{@ContextData}.", contextData);
                    }
                    else
                    {
                        contextData.ErrorInfo = LogHelper.GetLogError(e);
                        _logger.LogError(e, "{@ContextData}.", contextData);
                    }

                    OnError(e);
                }

                throw;
            }
        }

        /// <summary>
        /// Fills destBuffer from destOffset with device memory by delegating to the chunked read
        /// overload. That overload receives a null progress, so callers see only 0 and 100.
        /// </summary>
        public async Task Memcpy(byte[] destBuffer, uint destOffset,
            uint srcAddress, MemoryType srcMemoryType, uint size,
            IProgress<int> progress, CancellationToken token)
        {
            var parameters = new
            {
                destBufferLength = destBuffer?.Length,
                destOffset,
                srcAddress = $"{srcAddress:x8}",
                srcMemoryType,
                size,
                isCancellationRequested = token.IsCancellationRequested
            };

            var contextData = new SerialNumberContextDataWithOverload(SerialNumber, 3, parameters);

            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                token.ThrowIfCancellationRequested();

                // Check parameters.
                //
                var error = destBuffer.GetErrorIfOutOfBoundaries((int) destOffset, (int) size, out var e);
                if (error.IsNotNull())
                {
                    ((SerialNumberContextData) contextData).ChangeContextData(null, null, error, null);
                    _logger.LogError("{@ContextData}.", contextData);
                    throw e;
                }

                progress?.Report(0);

                var readBytes = await Memcpy(srcAddress, srcMemoryType, size, null, token);
                // Copies the returned length, which equals size when the read succeeds.
                Array.Copy(readBytes, 0, destBuffer, destOffset, readBytes.Length);

                progress?.Report(100);

                contextData = (SerialNumberContextDataWithOverload) contextData.Clone();
                contextData.Progress = 100;

                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException)
                {
                    contextData.ErrorInfo = LogHelper.GetLogError(e);
                    _logger.LogDebug(e.Message + " {@ContextData}.", contextData);
                }
                else
                {
                    if (contextData.ErrorInfo.IsNotNull())
                    {
                        _logger.LogError("{@ContextData}.", contextData);
                    }
                    else
                    {
                        contextData.ErrorInfo = LogHelper.GetLogError(e);
                        _logger.LogError(e, "{@ContextData}.", contextData);
                    }

                    OnError(e);
                }

                throw;
            }
        }

        /// <summary>
        /// Reads size bytes from the device through the chunked read overload, passing the caller's
        /// progress through, and compares them with destBuffer from destOffset. Nothing is written
        /// to the device; the result is true only when every byte matches.
        /// </summary>
        public async Task<bool> Memcmp(byte[] destBuffer, uint destOffset,
            uint srcAddress, MemoryType srcMemoryType, uint size,
            IProgress<int> progress, CancellationToken token)
        {
            var parameters = new
            {
                destBufferLength = destBuffer?.Length,
                destOffset,
                srcAddress = $"{srcAddress:x8}",
                srcMemoryType,
                size,
                isCancellationRequested = token.IsCancellationRequested
            };

            var contextData = new SerialNumberContextDataWithOverload(SerialNumber, 1, parameters);

            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                token.ThrowIfCancellationRequested();

                // Check parameters.
                //
                var error = destBuffer.GetErrorIfOutOfBoundaries((int) destOffset, (int) size, out var e,
                    nameof(destBuffer));
                if (error.IsNotNull())
                {
                    ((SerialNumberContextData) contextData).ChangeContextData(null, null, error, null);
                    _logger.LogError("{@ContextData}.", contextData);
                    throw e;
                }

                var srcBuffer = await Memcpy(srcAddress, srcMemoryType, size, progress, token);
                // Skip and Take select the same window of destBuffer whose bounds were checked
                // above, and SequenceEqual stops at the first differing byte.
                var result = srcBuffer.SequenceEqual(destBuffer.Skip((int) destOffset).Take((int) size));

                contextData = (SerialNumberContextDataWithOverload) contextData.Clone();
                contextData.Response = result;
                contextData.Progress = 100;

                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
                return result;
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException)
                {
                    contextData.ErrorInfo = LogHelper.GetLogError(e);
                    _logger.LogDebug(e.Message + " {@ContextData}.", contextData);
                }
                else
                {
                    if (contextData.ErrorInfo.IsNotNull())
                    {
                        _logger.LogError("{@ContextData}.", contextData);
                    }
                    else
                    {
                        contextData.ErrorInfo = LogHelper.GetLogError(e);
                        _logger.LogError(e, "{@ContextData}.", contextData);
                    }

                    OnError(e);
                }

                throw;
            }
        }

        /// <summary>
        /// Builds log context from the port's serial number. overloadIndex tags which overload
        /// produced the entry, and the callers here pass -1 outside the public overloads.
        /// </summary>
        protected SerialNumberContextDataWithOverload NewContextDataWithOverload(object request = null,
            int overloadIndex = -1, object response = null, object status = null, Error errorInfo = null,
            object info = null)
        {
            return new SerialNumberContextDataWithOverload(Port.SerialNumber, overloadIndex, request, response, status,
                errorInfo, info);
        }

        /// <summary>
        /// Same as NewContextDataWithOverload, with room for chunk info that the chunked copies
        /// fill in later through BuildChunkInfo.
        /// </summary>
        protected SerialNumberContextDataWithChunk NewContextDataWithChunk(object request = null,
            int overloadIndex = -1, SerialNumberContextDataWithChunk.ChunkInfo chunkData = null, object response = null,
            object status = null, Error errorInfo = null, object info = null)
        {
            return new SerialNumberContextDataWithChunk(Port.SerialNumber, overloadIndex, chunkData, request, response,
                status, errorInfo, info);
        }

        #endregion
    }
}
