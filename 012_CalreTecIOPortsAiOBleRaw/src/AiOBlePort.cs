/*
 * Frames serialized messages for a BLE link as header, body and CRC-16 footer, and parses incoming
 * frames back into typed headers and deserialized messages. On write, BuildDeviceMessages splits
 * the serializer output into a two-byte message ID and a body, builds a request header from the ID
 * and a CRC footer, and queues one AiOBleWritePacket. DeviceMsgWriteDoWorkInternal later joins
 * that packet's arrays and writes them to the port. On read, DeviceMsgReadDoWorkInternal finds the
 * two-byte stamp, reads header, body and footer, checks the CRC, deserializes the ID plus body,
 * then queues the result and signals MsgReceivedMre.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Cryptography.CRC;
using CalreTec.IO.Ports.ISP;
using CalreTec.Logging.ContextData;
using CalreTec.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOBleEnums;
using CalreTec.Serializers.AiOSerializer.Messages.BLE;
using CalreTec.Serializers.AiOSerializer.Messages.BLE.HeadersAndFooters;
using Microsoft.Extensions.Logging;

namespace CalreTec.IO.Ports.AiOBleRaw
{
    public class AiOBlePort : SimpleProtocolBase
    {
        public AiOBlePort(ILogger<AiOBlePort> logger, IPort port, ISerializable serializer) : base(logger, port, serializer)
        {
        }

        /// <summary>
        /// Returns an already completed task, so the write pipeline is not delayed here.
        /// </summary>
        protected override async Task BeforeWrite(object message, int token)
        {
            //Place any code here that needs to be executed before writing to the device
            await Task.FromResult(0);
        }

        protected override Queue<IWritePacket> BuildDeviceMessages(object message, int token)
        {
            try
            {
                var writeCommands = new Queue<IWritePacket>();

                // The serializer output must start with the message ID as a ushort, followed by
                // the body; with fewer than two bytes, ToUInt16 throws and the catch below handles
                // it.
                var messageBytes = Serializer.Serialize(message);

                /*MESSAGE STRUCTURE
                 * [HEADER][BODY][FOOTER]
                 */

                //Split messageBytes data to get MsgID and Body
                var messageId = BitConverter.ToUInt16(messageBytes, 0);
                // Example: 5 serialized bytes give an ID from bytes 0-1 and a 3-byte body from
                // bytes 2-4.
                var bodyArr = new byte[messageBytes.Length - 2];
                Buffer.BlockCopy(messageBytes, 2, bodyArr, 0, messageBytes.Length - 2);

                //Build Header array
                var aiObMsgReqHeader = new AiOBleMessageRequestHeader(messageId, true);
                var headerArr = Serializer.Serialize(aiObMsgReqHeader);

                //Build Footer array
                var htArr = new byte[headerArr.Length + bodyArr.Length];
                Buffer.BlockCopy(headerArr, 0, htArr, 0, headerArr.Length);
                // A message with only an ID gives an empty body, so the CRC then covers the header
                // alone.
                if (bodyArr.Length > 0)
                {
                    Buffer.BlockCopy(bodyArr, 0, htArr, headerArr.Length, bodyArr.Length);
                }
                // The CRC covers the header and body bytes but not the footer; CheckCrcValidity
                // checks the same span on receive.
                var crc16 = CRC.CalculateCRC16(htArr);
                var aiObMsgFooter = new AiOBleMessageFooter(crc16);
                var footerArr = Serializer.Serialize(aiObMsgFooter);

                // Each message becomes exactly one packet, so on success the queue holds one
                // entry.
                writeCommands.Enqueue(new AiOBleWritePacket(headerArr, bodyArr, footerArr));

                return writeCommands;
            }
            catch (Exception e)
            {
                // Any failure is logged with the message and token and raised through OnError, and
                // null is returned instead of a queue.
                Logger.LogError(e, "{@ContextData}", NewContextData(new { message, token }, logError: e.GetLogError()));
                OnError(e);
                return null;
            }
        }

        protected override void DeviceMsgWriteDoWorkInternal(IWritePacket packet, CancellationToken token)
        {
            // The packet is expected to be the AiOBleWritePacket built by BuildDeviceMessages; any
            // other type leaves data null and the next line throws.
            var data = (packet as AiOBleWritePacket);

            //Combine arrays
            var arr = new byte[data.HeaderArray.Length + data.BodyArray.Length + data.FooterArray.Length];
            Buffer.BlockCopy(data.HeaderArray, 0, arr, 0, data.HeaderArray.Length);
            Buffer.BlockCopy(data.BodyArray, 0, arr, data.HeaderArray.Length, data.BodyArray.Length);
            Buffer.BlockCopy(data.FooterArray, 0, arr, data.HeaderArray.Length + data.BodyArray.Length, data.FooterArray.Length);

            // The whole frame goes out in one Write call, in header, body, footer order.
            Port.Write(arr, 0, arr.Length, token);
        }

        protected override void DeviceMsgReadDoWorkInternal(CancellationToken token)
        {
            // A null result means the stamp bytes did not match; nothing is queued, and the next
            // call reads on from the next unread byte.
            var header = ReadHeader(token);

            if (header == null) return;

            //Read the rest of the bytes
            var headerId = (AiOBleMessageHeaderBase)header;
            // The body length comes from the serializer's size for this message ID, not from a
            // header field.
            var bodyArr = ReadBody(token, headerId.MessageID);

            var footer = (AiOBleMessageFooter)ReadFooter(token);

            //Validate CRC
            var headerArr = Serializer.Serialize(headerId);
            // On a mismatch, the IOException stops the message before it is deserialized or
            // queued.
            if (CheckCrcValidity(headerArr, bodyArr, footer.CRC) == false)
                throw new IOException("CRC is not valid for this response/notification message");

            // This rebuilds the ID-then-body layout that BuildDeviceMessages split apart, so
            // Deserialize gets the format that Serialize produces.
            var messageIdBytes = BitConverter.GetBytes(headerId.MessageID);
            var data = new byte[messageIdBytes.Length + bodyArr.Length];
            Buffer.BlockCopy(messageIdBytes, 0, data, 0, messageIdBytes.Length);
            Buffer.BlockCopy(bodyArr, 0, data, messageIdBytes.Length, bodyArr.Length);
            var result = Serializer.Deserialize(data);

            // The entry is queued before the event is set, so a waiter woken by MsgReceivedMre
            // finds it.
            ReceivedMsgsQueue.Enqueue(new ReceiveStackElement(headerId, result));
            MsgReceivedMre.Set();
        }

        #region Read actions
        private IMessageHeader ReadHeader(CancellationToken token)
        {
            //Check for header Stamp First
            if (!CheckIfHeaderStamp(token))
                return null;

            // After the stamp come four bytes: the ID in bytes 0-1 and a type word in bytes 2-3.
            var buf = new byte[4];
            var validLen = Port.Read(buf, 0, buf.Length, token);
            if (validLen < buf.Length) throw new IOException($"Invalid IPort Read operation, empty read for the message Number and ID Header, length: {validLen} should be: {buf.Length}");

            var id = BitConverter.ToUInt16(buf, 0);

            var bleMsgTypeInt = BitConverter.ToUInt16(buf, 2);
            // The high byte of the type word selects the message type. Example: 0x0200 gives
            // (0x0200 & 0xFF00) >> 8 = 2.
            var bleMsgType = (byte)((bleMsgTypeInt & 0xFF00) >> 8);
            IMessageHeader result;
            switch ((AiOBleMessageType)bleMsgType)
            {
                // Only Response and Notification are accepted; Request throws IOException and
                // unknown values throw NotSupportedException, and both leave
                // DeviceMsgReadDoWorkInternal.
                case AiOBleMessageType.Request:
                    throw new IOException();
                case AiOBleMessageType.Response:
                    // Responses carry four more header bytes, a data length and a request-ID
                    // length, as two ushorts; notifications carry none.
                    var respBuff = new byte[4];
                    var respLen = Port.Read(respBuff, 0, respBuff.Length, token);
                    if (respLen < respBuff.Length) throw new IOException($"Invalid IPort Read operation, empty read for the Response message Header, length: {respLen} should be: {respBuff.Length}");

                    var respDataLen = BitConverter.ToUInt16(respBuff, 0);
                    var respReqIdLen = BitConverter.ToUInt16(respBuff, 2);

                    result = new AiOBleMessageResponseHeader(id, bleMsgTypeInt, respDataLen, respReqIdLen);
                    break;
                case AiOBleMessageType.Notification:
                    result = new AiOBleMessageNotificationHeader(id, bleMsgTypeInt);
                    break;
                default:
                    throw new NotSupportedException();
            }

            return result;
        }

        private byte[] ReadBody(CancellationToken token, ushort msgId)
        {
            var bodySize = Serializer.GetObjectSize(msgId);
            var bodyArr = new byte[bodySize];
            var validLen = Port.Read(bodyArr, 0, bodySize, token);
            // A short read throws rather than retrying, so a partial frame ends the read.
            if (validLen < bodyArr.Length) throw new IOException("Invalid IPort Read operation, empty read in the Body field!");
            return bodyArr;
        }

        private IMessageHeader ReadFooter(CancellationToken token)
        {
            // The footer is exactly two bytes holding the CRC-16.
            var buf = new byte[2];
            var validLen = Port.Read(buf, 0, buf.Length, token);
            if (validLen < buf.Length) throw new IOException($"Invalid IPort Read operation, empty read for the message Footer (CRC), length: {validLen} should be: {buf.Length}");

            var crc16 = BitConverter.ToUInt16(buf, 0);

            return new AiOBleMessageFooter(crc16);
        }
        #endregion

        private bool CheckIfHeaderStamp(CancellationToken token)
        {
            //Read first Header Stamp Byte
            var buf = new byte[1];
            // The count returned by Read is ignored; if nothing is read, the zeroed buffer fails
            // the 0x5D test and false is returned.
            Port.Read(buf, 0, buf.Length, token);
            if (buf[0] != 0x5D) return false;

            //Read second Header Stamp Byte
            buf = new byte[1];
            Port.Read(buf, 0, buf.Length, token);
            if (buf[0] != 0xEA) return false;

            return true;
        }

        /// <summary>
        /// Recomputes the CRC-16 over header then body and compares it with the received footer
        /// value.
        /// </summary>
        private static bool CheckCrcValidity(byte[] headerArr, byte[] bodyArr, ushort crc)
        {
            var data = new byte[headerArr.Length + bodyArr.Length];
            Buffer.BlockCopy(headerArr, 0, data, 0, headerArr.Length);
            Buffer.BlockCopy(bodyArr, 0, data, headerArr.Length, bodyArr.Length);

            var calculatedCrc = CRC.CalculateCRC16(data);

            if (calculatedCrc == crc)
                return true;
            return false;
        }
    }
}
