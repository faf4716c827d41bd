/*
 * Carries a named stream as a WCF message, with its name and length sent as headers and the stream
 * as the body. Calling Dispose closes and releases the stream.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace CalreTec.IO.WCF
{
    [MessageContract(WrapperName = "RemoteStream", WrapperNamespace = "http://schemas.datacontract.org/2004/07/CalreTec.IO.WCF")]
    [KnownType(typeof(MemoryStream))]
    [KnownType(typeof(FileStream))]
    public class RemoteStream : IDisposable
    {
        /// <summary>
        /// MustUnderstand makes the receiver process this header or fault the message.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public long Length;

        [MessageHeader(MustUnderstand = true)]
        public string Name;

        /// <summary>
        /// The stream is the only body member, so it forms the whole message body.
        /// </summary>
        [MessageBodyMember(Order = 1)]
        public System.IO.Stream Stream;

        public RemoteStream()
        {
        }

        public RemoteStream(string name, long length, Stream stream)
        {
            Name = name;
            Length = length;
            Stream = stream;
        }

        ~RemoteStream()
        {
            // Passing false means finalization never touches the managed stream.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            if (disposing && Stream != null)
            {
                Stream.Close();
                // Nulling the field makes later Dispose calls skip the close.
                Stream = null;
            }
        }
    }
}
