/*
 * Ties a protocol subclass to an IPort. Open starts a read task that calls
 * DeviceMsgReadDoWorkInternal in a loop, and a dispatch task that drains ReceivedMsgsQueue each
 * time MsgReceivedMre is set, handing each message to the callbacks whose type and token match.
 * Writes run one at a time: BeforeWrite, then BuildDeviceMessages, then
 * DeviceMsgWriteDoWorkInternal for each packet on the thread pool. A one-shot callback should be
 * registered before its request is written, since a reply that arrives first finds no
 * registration. Open makes new cancellation sources, so a closed instance can be opened again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Logging.ContextData;
using CalreTec.Serialization;
using Microsoft.Extensions.Logging;

namespace CalreTec.IO.Ports.ISP
{
    /// <summary>
    /// Base of the message ports. While open, a read task fills ReceivedMsgsQueue through
    /// DeviceMsgReadDoWorkInternal and a dispatch task hands each message to the callbacks
    /// registered for its type and token. WriteAsync sends one message at a time.
    /// </summary>
    public abstract class SimpleProtocolBase : ISPPort
    {
        /// <summary>
        /// Dispatch matches on Header.Token and drops any element whose header or message is null.
        /// </summary>
        public class ReceiveStackElement
        {
            public IMessageHeader Header { get; }
            public object Message { get; }

            public ReceiveStackElement(IMessageHeader header, object message)
            {
                Header = header;
                Message = message;
            }
        }

        /// <summary>
        /// Owner is only compared by reference in Unregister. MessageType is tested with
        /// IsInstanceOfType, so a registration for a base type or interface also receives derived
        /// messages.
        /// </summary>
        private class Registration
        {
            public object Owner;
            public Type MessageType;
            public Action<object> Callback;
            public int Token;
            public bool Permanent;
        }

        /// <summary>
        /// The token of a request written without one; a registration with it takes any token.
        /// </summary>
        private const int AnyToken = -1;

        /// <summary>
        /// Registration callers and the dispatch thread both use this list, always under a lock on
        /// the list itself.
        /// </summary>
        private readonly List<Registration> _registrations = new List<Registration>();
        /// <summary>
        /// One slot, so the packets of two messages written at the same time never interleave.
        /// </summary>
        private readonly SemaphoreSlim _writeLocker = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Cancels the dispatch loop and any write still running, and is replaced on each Open.
        /// </summary>
        private CancellationTokenSource _closeCancellationTokenSource = new CancellationTokenSource();

        protected readonly ILogger Logger;
        protected readonly ConcurrentQueue<ReceiveStackElement> ReceivedMsgsQueue = new ConcurrentQueue<ReceiveStackElement>();
        /// <summary>
        /// The reader sets it after queuing a message, and DispatchDoWork waits on it.
        /// </summary>
        protected readonly ManualResetEventSlim MsgReceivedMre = new ManualResetEventSlim();
        protected CancellationTokenSource ReadCancelationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Kept so Close can wait for the read loop to end; before the first Open it is already
        /// complete.
        /// </summary>
        protected Task DeviceMsgReadTask = Task.CompletedTask;

        /// <summary>
        /// Requests written and not yet answered.
        /// </summary>
        protected int PendingRequests;

        /// <summary>
        /// Read and write timeout given to the port on Open, in milliseconds; 0 waits without limit.
        /// </summary>
        protected int Timeout;

        protected SimpleProtocolBase(ILogger logger, IPort port, ISerializable serializer)
        {
            Logger = logger;
            Port = port;
            Serializer = serializer;
        }

        public event PortErrorEventHandler Error;
        public event OperationCanceledEventHandler OperationCanceled;

        public IPort Port { get; }
        public ISerializable Serializer { get; }
        public bool IsOpen { get; private set; }
        public string SerialNumber => Port.SerialNumber;

        public void SetSerialNumber(string serialNumber)
        {
            Port.SetSerialNumber(serialNumber);
        }

        public async Task Open()
        {
            // The underlying port is opened only when it is not open already, so a port opened
            // elsewhere is reused.
            if (IsOpen) throw new InvalidOperationException("Port already open.");
            if (!Port.IsOpen) await Port.Open();
            // Set before the read task starts, so the first read already uses the timeout.
            Port.ReadTimeout = Timeout;
            Port.WriteTimeout = Timeout;
            // A cancelled source can't be reset, so each Open needs new ones. The tokens are
            // copied to locals so each task keeps the token of this opening.
            _closeCancellationTokenSource = new CancellationTokenSource();
            ReadCancelationTokenSource = new CancellationTokenSource();
            var readToken = ReadCancelationTokenSource.Token;
            var closeToken = _closeCancellationTokenSource.Token;
            DeviceMsgReadTask = Task.Run(() => DeviceMsgReadDoWork(readToken));
            // The dispatch task isn't kept; it ends when the close token is cancelled.
            _ = Task.Run(() => DispatchDoWork(closeToken));
            // Set only after both tasks are started; if Port.Open throws, IsOpen stays false.
            IsOpen = true;
        }

        /// <summary>
        /// Stops the read loop, waits for it and closes the port.
        /// </summary>
        public async Task Close()
        {
            // The read loop checks its token between reads, so the await returns once the current
            // DeviceMsgReadDoWorkInternal call returns or throws.
            ReadCancelationTokenSource.Cancel();
            _closeCancellationTokenSource.Cancel();
            await DeviceMsgReadTask;
            // The port closes only after the read loop has ended, so no read is still running on
            // it.
            await Port.Close();
            IsOpen = false;
        }

        public Task WriteAsync(object message)
        {
            // AnyToken (-1) marks a request that doesn't expect a particular answer token.
            return WriteAsync(message, AnyToken);
        }

        public async Task WriteAsync(object message, int token)
        {
            // Waits until any earlier write has sent all its packets.
            await _writeLocker.WaitAsync();
            try
            {
                Logger.LogDebug("Operation started. {@ContextData}.", NewContextData(new { message, token }));
                // Dispatch lowers this count once for every message it receives.
                PendingRequests++;
                await BeforeWrite(message, token);
                var packets = BuildDeviceMessages(message, token);
                if (packets == null) throw new ArgumentException("The message can't be built.", nameof(message));
                // Read inside the lock, so a write that starts after Close gets a cancelled token,
                // and Task.Run then fails with a TaskCanceledException instead of sending.
                var closeToken = _closeCancellationTokenSource.Token;
                await Task.Run(() =>
                {
                    while (packets.Count > 0) DeviceMsgWriteDoWorkInternal(packets.Dequeue(), closeToken);
                }, closeToken);
            }
            finally
            {
                // Released in finally, so a write that throws doesn't block the ones after it.
                _writeLocker.Release();
            }
        }

        public void Register(object owner, Type messageType, Action<object> callback, bool permanent)
        {
            // With AnyToken the registration matches a reply with any header token.
            Register(owner, messageType, callback, AnyToken, permanent);
        }

        /// <summary>
        /// A permanent registration stays until it is unregistered; any other is removed after its
        /// first message.
        /// </summary>
        public void Register(object owner, Type messageType, Action<object> callback, int token, bool permanent)
        {
            lock (_registrations)
                _registrations.Add(new Registration
                    { Owner = owner, MessageType = messageType, Callback = callback, Token = token, Permanent = permanent });
        }

        public void Unregister(object owner)
        {
            // Removes permanent and one-shot registrations alike; owners are compared by
            // reference.
            lock (_registrations) _registrations.RemoveAll(r => r.Owner == owner);
        }

        public void Unregister(object owner, Type messageType)
        {
            lock (_registrations) _registrations.RemoveAll(r => r.Owner == owner && r.MessageType == messageType);
        }

        public void Unregister(object owner, Type messageType, int token)
        {
            lock (_registrations)
                _registrations.RemoveAll(r => r.Owner == owner && r.MessageType == messageType && r.Token == token);
        }

        public void Dispose()
        {
            // Blocks until the read loop has stopped and the port is closed, then disposes the
            // port.
            if (IsOpen) Close().Wait();
            Port.Dispose();
        }

        protected abstract Task BeforeWrite(object message, int token);

        protected abstract Queue<IWritePacket> BuildDeviceMessages(object message, int token);

        protected abstract void DeviceMsgWriteDoWorkInternal(IWritePacket packet, CancellationToken token);

        /// <summary>
        /// Reads one message (or nothing) and queues it in ReceivedMsgsQueue, setting MsgReceivedMre.
        /// </summary>
        protected abstract void DeviceMsgReadDoWorkInternal(CancellationToken token);

        protected SerialNumberContextData NewContextData(object request = null, object response = null,
            object status = null, Error logError = null, Error logExceptionData = null)
        {
            // When both errors are given, logError is used.
            return new SerialNumberContextData(SerialNumber, request, response, status, logError ?? logExceptionData);
        }

        /// <summary>
        /// Put breakpoints in this method to catch low level errors and act upon them.
        /// </summary>
        protected void OnError(Exception exp, [CallerMemberName] string callerMemberName = null,
            [CallerFilePath] string callerFilePath = null, [CallerLineNumber] int callerLineNumber = 0)
        {
        }

        /// <summary>
        /// A read timeout only means nothing arrived. Any other failure ends the loop and is raised
        /// as Error; cancellation ends it and raises OperationCanceled.
        /// </summary>
        private void DeviceMsgReadDoWork(CancellationToken token)
        {
            // Cancellation is only seen between reads, so a blocking read finishes or times out
            // first.
            while (!token.IsCancellationRequested)
            {
                try
                {
                    DeviceMsgReadDoWorkInternal(token);
                }
                catch (TimeoutException)
                {
                }
                catch (Exception e) when (!token.IsCancellationRequested)
                {
                    // Reached only while the token is not cancelled. The loop returns here, so
                    // OperationCanceled is not raised on this path.
                    Logger.LogError(e, "{@ContextData}", NewContextData(logError: e.GetLogError()));
                    OnError(e);
                    Error?.Invoke(this, e);
                    return;
                }
                catch (Exception)
                {
                }
            }

            // Reached only after the token was cancelled.
            OperationCanceled?.Invoke(this);
        }

        private void DispatchDoWork(CancellationToken token)
        {
            try
            {
                while (true)
                {
                    // Throws OperationCanceledException once the close token is cancelled; the
                    // catch below turns that into a normal end.
                    MsgReceivedMre.Wait(token);
                    // Reset before draining, so a message queued meanwhile sets the event again.
                    MsgReceivedMre.Reset();
                    // Elements missing a header or a message are dropped without a warning.
                    while (ReceivedMsgsQueue.TryDequeue(out var element))
                        if (element.Header != null && element.Message != null)
                            Dispatch(element);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void Dispatch(ReceiveStackElement element)
        {
            // Every dispatched message lowers the count, matched or not, and the count never goes
            // below zero.
            if (PendingRequests > 0) PendingRequests--;
            Registration[] matching;
            lock (_registrations)
            {
                // Example: a registration with Token -1 matches a reply with header token 7, a
                // registration with Token 7 matches only 7, and one with Token 5 doesn't match.
                matching = _registrations.Where(r => r.MessageType.IsInstanceOfType(element.Message) &&
                                                     (r.Token == AnyToken || r.Token == element.Header.Token)).ToArray();
                // One-shot matches are removed under the same lock that found them, so a second
                // reply of the same type can't reach them again.
                _registrations.RemoveAll(r => !r.Permanent && matching.Contains(r));
            }

            if (matching.Length == 0)
                Logger.LogWarning("No one waits for the message. {@ContextData}",
                    NewContextData(response: new { element.Message, element.Header.Token }));

            // Callbacks run outside the lock, so a callback may Register or Unregister. They run
            // on the dispatch thread in registration order, and a slow one holds back later
            // messages.
            foreach (var registration in matching)
                try
                {
                    registration.Callback(element.Message);
                }
                catch (Exception e)
                {
                    // A throwing callback is logged, and the callbacks after it still run.
                    Logger.LogError(e, "{@ContextData}", NewContextData(response: element.Message, logError: e.GetLogError()));
                    OnError(e);
                }
        }
    }
}
