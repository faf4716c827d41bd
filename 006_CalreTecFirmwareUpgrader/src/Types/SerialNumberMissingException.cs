using System;
using System.Linq;

namespace CalreTec.FirmwareUpgrader.Types
{
    /// <summary>
    /// Without this attribute, serializing the error for another process throws
    /// SerializationException.
    /// </summary>
    [Serializable()]
    public class SerialNumberMissingException : System.Exception
    {
        public SerialNumberMissingException() : base() { }
        public SerialNumberMissingException(string message) : base(message) { }
        /// <summary>
        /// Pass the caught error as inner so its cause survives.
        /// </summary>
        public SerialNumberMissingException(string message, System.Exception inner) : base(message, inner) { }

        // A constructor is needed for serialization when an
        // exception propagates from a remoting server to the client.
        protected SerialNumberMissingException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
