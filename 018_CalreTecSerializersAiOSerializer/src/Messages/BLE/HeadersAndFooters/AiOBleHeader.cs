/*
 * Defines the frame pieces around BLE messages: a footer holding a 16-bit CRC, and three headers
 * sharing a base that carries a fixed stamp, a message number and a message ID. Request headers
 * normally take their number from a static counter that rises by one per construction.
 * Notification and response headers take the number they are given, and response headers also
 * record which request they answer and its status. Each piece is registered under its own BLE ID
 * and exported through both BLE interfaces, and Token always reads -1 and discards writes.
 */
using System.Composition;
using System.Xml.Serialization;
using CalreTec.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOBleEnums;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.HeadersAndFooters {
    /// <summary>
    /// A footer for BLE messages
    /// </summary>
    [ExportAiOMessageType((ushort) AiOMessageIDType.BLE_MessageFooter, typeof (AiOBleMessageFooter))]
    [AiOSerializerMessage(AiOMessageIDType.BLE_MessageFooter)]
    [Export(typeof(IAiOMessageTypeInit_BLE))]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    public class AiOBleMessageFooter : AiOMessage, IMessageHeader, IAiOMessageTypeMTX_BLE, IAiOMessageTypeInit_BLE {
        public AiOBleMessageFooter() {
        }

        /// <summary>
        /// Stores the given checksum as the only wire parameter.
        /// </summary>
        public AiOBleMessageFooter(ushort cRc) {
            this.CRC = cRc;
        }

        [CommParameter(0)]
        public ushort CRC;
        public int Token { get { return -1; } set { } }
    }

    /// <summary>
    /// A header for BLE messages
    /// </summary>
    public abstract class AiOBleMessageHeaderBase : AiOMessage, IMessageHeader, IAiOMessageTypeMTX_BLE, IAiOMessageTypeInit_BLE {
        /// <summary>
        /// Every header built through the chaining constructors writes this value to HeaderStamp.
        /// The parameterless constructor does not chain, so it leaves HeaderStamp at 0.
        /// </summary>
        public const ushort Stamp = 0xEA5D;
        public int Token { get { return -1; } set { } }

        [CommParameter(0)]
        public readonly ushort HeaderStamp;

        [CommParameter(1)]
        public readonly ushort MessageNumber;

        [CommParameter(2)]
        public readonly ushort MessageID;

        /// <summary>
        /// One counter shared by every header type and never reset here. As a ushort in the default
        /// unchecked context, incrementing past 65535 wraps it to 0.
        /// </summary>
        protected static ushort RunningMessageNumber = 0;

        protected AiOBleMessageHeaderBase() {
        }

        /// <summary>
        /// Chains to the private constructor first, so the stamp and, when requested, the next
        /// running number are set before MessageID. With increaseRunningMessageNumber false,
        /// MessageNumber stays 0.
        /// </summary>
        protected AiOBleMessageHeaderBase(ushort messageId, bool increaseRunningMessageNumber = true)
            : this(increaseRunningMessageNumber) {
            this.MessageID = messageId;
        }

        /// <summary>
        /// Passes false, so the shared counter is left untouched and the caller's number is used.
        /// For example, building a header numbered 7 leaves RunningMessageNumber as it was.
        /// </summary>
        protected AiOBleMessageHeaderBase(ushort messageNumber, ushort messageId): this(false) {
            this.MessageNumber = messageNumber;
            this.MessageID = messageId;
        }

        private AiOBleMessageHeaderBase(bool increaseRunningMessageNumber = true) {
            this.HeaderStamp = Stamp;
            if (increaseRunningMessageNumber) {
                // Increments before assigning, so the first numbered header gets 1, the next 2,
                // and so on.
                RunningMessageNumber++;
                this.MessageNumber = RunningMessageNumber;
            }
        }
    }

    [ExportAiOMessageType((ushort)AiOMessageIDType.BLE_MessageNotificationHeader, typeof(AiOBleMessageNotificationHeader))]
    [AiOSerializerMessage(AiOMessageIDType.BLE_MessageNotificationHeader)]
    [Export(typeof(IAiOMessageTypeInit_BLE))]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    public class AiOBleMessageNotificationHeader : AiOBleMessageHeaderBase {
        public AiOBleMessageNotificationHeader() {
        }

        public AiOBleMessageNotificationHeader(ushort messageNumber, ushort messageId)
            : base(messageNumber, messageId) {
        }
    }

    [ExportAiOMessageType((ushort)AiOMessageIDType.BLE_MessageRequestHeader, typeof(AiOBleMessageRequestHeader))]
    [AiOSerializerMessage(AiOMessageIDType.BLE_MessageRequestHeader)]
    [Export(typeof(IAiOMessageTypeInit_BLE))]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    public class AiOBleMessageRequestHeader : AiOBleMessageHeaderBase {
        public AiOBleMessageRequestHeader() {
        }

        public AiOBleMessageRequestHeader(ushort messageId, bool increaseRunningMessageNumber = true)
            : base(messageId, increaseRunningMessageNumber) {
        }
    }

    [ExportAiOMessageType((ushort)AiOMessageIDType.BLE_MessageResponseHeader, typeof(AiOBleMessageResponseHeader))]
    [AiOSerializerMessage(AiOMessageIDType.BLE_MessageResponseHeader)]
    [Export(typeof(IAiOMessageTypeInit_BLE))]
    [Export(typeof(IAiOMessageTypeMTX_BLE))]
    public class AiOBleMessageResponseHeader : AiOBleMessageHeaderBase {
        /// <summary>
        /// Response-only fields follow the base header's three, at wire positions 3 and 4.
        /// </summary>
        [CommParameter(3)]
        public readonly ushort CorrespondingRequestNumber;

        [CommParameter(4)]
        public readonly AiOBleRequestStatusType LastRequestStatus;

        public AiOBleMessageResponseHeader() {
        }

        public AiOBleMessageResponseHeader(ushort messageNumber, ushort messageId, ushort correspondingRequestNumber, ushort lastRequestStatus)
            : base(messageNumber, messageId) {
            this.CorrespondingRequestNumber = correspondingRequestNumber;
            // The cast does no range check, so a status number with no matching enum member is
            // kept as is.
            this.LastRequestStatus = (AiOBleRequestStatusType) lastRequestStatus;
        }
    }
}
