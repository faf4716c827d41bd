/*
 * An exception type with a parameterless constructor and one that passes a message to the base
 * Exception.
 */
using System;

namespace CalreTec.IO.MemDotH {
    public class DeviceMemoryInterfaceException : Exception {
        #region Ctors
        public DeviceMemoryInterfaceException() {}
        public DeviceMemoryInterfaceException(string message) : base(message) {}
        #endregion
    }
}
