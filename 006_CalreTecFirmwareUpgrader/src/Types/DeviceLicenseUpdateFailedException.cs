using System;
using System.Linq;

namespace CalreTec.FirmwareUpgrader.Types
{
    /// <summary>
    /// The base class serializes the message, stack trace and inner exception, so only the
    /// attribute and this constructor are needed here.
    /// </summary>
    [Serializable()]
    public class DeviceLicenseUpdateFailedException : System.Exception
    {
        public DeviceLicenseUpdateFailedException() : base() { }
        public DeviceLicenseUpdateFailedException(string message) : base(message) { }
        public DeviceLicenseUpdateFailedException(string message, System.Exception inner) : base(message, inner) { }

        // A constructor is needed for serialization when an
        // exception propagates from a remoting server to the client.
        public DeviceLicenseUpdateFailedException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
