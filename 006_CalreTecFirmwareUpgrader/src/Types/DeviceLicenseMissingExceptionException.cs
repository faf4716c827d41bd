using System;
using System.Linq;

namespace CalreTec.FirmwareUpgrader.Types
{
    /// <summary>
    /// The class adds no fields, so the base constructor restores everything; a new field would
    /// need GetObjectData overridden and reading back on deserialization.
    /// </summary>
    [Serializable()]
    public class DeviceLicenseMissingExceptionException : System.Exception
    {
        public DeviceLicenseMissingExceptionException() : base() { }
        public DeviceLicenseMissingExceptionException(string message) : base(message) { }
        public DeviceLicenseMissingExceptionException(string message, System.Exception inner) : base(message, inner) { }

        // A constructor is needed for serialization when an
        // exception propagates from a remoting server to the client.
        protected DeviceLicenseMissingExceptionException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
