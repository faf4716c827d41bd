using System;
using System.Linq;

namespace CalreTec.FirmwareUpgrader.Types
{
    /// <summary>
    /// Subclasses must repeat this attribute, because it is not inherited and their instances would
    /// otherwise fail to serialize.
    /// </summary>
    [Serializable()]
    public class DeviceLicenseExpiredException : System.Exception
    {
        public DeviceLicenseExpiredException() : base() { }
        public DeviceLicenseExpiredException(string message) : base(message) { }
        public DeviceLicenseExpiredException(string message, System.Exception inner) : base(message, inner) { }

        // A constructor is needed for serialization when an
        // exception propagates from a remoting server to the client.
        public DeviceLicenseExpiredException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
