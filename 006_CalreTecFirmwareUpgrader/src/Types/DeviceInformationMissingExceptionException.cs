using System;
using System.Linq;

namespace CalreTec.FirmwareUpgrader.Types
{
    /// <summary>
    /// Without this attribute, serializing an instance throws SerializationException, so the error
    /// could not cross a process boundary.
    /// </summary>
    [Serializable()]
    public class DeviceInformationMissingExceptionException : System.Exception
    {
        public DeviceInformationMissingExceptionException() : base() { }
        public DeviceInformationMissingExceptionException(string message) : base(message) { }
        /// <summary>
        /// Keeps the original error as InnerException.
        /// </summary>
        public DeviceInformationMissingExceptionException(string message, System.Exception inner) : base(message, inner) { }

        // A constructor is needed for serialization when an
        // exception propagates from a remoting server to the client.
        protected DeviceInformationMissingExceptionException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
