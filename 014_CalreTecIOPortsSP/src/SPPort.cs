/*
 * Implements the port protocol on SimpleProtocolBase. Each outgoing message is serialized and
 * prefixed with a serialized SPM_Header carrying its length, a fresh message number and the
 * caller's token, then sent as two port writes. The read side loops on the port: it reads a
 * fixed-size header, then exactly MessageLength body bytes into the same receive buffer. It
 * deserializes both, queues the pair and signals MsgReceivedMre. Reset and shutdown requests stop
 * this read loop before they are written, and TryReadHeader is the hook subclasses override to
 * change how header bytes are found.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.IO.Ports.ISP;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.Logging.ContextData;
using CalreTec.Serialization;
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;
using Microsoft.Extensions.Logging;

namespace CalreTec.IO.Ports.SP
{
    #region Protocol's packets
    /// <summary>
    /// Wire type 33, carrying only the number of the message being acknowledged.
    /// </summary>
    [Export(typeof(IWireType))]
    [ExportWireType(33, typeof(AckMsg))]
    public class AckMsg : IWireType
    {
        [ProtoBufStyleElement(1)]
        public int MessageNumber;
    }
    #endregion
    #region Port

    public class SPPort : SimpleProtocolBase
    {
        /// <summary>
        /// One 1 MiB buffer for both header and body; the body overwrites the header bytes from
        /// offset 0, and Read rejects a header announcing more than 1,048,576 bytes.
        /// </summary>
        protected readonly byte[] ReceiveBuffer = new byte[1024 * 1024];

        /// <summary>
        /// Registers this assembly's exported wire types with the serializer; the serializer must
        /// implement ICatalogAddable, or the cast throws.
        /// </summary>
        public SPPort(ILogger<SPPort> logger, IPort port, ISerializable serializer) : base(logger, port, serializer)
        {
            ((ICatalogAddable)Serializer).AddCatalog(Assembly.GetExecutingAssembly());
        }

        protected override async Task BeforeWrite(object message, int token)
        {
            if (message is DeviceResetRequest || message is DeviceShutdownRequest)
            {
                // For reset and shutdown, the pending request count drops by one and the read
                // token is cancelled. After a 200 ms pause, the current read task is waited on
                // synchronously; disposal and cancellation exceptions from that wait are only
                // logged as warnings.
                PendingRequests--;
                ReadCancelationTokenSource.Cancel();
                var delay = 200;
                await Task.Delay(delay);
                try
                {
                    DeviceMsgReadTask.Wait();
                }
                catch (ObjectDisposedException e)
                {
                    Logger.LogWarning("{@ContextData}", NewContextData(new { message, token, PendingRequests, delay }, logError: e.GetLogError()));
                }
                catch (OperationCanceledException e)
                {
                    Logger.LogWarning("{@ContextData}", NewContextData(new { message, token, PendingRequests, delay }, logError: e.GetLogError()));
                }
            }
        }

        protected override Queue<IWritePacket> BuildDeviceMessages(object message, int token)
        {
            try
            {
                var ret = new Queue<IWritePacket>();
                // The body is serialized first because its byte length must be in the header's
                // MessageLength before the header is serialized.
                var messageArray = Serializer.Serialize(message);

                // New advances the shared message counter, so each built message gets the next
                // number.
                var header = SPM_Header.New();
                header.MessageLength = messageArray.Length;
                header.Token = token;
                var headerArray = Serializer.Serialize(header);
                ret.Enqueue(new SPWritePacket(headerArray, messageArray));
                return ret;
            }
            catch (Exception e)
            {
                // Serialization failures are logged and reported through OnError, and the caller
                // gets null instead of a queue.
                Logger.LogError(e, "{@ContextData}", NewContextData(new {message, token}, logError: e.GetLogError()));
                OnError(e);
                return null;
            }
        }

        protected override void DeviceMsgWriteDoWorkInternal(IWritePacket packet, CancellationToken token)
        {
            var concretePacket = packet as SPWritePacket;
            Port.Write(concretePacket.HeaderArray, 0, concretePacket.HeaderArray.Length, token);
            // Header and body are sent as two separate writes with a 10 ms pause between them.
            Thread.Sleep(10);
            Port.Write(concretePacket.BodyArray, 0, concretePacket.BodyArray.Length, token);
        }

        protected override void DeviceMsgReadDoWorkInternal(CancellationToken token)
        {
            object message;
            // If the read was cancelled, Read yields a null header and a null message, and that
            // pair is still queued and signalled.
            var header = Read(out message);
            ReceivedMsgsQueue.Enqueue(new ReceiveStackElement(header, message));
            MsgReceivedMre.Set();
        }

        protected virtual int TryReadHeader()
        {
            var readToken = ReadCancelationTokenSource.Token;
            // Reads exactly one header's worth of bytes into the start of the buffer; an override
            // returning -1 makes Read retry without counting it as a short read.
            return Port.Read(ReceiveBuffer, 0, SPM_Header.SizeOf(), readToken);
        }

        private SPM_Header Read(out object message)
        {
            var readToken = ReadCancelationTokenSource.Token;
            // Messages already queued from an earlier pass are signalled again before blocking on
            // the port.
            if (ReceivedMsgsQueue.Count > 0)
                MsgReceivedMre.Set();
            while (!readToken.IsCancellationRequested)
            {
                SPM_Header header;
                int recievedLength;
                try
                {
                    recievedLength = TryReadHeader();
                    if (recievedLength == -1) continue;
                }
                catch (TimeoutException e)
                {
                    // A timeout counts as zero bytes received, which the length check below turns
                    // into a quiet retry.
                    var contextData = NewContextData(new { Port.ReadTimeout }, logError: e.GetLogError());
                    Logger.LogDebug("Deserialization of the message header failed, trying again. {@ContextData}", contextData);
                    recievedLength = 0;
                }
                // With a header size of N, N bytes go on to deserialization and 0 bytes retry; any
                // other count, such as N-1, throws IOException out of Read.
                if (recievedLength == SPM_Header.SizeOf())
                {
                    try
                    {
                        header = (SPM_Header)Serializer.Deserialize(ReceiveBuffer);
                    }
                    catch (Exception e)
                    {
                        var contextData = NewContextData(logError: e.GetLogError());
                        Logger.LogDebug("Deserialization of the message header failed, trying again. {@ContextData}", contextData);
                        // A header of the right size that fails to deserialize is dropped, and the
                        // loop reads the next header.
                        continue;
                    }
                }
                else
                {
                    if (recievedLength != 0)
                        throw new IOException($"Read header length is wrong: {recievedLength}, should be {SPM_Header.SizeOf()}");
                    var contextData = NewContextData(logError: new ArgumentException("recievedLength").GetLogError(recievedLength, SPM_Header.SizeOf()));
                    Logger.LogDebug("Read header length is wrong, continue to wait for correct message length. {@ContextData}", contextData);
                    continue;
                }

                // Negative lengths and lengths beyond the 1,048,576-byte buffer throw, so the body
                // read stays inside ReceiveBuffer.
                if (header.MessageLength < 0 || header.MessageLength > ReceiveBuffer.Length)
                    throw new IOException($"Message length is out of range: {header.MessageLength}, should be between 0 and {ReceiveBuffer.Length}");

                while (!readToken.IsCancellationRequested)
                {
                    try
                    {
                        // A body timeout retries the same body read with the header already
                        // parsed; a short read throws instead.
                        recievedLength = Port.Read(ReceiveBuffer, 0, header.MessageLength, readToken);
                    }
                    catch (TimeoutException e)
                    {
                        var contextData = NewContextData(new { Port.ReadTimeout }, logError: e.GetLogError());
                        Logger.LogDebug("Read operation has timed out. Trying again. {@ContextData}", contextData);
                        continue;
                    }
                    if (recievedLength != header.MessageLength)
                        throw new IOException(string.Format("Read buffer length is wrong: {0}", recievedLength));
                    // The whole buffer goes to the serializer, with the body bytes starting at
                    // offset 0.
                    message = Serializer.Deserialize(ReceiveBuffer);

                    return header;
                }
            }
            // Reached only after cancellation; both outputs are null.
            message = null;
            return null;
        }
    }

    /// <summary>
    /// Keeps the serialized header and body apart so the write step can send them separately.
    /// </summary>
    internal class SPWritePacket : IWritePacket
    {
        public byte[] HeaderArray { get; }
        public byte[] BodyArray { get; }

        public SPWritePacket(byte[] header, byte[] body)
        {
            BodyArray = body;
            HeaderArray = header;
        }
    }
    #endregion

}
