/*
 * Declares the base classes that every request and reply derives from, the device information
 * request, and the header sent before each message body. Headers take their MessageNumber from a
 * static counter shared by all instances.
 */
using System;
using System.Composition;
using CalreTec.Serialization;
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;

namespace CalreTec.IO.Ports.SP
{
    #region Protocol's packets
    [Export(typeof(IWireType))]
    [ExportWireType(41, typeof(SPMsgBase))]
    [Serializable]
    public class SPMsgBase : IWireType
    {
    }

    [Export(typeof(IWireType))]
    [ExportWireType(42, typeof(SPMsgErrorable))]
    [Serializable]
    public class SPMsgErrorable : SPMsgBase
    {

        [ProtoBufStyleElement(0)]
        public string ErrorInfo;
    }

    [Export(typeof(IWireType))]
    [ExportWireType(133, typeof(GetDeviceInformationRequest))]
    public class GetDeviceInformationRequest: SPMsgBase
    {
    }
    #endregion

    [Export(typeof(IWireType))]
    [ExportWireType(22, typeof(SPM_Header))]
    public class SPM_Header : IMessageHeader, IWireType
    {
        public int Token
        {
            get { return _token; }
            set { _token = value; }
        }

        /// <summary>
        /// Shared by every header in the process; only New advances it, so headers built by
        /// serializers or by SizeOf reuse the last number issued.
        /// </summary>
        private static int _staticMessageNumber;

        /// <summary>
        /// Element numbers, not declaration order, fix the wire order: Header, MessageNumber,
        /// MessageLength, CRC, then the token.
        /// </summary>
        [ProtoBufStyleElement(0)]
        public readonly int Header = 0xda14;
        [ProtoBufStyleElement(4)]
        private int _token;
        [ProtoBufStyleElement(3)]
        public int CRC;
        [ProtoBufStyleElement(2)]
        public int MessageLength;
        [ProtoBufStyleElement(1)]
        public int MessageNumber;

        public SPM_Header() // left for serializers
        {
            MessageNumber = _staticMessageNumber;
        }

        internal SPM_Header(bool increaseStaticMessageNumber) : this()
        {
            if (increaseStaticMessageNumber)
            {
                _staticMessageNumber++;
                MessageNumber = _staticMessageNumber;
            }
        }

        public int GetSize()
        {
            return SizeOf();
        }

        public static SPM_Header New()
        {
            return new SPM_Header(true);
        }

        private static int _sizeOf = -1;

        public static int SizeOf()
        {
            // Computed once from a header with default field values and then cached; SPPort.Read
            // accepts a header only when exactly this many bytes arrive.
            if (_sizeOf == -1) _sizeOf = new ProtoBufStyleSerializer().Serialize(new SPM_Header(false)).Length;
            return _sizeOf;
        }
    }
}
