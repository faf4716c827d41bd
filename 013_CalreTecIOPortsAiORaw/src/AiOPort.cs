/*
 * Moves serialized AiO messages over an IPort in both directions inside a small transport frame.
 * For writing, BuildDeviceMessages serializes a message and CreateWriteMessages puts it in one
 * Data frame or splits it into Chunk frames closed by a LastChunk. Serialize lays out each frame,
 * and DeviceMsgWritePacket sends chunks one by one, waiting for an Ack after each. For reading,
 * each DeviceMsgReadDoWorkInternal call takes one frame via DeviceMessageBase.Read, joins chunk
 * bodies per message ID and passes whole bodies to DeserializeAndEnqueue. Chunked writes block
 * until the read loop sees an Ack and sets _chunkWaiter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.IO.Ports.ISP;
using CalreTec.Logging.ContextData;
using CalreTec.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using Microsoft.Extensions.Logging;
using AiOMessages = CalreTec.Serializers.AiOSerializer.Messages;

namespace CalreTec.IO.Ports.AiORaw
{
    public sealed class AiOPort : SimpleProtocolBase
    {
        /// <summary>
        /// The read loop sets this when an Ack frame arrives. DeviceMsgWritePacket waits on it and
        /// then resets it after writing each chunk, which paces chunked writes to one frame at a
        /// time.
        /// </summary>
        private readonly ManualResetEventSlim _chunkWaiter;

        /// <summary>
        /// Holds incoming chunked messages that are still being joined, keyed by message ID. An
        /// entry is added on chunk 1 and removed once its LastChunk has been appended and
        /// deserialized.
        /// </summary>
        private readonly Dictionary<ushort, MultiChunkStorage> _fromDeviceMultiChunkMessages;

        /// <summary>
        /// Upper bound of a whole outgoing chunk frame. CreateWriteMessages subtracts the 10-byte
        /// chunk header from it, leaving 1526 bytes of body.
        /// </summary>
        private static readonly uint AioMaxChunkSize = 1536;

        /// <summary>
        /// ID stamped on every frame of the next outgoing message. It starts at 0 and
        /// BuildDeviceMessages advances it only after the frames were built.
        /// </summary>
        private ushort _messageIdCounter;

        #region protocol constants

        /// <summary>
        /// Count of leading bytes of the serialized message that CreateWriteMessages copies into
        /// the first chunk only, ahead of its whole records.
        /// </summary>
        private const ushort FirstEntryOffset = 7;

        private const ushort MaxFrameSize = 10;

        private const ushort MaxMessageSize = 1500;

        private const ushort MaxMessageDataSize = 1490;

        /// <summary>
        /// Serialize writes this as the first word of every outgoing frame.
        /// </summary>
        private const ushort HEADER = 0xE38C;


        /// <summary>
        /// All frames share a 6-byte start: the header word at 0, the message ID at 2 and the
        /// classifier at 4, each a UInt16 in BitConverter's host byte order.
        /// </summary>
        public const int USBTransportLayerHeaderOffset = 0;
        public const int USBTransportLayerHeaderLength = sizeof(ushort); //Stala dlugosic: first DataField tego protocolu to naglowek
        public const int USBTransportLayerMessageNumberOffset = USBTransportLayerHeaderOffset + USBTransportLayerHeaderLength;
        public const int USBTransportLayerMessageNumberLength = sizeof(ushort);//Stala dlugosc: 2 bajty
        public const int USBTransportLayerMessageTypeOffset = USBTransportLayerMessageNumberOffset + USBTransportLayerMessageNumberLength;
        public const int USBTransportLayerMessageTypeLength = sizeof(ushort);
        public const int USBTransportLayerChunkNumberOffset = USBTransportLayerMessageTypeOffset + USBTransportLayerMessageTypeLength;
        public const int USBTransportLayerChunkNumberLength = sizeof(ushort);
        /// <summary>
        /// The frame kinds diverge after the shared start. A Data frame puts its body length at 6,
        /// while Chunk, LastChunk and Ack frames put a chunk number at 6, and Chunk frames then put
        /// the length at 8.
        /// </summary>
        public const int USBTransportLayerMessageLengthOffsetData = USBTransportLayerChunkNumberOffset;
        public const int USBTransportLayerMessageLengthOffsetChunk = USBTransportLayerMessageLengthOffsetData + sizeof(ushort);
        /// <summary>
        /// Fixed part of a Data frame: 2+2+2+2 = 8 bytes before the body.
        /// </summary>
        public const int USBTransportLayerLengthDataOriginal = USBTransportLayerHeaderLength +
                                                               USBTransportLayerMessageNumberLength +
                                                               USBTransportLayerMessageTypeLength + sizeof(ushort);
        /// <summary>
        /// Fixed part of a Chunk or LastChunk frame is 10 bytes, because the chunk number sits
        /// before the length.
        /// </summary>
        public const int USBTransportLayerLengthChunkOriginal = USBTransportLayerHeaderLength +
                                                               USBTransportLayerMessageNumberLength +
                                                               USBTransportLayerMessageTypeLength + sizeof(ushort) +sizeof(ushort);
        /// <summary>
        /// An Ack frame is just the 6-byte start plus its chunk number, with no length or body.
        /// </summary>
        public const int USBTransportLayerLengthAck = 8;


        #endregion protocol constants


        /// <summary>
        /// Holds the body bytes gathered so far for one incoming message and the number of the last
        /// chunk accepted. The next chunk must exceed that number by exactly one.
        /// </summary>
        internal class MultiChunkStorage
        {
            public byte[] Data;
            public UInt16 LastChunkNumber;
        }
        /// <summary>
        /// Header attached to every received message. Its Token is always -1 and assignments to it
        /// are dropped.
        /// </summary>
        internal class AiOMessageHeader : IMessageHeader
        {
            public int Token { get => -1; set { } } //chwilowo bez tokenow , poki co protokol sie nie nadaje
        }

        #region COMMON
        /// <summary>
        /// Frames read from or written to the device. The constructor takes the header word and ID,
        /// and each subclass sets Classifier in its own constructor. Subclasses read only the
        /// fields that follow the shared 6-byte start.
        /// </summary>
        internal abstract class DeviceMessageBase
        {
            public UInt16 Header { get; }
            public UInt16 ID { get; }
            public AiOClassifier Classifier { get; protected set; }

            protected DeviceMessageBase(UInt16 header = 0, UInt16 id = 0)
            {
                Header = header;
                ID = id;
                
            }
 
            /// <summary>
            /// Size of the next field to read. The base reads 6 bytes, while each subclass returns
            /// 2 for the single UInt16 (length or chunk number) it reads first.
            /// </summary>
            public virtual int HeaderSize() => 6;
            public abstract void ReadMessage(IPort port, CancellationToken token);

            //Static method to encapsulate switching profiles reading
            public static AiOPort.DeviceMessageBase Read(IPort port, CancellationToken token)
            {
                // Reads the shared start, then picks the subclass by classifier and lets its
                // ReadMessage consume the rest of the frame from the same port. For known
                // classifiers this leaves the port at the start of the next frame.
                var buffer = new byte[6]; //6bajtow, czyli 3xshort [header, ID, Classifier]
                var br = port.Read(buffer, 0, buffer.Length, token);
                // One Read call must return the full count. A short read is not retried and ends
                // the frame with an IOException.
                if (br < buffer.Length) throw new IOException("Invalid IPort Read operation, empty read in DeviceMessageBase, " +
                                                               $"length: {br} should be: {buffer.Length}");


                var header = BitConverter.ToUInt16(buffer, 0);
                var iD = BitConverter.ToUInt16(buffer, 2);
                var classifier = (AiOClassifier)BitConverter.ToUInt16(buffer, 4);



                switch (classifier)

                {
                    case AiOClassifier.Data:
                        var dataMessage = new DeviceDataMessage(header, iD);
                        dataMessage.ReadMessage(port, token);
                        return dataMessage;

                    case AiOClassifier.Ack:
                        var ackMessage = new DeviceAckMessage(header, iD);
                        ackMessage.ReadMessage(port, token);
                        return ackMessage;
                    
                    case AiOClassifier.Chunk:
                        var chunckMessage = new DeviceChunckMessage(header, iD);
                        chunckMessage.ReadMessage(port, token);
                        return chunckMessage;

                    case AiOClassifier.LastChunk:
                        var lastChunkMess = new DeviceLastChunckMessage(header, iD);
                        lastChunkMess.ReadMessage(port, token);
                        return lastChunkMess;

                    // An unknown classifier leaves its remaining bytes unread and returns null,
                    // which DeviceMsgReadDoWorkInternal turns into an IOException.
                    default:
                        return null;

                }//swich 


            }//read
        }//declaration

        /// <summary>
        /// A whole message in one frame: a UInt16 body length followed by that many bytes. It is
        /// also the base for chunk frames, which reuse Body.
        /// </summary>
        internal class DeviceDataMessage : DeviceMessageBase
        {
           public byte[] Body { get; protected set; }
            
            private DeviceDataMessage(UInt16 header, UInt16 id, byte[] body) : base(header, id)
            {
                Body = body;
                Classifier = AiOClassifier.Data;
            }

            /// <summary>
            /// Used on the read path, where Body stays null until ReadMessage fills it. The (id,
            /// body) overload is for writing and leaves Header at 0, since Serialize writes HEADER
            /// itself.
            /// </summary>
            public DeviceDataMessage(UInt16 header, UInt16 id) : this(header, id, null)
            {
            }

            public DeviceDataMessage(UInt16 id, byte[] body) : this(0, id, body)
            {
            }

            public override int HeaderSize() => 2;

            public override void ReadMessage(IPort port, CancellationToken token)
            {
                //Odczyt dlugosci
                var buffer = new byte[HeaderSize()];
                var br = port.Read(buffer, 0, buffer.Length, token);
                if (br < buffer.Length) throw new IOException("Invalid IPort Read operation, empty read in DeviceDataMessage (Length field)!");
                var bodyLength = BitConverter.ToUInt16(buffer, 0);

                //Odczyt wiadomosci
                Body = new byte[bodyLength];
                // A length of 0 gives an empty Body and passes the check, because zero bytes are
                // expected.
                br = port.Read(Body, 0, bodyLength, token);
                if (br < Body.Length) throw new IOException("Invalid IPort Read operation, empty read in DeviceDataMessage (Body field)!");

            } //ReadMessage

        } //DeviceDataMessage

        /// <summary>
        /// A piece of a larger message made of a chunk number, then a body length, then the body.
        /// ReadMessage reads the fields in that order.
        /// </summary>
        internal class DeviceChunckMessage : DeviceDataMessage
        {
            public UInt16 ChunkNumber { get; protected set; }
            /// <summary>
            /// The base constructor runs first and sets Classifier to Data with a null Body, so
            /// both are overwritten here. DeviceLastChunckMessage then overwrites Classifier again.
            /// </summary>
            protected DeviceChunckMessage(UInt16 header, UInt16 id, UInt16 chunkNumber, byte[] chunkData)
                : base(header, id)
            {
                Classifier = AiOClassifier.Chunk;
                Body = chunkData;
                ChunkNumber = chunkNumber;
            }

            public DeviceChunckMessage(UInt16 header, UInt16 id) : this(header, id, 0, default(byte[])) { }
            public DeviceChunckMessage(UInt16 id, UInt16 chunkNumber, byte[] chunkData) : this(0, id, chunkNumber, chunkData) { }
            public override void ReadMessage(IPort port, CancellationToken token)
            {
                //Odczyt numeru chunka
                var buffer = new byte[HeaderSize()];
                var br = port.Read(buffer, 0, HeaderSize(), token);
                if (br < buffer.Length) throw new IOException("Invalid IPort Read operation, empty read in DeviceChunckMessage (ChunkNumber field)!");
                ChunkNumber = BitConverter.ToUInt16(buffer, 0);

                //Odczyt wiadomosci
                br = port.Read(buffer, 0, buffer.Length, token);
                if (br < buffer.Length) throw new IOException("Invalid IPort Read operation, empty read in DeviceDataMessage (Length field)!");
                // The 2-byte buffer that held the chunk number is reused for the length field,
                // which works because ChunkNumber has already been decoded from it.
                var bodyLength = BitConverter.ToUInt16(buffer, 0);

                //Odczyt wiadomosci
                Body = new byte[bodyLength];
                br = port.Read(Body, 0, bodyLength, token);
                if (br < Body.Length) throw new IOException("Invalid IPort Read operation, empty read in DeviceChunckMessage (Body field)!");
            }

            public override int HeaderSize() => 2;
        }

        /// <summary>
        /// Closes a chunked message. It reads exactly like a Chunk frame and differs only in
        /// Classifier. On reading, a chunk number of 0 marks a complete message sent in this single
        /// frame.
        /// </summary>
        internal class DeviceLastChunckMessage : DeviceChunckMessage
        {
            private DeviceLastChunckMessage(UInt16 header, UInt16 id, UInt16 chunkNumber, byte[] chunkData)
                : base(header, id, chunkNumber, chunkData)
            {
                Classifier = AiOClassifier.LastChunk;
            }

            public DeviceLastChunckMessage(UInt16 header, UInt16 id) : this(header, id, 0, default(byte[])) { }
            public DeviceLastChunckMessage(UInt16 id, UInt16 chunkNumber, byte[] chunkData) : this(0, id, chunkNumber, chunkData) { }
        }

        //aio->app wiadomosc potwierdzajaca odbior 
        internal class DeviceAckMessage : DeviceMessageBase
        {
            public UInt16 ChunkNumber { get; private set;}
            public DeviceAckMessage(UInt16 header, UInt16 id) : base(header, id)
            {
                Classifier = AiOClassifier.Ack;
            }

            /// <summary>
            /// Reads only the 2-byte chunk number that follows the shared start, which matches the
            /// 8-byte Ack layout.
            /// </summary>
            public override void ReadMessage(IPort port, CancellationToken token)
            {
                var buffer = new byte[HeaderSize()];
                var br = port.Read(buffer, 0, HeaderSize(), token);
                if (br < buffer.Length) throw new IOException("Invalid IPort Read operation, empty read in DeviceAckMessage (ChunkNumber field)!");
                ChunkNumber = BitConverter.ToUInt16(buffer, 0);
            }

            public override int HeaderSize() => 2;
        }


        #endregion COMMON

        /// <summary>
        /// Sets Timeout to 1000 and creates the empty reassembly map and the unsignalled Ack event.
        /// </summary>
        public AiOPort(ILogger<AiOPort> logger, IPort port, ISerializable serializer)
            : base(logger, port, serializer)
        {
            _fromDeviceMultiChunkMessages = new Dictionary<ushort, MultiChunkStorage>();
            Timeout = 1000;
            _chunkWaiter = new ManualResetEventSlim();
        }

        
        /// <summary>
        /// Only a SwitchModeOfOperationRequestMessage triggers this. The read loop's token source
        /// is cancelled, 200 ms pass, and then the method waits on DeviceMsgReadTask. Other
        /// messages go straight to writing.
        /// </summary>
        protected override async Task BeforeWrite(object message, int token)
        {
            if (message is AiOMessages.Common.Request.SwitchModeOfOperationRequestMessage)
            {
                ReadCancelationTokenSource.Cancel();

                var delay = 200;
                await Task.Delay(delay);

                try
                {
                    // The wait uses the already cancelled token, so it can end in
                    // OperationCanceledException. That exception and ObjectDisposedException are
                    // only logged as warnings, and the write goes ahead.
                    DeviceMsgReadTask.Wait(ReadCancelationTokenSource.Token);
                }
                catch (ObjectDisposedException e)
                {
                    Logger.LogWarning("{@ContextData}", NewContextData(new { message, token, PendingRequests, delay}, logExceptionData: LogHelper.GetLogError(e)));
                }
                catch (OperationCanceledException e)
                {
                    Logger.LogWarning("{@ContextData}", NewContextData(new { message, token, PendingRequests, delay}, logExceptionData: LogHelper.GetLogError(e)));
                }
            }

        }


        /// <summary>
        /// Serializes the message, turns it into frames with the current _messageIdCounter and then
        /// advances the counter, so all frames of one message share one ID. Any failure, including
        /// a zero record size in CreateWriteMessages, is logged and reported through OnError, and
        /// the method returns null instead of a queue.
        /// </summary>
        protected override Queue<IWritePacket> BuildDeviceMessages(object message, int token)
        {
            try
            {
                Logger.LogDebug("Building incoming message.");
                var aiOMessageData = Serializer.Serialize(message); //uwaga - nie ma tu tokena :( 

                Logger.LogDebug("The messages serialized.");
                var res = CreateWriteMessages(aiOMessageData);
                _messageIdCounter++;
                Logger.LogDebug($"Number of device messages to write: {res.Count}."	);
                // The counter wraps before it can hold 65535. A message sent with ID 65534 moves
                // it to 65535, which is reset at once to 0, so 65535 is never used as an ID.
                if (_messageIdCounter == 65535) _messageIdCounter = 0;
                return res;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "failed in sending msgs task. {@ContextData}", NewContextData( new { message, token},logExceptionData:LogHelper.GetLogError(ex)));
                OnError(ex);
                return null;
            }
            finally
            {
                Logger.LogDebug("Finished building incoming message.");
            }
        }


        protected override void DeviceMsgWriteDoWorkInternal(IWritePacket packet, CancellationToken token)
        {
            DeviceMsgWritePacket(packet, token);
        }

        /// <summary>
        /// Reads and handles exactly one frame per call. Data bodies are deserialized at once, Acks
        /// release the writer, and Chunk and LastChunk frames are joined per message ID. An
        /// out-of-order chunk number throws and leaves the partial entry in the map.
        /// </summary>
        protected override void DeviceMsgReadDoWorkInternal(CancellationToken token)
        {
            //DEviceMessageBase - miedzy nimi jest relacja dziedziczenia 
            var deviceMessage = DeviceMessageBase.Read(Port, token); //czyta wiadomosc z portu
            if (deviceMessage == null) throw new IOException("Read operation failed, empty deviceMessage");

            switch (deviceMessage.Classifier)
            {
                case AiOClassifier.Data:
                    DeserializeAndEnqueue((deviceMessage as DeviceDataMessage)?.Body);
                    break;
                case AiOClassifier.Ack: //AiO Tencha do ack`a ustawia eventa na MRE
                    // Releases DeviceMsgWritePacket, which is waiting after writing a chunk.
                    _chunkWaiter.Set();
                    break;
                case AiOClassifier.Chunk: //chunki w Devicie
                    #region Chunk
                    var chunckMess = (deviceMessage as DeviceChunckMessage);
                    // A known ID must get the next number in sequence. For example, with
                    // LastChunkNumber 2 only chunk 3 is accepted, and any other value throws.
                    if (_fromDeviceMultiChunkMessages.ContainsKey(chunckMess.ID))
                    {
                        if (chunckMess.ChunkNumber != _fromDeviceMultiChunkMessages[chunckMess.ID].LastChunkNumber + 1)
                            throw new Exception("Invalid chunk number");
                        var multiChunkData = _fromDeviceMultiChunkMessages[chunckMess.ID];
                        multiChunkData.LastChunkNumber++;

                        AppendArray(ref multiChunkData.Data, chunckMess.Body);

                        // The entry is taken out and put back under the same ID. It is the same
                        // storage object whose Data and LastChunkNumber were just updated.
                        _fromDeviceMultiChunkMessages.Remove(chunckMess.ID);
                        _fromDeviceMultiChunkMessages.Add(chunckMess.ID, multiChunkData);
                    }
                    else
                    {
                        // A new ID must start with chunk 1, and its body array becomes the initial
                        // Data.
                        if (chunckMess.ChunkNumber != 1)
                            throw new Exception("Invalid chunk number");

                        var storage = new MultiChunkStorage
                        {
                            LastChunkNumber = 1,
                            Data = chunckMess.Body
                        };
                        _fromDeviceMultiChunkMessages.Add(chunckMess.ID, storage);
                    }
                    break;
                #endregion Chunk
                case AiOClassifier.LastChunk: //ostatni fragment wiadomosci Device
                    #region LastChunk
                    var lastChunckMess = deviceMessage as DeviceLastChunckMessage;
                    // Chunk number 0 means the whole message came in this one frame, so it is
                    // deserialized without touching the map.
                    if (lastChunckMess.ChunkNumber == 0)
                    {
                        //final message 
                        DeserializeAndEnqueue(lastChunckMess.Body);
                    }
                    else //last chunk
                    {
                        // Final piece of a stored message. After the sequence check its body is
                        // appended and the joined bytes are deserialized, and the entry is
                        // removed. For example, Chunk 1, Chunk 2 and LastChunk 3 of 1400, 1500 and
                        // 100 bytes yield one 3000-byte body.
                        if (_fromDeviceMultiChunkMessages.ContainsKey(lastChunckMess.ID))
                        {
                            if (lastChunckMess.ChunkNumber != _fromDeviceMultiChunkMessages[lastChunckMess.ID].LastChunkNumber + 1)
                                throw new Exception("Invalid chunk number");
                            var multiChunkData = _fromDeviceMultiChunkMessages[lastChunckMess.ID];
                            AppendArray(ref multiChunkData.Data, lastChunckMess.Body);
                            DeserializeAndEnqueue(multiChunkData.Data);
                            _fromDeviceMultiChunkMessages.Remove(lastChunckMess.ID);
                        }
                        else
                        {
                            // A LastChunk with no stored entry must be chunk 1, and it is then
                            // treated as a message of one piece.
                            if (lastChunckMess.ChunkNumber != 1)
                                throw new Exception("Invalid chunk number");

                            DeserializeAndEnqueue(lastChunckMess.Body);
                        }
                    }
                    break;
                #endregion LastChunk

                default:
                    throw new IOException("Invalid classifier, unable to deserialize message.");
            }
        }

        /// <summary>
        /// Writes a packet to the port. A chunk group is sent frame by frame, blocking after each
        /// frame until the read loop signals an Ack. Any other packet is written in one call
        /// without waiting. Only an exact AiOChunkWritePacket takes the chunked path.
        /// </summary>
        private void DeviceMsgWritePacket(IWritePacket packet, CancellationToken token)
        {
            if (packet.GetType() == typeof(AiOChunkWritePacket))
            {
                var actualPacket = (AiOChunkWritePacket)packet;
                foreach (var chunkWritePacket in actualPacket.ChunkWritePacket)
                {
                    Port.Write(chunkWritePacket.BodyArray, 0, chunkWritePacket.BodyArray.Length, token);
                    // The wait has no timeout and ends only on the event or the token. The event
                    // is then reset, so the next chunk needs a fresh Ack.
                    _chunkWaiter.Wait(token);
                    _chunkWaiter.Reset();
                }
            }
            else
            {
                 
                Port.Write(packet.BodyArray, 0, packet.BodyArray.Length, token);                  
            }
        }

        /// <summary>
        /// Deserializes one complete body, queues it with a fresh AiOMessageHeader and sets
        /// MsgReceivedMre to signal that a received message is waiting.
        /// </summary>
        private void DeserializeAndEnqueue(byte[] body)
        {
            var deserializedMessage = Serializer.Deserialize(body);
            ReceivedMsgsQueue.Enqueue(new SimpleProtocolBase.ReceiveStackElement(new AiOMessageHeader(), deserializedMessage));
            MsgReceivedMre.Set();
        }

        /// <summary>
        /// Splits a serialized message into frames. Up to 1526 bytes fit in one Data frame. Larger
        /// messages become Chunk frames numbered from 1, the last one a LastChunk, all grouped into
        /// one AiOChunkWritePacket. The first chunk carries the 7 leading bytes plus up to 1483
        /// bytes of whole records. For example, with 100-byte records and 3007 bytes, chunk 1 holds
        /// 7+1400, chunk 2 holds 1500 and LastChunk 3 holds 100.
        /// </summary>
        private Queue<IWritePacket> CreateWriteMessages(byte[] aiOMessageData)
        {
            var chunkMaxLength = (int)AioMaxChunkSize - USBTransportLayerLengthChunkOriginal;
            UInt16 dataChunkNumber = 1;

            var dataQueue = new Queue<IWritePacket>();

            //chunki sa robione tylko dla wiadomosci ktore przekroczyly maksymalny rozmiar wiadomosci
            if (aiOMessageData.Length <= chunkMaxLength)
            {
                dataQueue.Enqueue(Serialize(new AiOPort.DeviceDataMessage(_messageIdCounter, aiOMessageData)));
                return dataQueue;
            }


            var totalLength = 0;

            //przeznaczony na nowa tablice bajtow
            var messageToWrite = new byte[chunkMaxLength];

            Array.Copy(aiOMessageData, totalLength, messageToWrite, 0,
                   FirstEntryOffset); //pierwsze 7 bajtow to stale informacji o naglowku,typie odpowiedzi i liczbie chunkow
            totalLength += FirstEntryOffset;

            // The first chunk's room starts at 1490 and drops below by the 7 leading bytes, to
            // 1483.
            int bytesToSidePerFragmentCount = MaxMessageDataSize;
           
            //rozmiar info w 2 bajtach przed rozmiarem wiadomosci
            var messageSizeInfoSize = BitConverter.ToUInt16(aiOMessageData, 5);

            // messageSizeInfoSize, read from bytes 5 and 6, is the record length that chunk bodies
            // are cut to. A value of 0 makes the division below throw DivideByZeroException.
            var chunksList = new List<IWritePacket>();
            do
            {
                int j;
                var remainingLength = aiOMessageData.Length - totalLength;
                if (totalLength > FirstEntryOffset)
                {
                    j = 0;
                    // Later chunks take up to 1526 bytes and are then cut back to a whole number
                    // of records. If the remaining bytes are fewer than one record, they are
                    // copied as they are.
                    bytesToSidePerFragmentCount = remainingLength > chunkMaxLength ? chunkMaxLength : remainingLength;
                    messageToWrite = new byte[bytesToSidePerFragmentCount];
                }
                else
                {
                    // This branch runs only on the first pass, where totalLength is exactly 7. The
                    // records are copied in after the leading bytes, at index 7.
                    bytesToSidePerFragmentCount -= FirstEntryOffset;
                    j = FirstEntryOffset;
                }

                var messagesCount = bytesToSidePerFragmentCount / messageSizeInfoSize;
                // If one record is longer than the room, messagesCount is 0 and the whole room is
                // filled with unaligned bytes, so every pass copies at least one byte and the loop
                // advances.
                var bytesToSideCount = messagesCount > 0 ? messagesCount * messageSizeInfoSize : bytesToSidePerFragmentCount;

                // On the first pass the array keeps its 7 leading bytes and is resized to fit the
                // records after them. Later arrays hold records only.
                if (totalLength == FirstEntryOffset)
                    Array.Resize(ref messageToWrite, bytesToSideCount + FirstEntryOffset);
                else
                    Array.Resize(ref messageToWrite, bytesToSideCount);

                Array.Copy(aiOMessageData, totalLength, messageToWrite, j, bytesToSideCount);
                totalLength += bytesToSideCount;

                AiOWritePacket chunkPacket;
                // The frame that reaches the end of the data becomes the LastChunk.
                // dataChunkNumber is incremented after use, so the numbering runs 1, 2, 3 and so
                // on.
                if (totalLength >= aiOMessageData.Length)
                {
                    chunkPacket = Serialize(new AiOPort.DeviceLastChunckMessage(_messageIdCounter, dataChunkNumber++, messageToWrite));
                }
                else
                {
                    chunkPacket = Serialize(new AiOPort.DeviceChunckMessage(_messageIdCounter, dataChunkNumber++,
                        messageToWrite));
                }
                chunksList.Add(chunkPacket);
            } while (totalLength < aiOMessageData.Length);

            // All chunks go into one queue element, so DeviceMsgWritePacket sends them in order
            // with an Ack wait between each.
            var chunkMessage = new AiOChunkWritePacket(chunksList);
            dataQueue.Enqueue(chunkMessage);
          
            return dataQueue;
        }

        /// <summary>
        /// Lays out one frame. It allocates the fixed part plus the body by classifier and writes
        /// HEADER, ID and classifier at 0, 2 and 4, then either the chunk number and length or the
        /// length alone. For example, a Data frame with a 5-byte body is 13 bytes, with the length
        /// at 6 and the body from 8. A Chunk frame with the same body is 15 bytes, with the chunk
        /// number at 6, the length at 8 and the body from 10.
        /// </summary>
        private AiOWritePacket Serialize(DeviceMessageBase deviceMessage)
        {
            byte[] message;
            switch (deviceMessage.Classifier)
            {
                case AiOClassifier.Data:
                    message = new byte[USBTransportLayerLengthDataOriginal + ((DeviceDataMessage)deviceMessage).Body.Length];
                    break;
                case AiOClassifier.Chunk:
                    message = new byte[USBTransportLayerLengthChunkOriginal + ((DeviceChunckMessage)deviceMessage).Body.Length];
                    break;
                case AiOClassifier.LastChunk:
                    message = new byte[USBTransportLayerLengthChunkOriginal + ((DeviceLastChunckMessage)deviceMessage).Body.Length];
                    break;
                case AiOClassifier.Ack:
                    message = new byte[USBTransportLayerLengthAck];
                    break;
                default:
                    throw new Exception("Invalid Classifier type!");
            }

            Array.Copy(BitConverter.GetBytes(HEADER), 0, message, USBTransportLayerHeaderOffset, USBTransportLayerHeaderLength);
            Array.Copy(BitConverter.GetBytes(deviceMessage.ID), 0, message, USBTransportLayerMessageNumberOffset, USBTransportLayerMessageNumberLength);
            Array.Copy(BitConverter.GetBytes(Convert.ToUInt16(deviceMessage.Classifier)), 0, message, USBTransportLayerMessageTypeOffset, USBTransportLayerMessageTypeLength);

            // Width of the length field: 8 - 6 = 2 bytes.
            var size = USBTransportLayerMessageLengthOffsetChunk - USBTransportLayerMessageLengthOffsetData;
            if (deviceMessage.Classifier == AiOClassifier.Chunk || deviceMessage.Classifier == AiOClassifier.LastChunk || deviceMessage.Classifier == AiOClassifier.Ack)
            {
                UInt16 chunkNumber = 0;
                // Exact type checks decide where the chunk number comes from.
                // DeviceLastChunckMessage inherits ChunkNumber from the chunk class.
                if (deviceMessage.GetType() == typeof(DeviceAckMessage))
                    chunkNumber = ((DeviceAckMessage)deviceMessage).ChunkNumber;
                else if (deviceMessage.GetType() == typeof(DeviceChunckMessage))
                    chunkNumber = ((DeviceChunckMessage)deviceMessage).ChunkNumber;
                else if (deviceMessage.GetType() == typeof(DeviceLastChunckMessage))
                    chunkNumber = ((DeviceLastChunckMessage)deviceMessage).ChunkNumber;
                Array.Copy(BitConverter.GetBytes(chunkNumber), 0, message, USBTransportLayerChunkNumberOffset, USBTransportLayerChunkNumberLength);
                if (deviceMessage.Classifier != AiOClassifier.Ack)
                {
                    // The cast to DeviceChunckMessage also covers LastChunk frames, which derive
                    // from it. Bodies built by CreateWriteMessages are at most 1526 bytes, so the
                    // UInt16 length holds them in full.
                    var bodyLength = BitConverter.GetBytes((UInt16)(((DeviceChunckMessage)deviceMessage).Body.Length));
                    Array.Copy(bodyLength, 0, message, USBTransportLayerMessageLengthOffsetChunk, size);

                    Array.Copy(((DeviceChunckMessage)deviceMessage).Body, 0, message, USBTransportLayerMessageLengthOffsetChunk + size,
                    ((DeviceChunckMessage)deviceMessage).Body.Length);
                }
            }
            else if (deviceMessage.Classifier == AiOClassifier.Data)
            {
                if (!(deviceMessage is DeviceDataMessage dataMessage)) throw new Exception("Invalid message type! Unable cast message to DeviceDataMessage.");
                var bodyLength = BitConverter.GetBytes((UInt16)(dataMessage.Body.Length));
                Array.Copy(bodyLength, 0, message, USBTransportLayerMessageLengthOffsetData, size);

                Array.Copy(dataMessage.Body, 0, message, USBTransportLayerMessageLengthOffsetData + size,
                    dataMessage.Body.Length);
            }
            return new AiOWritePacket(message);
        }

        /// <summary>
        /// Array.Resize replaces the array, so the ref parameter is what makes the caller's field,
        /// here MultiChunkStorage.Data, point at the grown copy. The new bytes go after the old
        /// ones, so 1400 + 1500 bytes gives a 2900-byte array.
        /// </summary>
        private static void AppendArray(ref byte[] originalArray, byte[] appendedArray)
        {
            var length = originalArray.Length;
            Array.Resize(ref originalArray, length + appendedArray.Length);
            Array.Copy(appendedArray, 0, originalArray, length, appendedArray.Length);
        }
    } //class
} //ns
