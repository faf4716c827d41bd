/*
 * Carries out SP memory and reset requests on an ST DFU device from the writer side of the
 * protocol base. BuildDeviceMessages wraps each outgoing message in one Request packet that keeps
 * the message object. DeviceMsgWriteDoWorkInternal runs it through ExecuteAsync to completion,
 * queues the request with its reply on ReceivedMsgsQueue, then sets MsgReceivedMre. Requests
 * therefore run one after another in the order they are dequeued, and the read worker only waits
 * for cancellation. A failed DFU operation comes back as ErrorInfo on the reply, while an unknown
 * request type or a cancellation comes back as an exception from the write worker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.IO.MemDotH.Structs;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.ISP;
using CalreTec.IO.Ports.SP;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.IO.ST;
using CalreTec.Serialization;
using CalreTec.Serializers.ProtoBufStyle;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Factory
{
    /// <summary>
    /// Serves the SP memory and reset requests on an ST DFU device: each request is carried out with
    /// the device's DFU reads, writes and jump, and its reply is handed to the callers registered for
    /// it as if the device had sent it.
    /// </summary>
    public class StDfuPort : SimpleProtocolBase
    {
        /// <summary>
        /// Target of every DFU read, write and jump; the same object is also handed to the base
        /// constructor.
        /// </summary>
        private readonly DFUDevice _device;

        public StDfuPort(ILogger<StDfuPort> logger, DFUDevice device) : base(logger, device, new ProtoBufStyleSerializer())
        {
            _device = device;
        }

        /// <summary>
        /// Nothing precedes a request here: all device work happens when the packet is processed in
        /// DeviceMsgWriteDoWorkInternal.
        /// </summary>
        protected override Task BeforeWrite(object message, int token)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each message becomes exactly one packet that keeps the message object rather than
        /// encoded bytes, so the write worker can switch on its type; the token travels with it
        /// into the queued reply.
        /// </summary>
        protected override Queue<IWritePacket> BuildDeviceMessages(object message, int token)
        {
            var packets = new Queue<IWritePacket>();
            packets.Enqueue(new Request(message, token));
            return packets;
        }

        protected override void DeviceMsgWriteDoWorkInternal(IWritePacket packet, CancellationToken token)
        {
            // BuildDeviceMessages builds only Request packets, which this cast depends on.
            var request = (Request)packet;
            // Blocking here makes the write worker finish one DFU operation before it takes the
            // next packet; exceptions raised outside the operation's try in ExecuteAsync leave
            // this method unhandled.
            var reply = ExecuteAsync(request.Message, token).GetAwaiter().GetResult();
            // The reply is queued before the event is set, so whoever wakes on MsgReceivedMre
            // finds it already there.
            ReceivedMsgsQueue.Enqueue(new ReceiveStackElement(request, reply));
            MsgReceivedMre.Set();
        }

        /// <summary>
        /// The device sends nothing of its own, so there is nothing to read until the port closes.
        /// </summary>
        protected override void DeviceMsgReadDoWorkInternal(CancellationToken token)
        {
            // Blocks until the token is cancelled, then returns.
            token.WaitHandle.WaitOne();
        }

        /// <summary>
        /// Each case first builds the reply and then a deferred operation that fills it through
        /// captured objects, so the returned reply is the one the operation wrote into. For
        /// example, a MemCpy3Request with Size 256 gets a 256-byte DestBuffer that ReadAsync fills
        /// from SrcAddress.
        /// </summary>
        private async Task<SPMsgErrorable> ExecuteAsync(object message, CancellationToken token)
        {
            SPMsgErrorable reply;
            Func<Task> operation;
            switch (message)
            {
                case GetMemoriesRequest _:
                    // Memory types go out as bytes through sbyte, so a MemoryType of -1 is
                    // reported as 0xFF; the (sbyte) casts in the other cases turn it back into -1.
                    reply = new GetMemoriesResponse { Memories = _device.SupportedMemories.Keys.Select(p => (byte)(sbyte)p).ToArray() };
                    operation = () => Task.CompletedTask;
                    break;
                case GetMemoryPropertiesRequest request:
                    var properties = new GetMemoryPropertiesResponse();
                    reply = properties;
                    operation = () =>
                    {
                        // A memory that is not listed throws from the dictionary inside the
                        // operation, so it comes back as ErrorInfo rather than as an exception.
                        var memory = _device.SupportedMemories[(MemoryType)(sbyte)request.Memory];
                        properties.StartAddress = memory.StartAddress;
                        properties.Size = memory.Size;
                        properties.SectorSize = memory.SectorSize;
                        return Task.CompletedTask;
                    };
                    break;
                case MemCpy2Request request:
                    reply = new SPMsgErrorable();
                    // Writes Size bytes of SrcBuffer from its start; the uint address and size are
                    // cast to int for the DFU call.
                    operation = () => _device.WriteAsync((MemoryType)(sbyte)request.DestMemoryType, (int)request.DestAddress, request.SrcBuffer, 0, (int)request.Size, null, token);
                    break;
                case MemCpy3Request request:
                    // The buffer exists before the read runs, so a failed read still returns Size
                    // bytes, zeroed or part-filled, alongside ErrorInfo.
                    var read = new MemCpy3Response { DestBuffer = new byte[request.Size] };
                    reply = read;
                    operation = () => _device.ReadAsync((MemoryType)(sbyte)request.SrcMemoryType, (int)request.SrcAddress, read.DestBuffer, 0, (int)request.Size, null, token);
                    break;
                // A memory-to-memory copy passes through the host: the whole source range is read
                // into one buffer and then written to the destination, so nothing is written if
                // the read fails.
                case MemCpy1Request request:
                    reply = new SPMsgErrorable();
                    operation = async () =>
                    {
                        var buffer = new byte[request.Size];
                        await _device.ReadAsync((MemoryType)(sbyte)request.SrcMemoryType, (int)request.SrcAddress, buffer, 0, buffer.Length, null, token);
                        await _device.WriteAsync((MemoryType)(sbyte)request.DestMemoryType, (int)request.DestAddress, buffer, 0, buffer.Length, null, token);
                    };
                    break;
                // Both ranges are read in full. ReturnValue is true only when every byte matches,
                // and a Size of 0 compares two empty arrays, which gives true.
                case MemCmpRequest request:
                    var compare = new MemCmpResponse();
                    reply = compare;
                    operation = async () =>
                    {
                        var first = new byte[request.Size];
                        var second = new byte[request.Size];
                        await _device.ReadAsync((MemoryType)(sbyte)request.Address1MemoryType, (int)request.Address1, first, 0, first.Length, null, token);
                        await _device.ReadAsync((MemoryType)(sbyte)request.Address2MemoryType, (int)request.Address2, second, 0, second.Length, null, token);
                        compare.ReturnValue = first.SequenceEqual(second);
                    };
                    break;
                // Only Address reaches the jump and the request's Memory field is not used, so the
                // Address 0, Memory -1 request that SwitchToAiOMode sends jumps to address 0.
                case DeviceResetRequest request:
                    reply = new DeviceResetResponse();
                    operation = () => _device.JumpAndDetach(request.Address);
                    break;
                default:
                    // This throw happens before the try below, so an unknown request fails the
                    // write worker instead of becoming ErrorInfo; a null message gives a text
                    // ending in an empty type name.
                    throw new NotSupportedException("Not supported request on a DFU device: " + message?.GetType().Name);
            }

            // A failed operation is answered like a device error, so the caller's wait ends with it.
            try
            {
                await operation();
            }
            catch (Exception e) when (!(e is OperationCanceledException))
            {
                // Only the exception text reaches the caller; cancellation is left to propagate.
                reply.ErrorInfo = e.Message;
            }

            return reply;
        }

        /// <summary>
        /// A packet that carries the request object itself; its empty body means no bytes are ever
        /// encoded for it.
        /// </summary>
        private class Request : IWritePacket, IMessageHeader
        {
            public Request(object message, int token)
            {
                Message = message;
                Token = token;
            }

            public object Message { get; }

            public int Token { get; set; }

            /// <summary>
            /// Returns a new empty array on each read.
            /// </summary>
            public byte[] BodyArray => new byte[0];
        }
    }
}
