/*
 * Asks the device to compare two memory ranges, each in its own memory type, and returns the
 * device's boolean answer. The method first validates both memory types. It then writes one
 * MemCmpRequest through registry slot 1 and reads the MemCmpResponse from that same slot once the
 * write completes. Start, completion and failure are logged with context data. Clone builds a
 * second interface over the same port.
 */
using CalreTec.Extensions;
using CalreTec.IO.MemDotH.Structs;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.Logging.ContextData;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CalreTec.IO.MemDotH
{
    public partial class DeviceMemoryInterface
    {
        /// <summary>
        /// The device compares two of its own ranges in one request, so progress is only 0 and 100.
        /// </summary>
        [MethodOrder(1)]
        public async Task<bool> Memcmp(uint address1, MemoryType address1MemoryType,
            uint address2, MemoryType address2MemoryType, uint size,
            IProgress<int> progress, CancellationToken token)
        {
            // Addresses are logged as eight hex digits, so 0x1F40 shows as 00001f40. The
            // cancellation flag is captured here, before the check below, so the log records it.
            var parameters = new
            {
                address1 = $"{address1:x8}",
                address1MemoryType,
                address2 = $"{address2:x8}",
                address2MemoryType,
                size,
                isCancellationRequested = token.IsCancellationRequested
            };
            var contextData = NewContextDataWithChunk(parameters, 2);

            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                token.ThrowIfCancellationRequested();

                // The ?? chain checks address2MemoryType only when address1MemoryType passes. Both
                // calls share e, so e holds the exception from whichever check failed.
                var error = address1MemoryType.GetErrorIfOutOfBoundaries(out var e, nameof(address1MemoryType)) ??
                            address2MemoryType.GetErrorIfOutOfBoundaries(out e, nameof(address2MemoryType));
                if (error.IsNotNull())
                {
                    // Setting ErrorInfo here makes the catch block log this context as it is,
                    // without deriving the error again from the exception.
                    contextData = contextData.ChangeContextData(errorInfo: error, progress: -1);
                    throw e;
                }

                progress?.Report(0);

                var regElement = _registry[1];
                var request = new MemCmpRequest
                {
                    Address1 = address1,
                    Address1MemoryType = (int) address1MemoryType,
                    Address2 = address2,
                    Address2MemoryType = (int) address2MemoryType,
                    Size = size
                };
                await WriteToPort(request, regElement, TimeoutForAllOperations, token);
                // The reply is read from the registry element that was passed to WriteToPort, so
                // this relies on WriteToPort having stored the response there before its task
                // completes.
                var result = ((MemCmpResponse) regElement.Response).ReturnValue;

                progress?.Report(100);

                // The completed values go on the clone, not on the context logged at start.
                contextData = contextData.Clone();
                contextData.Response = result;
                contextData.Progress = 100;

                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
                return result;
            }
            catch (Exception e)
            {
                // Cancellation is logged at debug level and skips OnError, while every other
                // exception reaches OnError. Both paths rethrow with throw, keeping the original
                // stack trace.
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
        /// A new interface on the same port with its own registry slots and the memory map read so far.
        /// </summary>
        public object Clone()
        {
            // _memoryMap is assigned after construction, so it overrides whatever the constructor
            // set.
            return new DeviceMemoryInterface(_logger, Port) { _memoryMap = _memoryMap };
        }
    }
}
