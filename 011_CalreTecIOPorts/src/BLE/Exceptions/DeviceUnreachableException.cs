/*
 * Internal exception for an unreachable device, carrying a message and optionally a wrapped cause.
 */
using System;

namespace CalreTec.IO.Ports.BLE.Exceptions {
    internal class DeviceUnreachableException : Exception {
        public DeviceUnreachableException(string message) : base(message) {
        }

        /// <summary>
        /// Keeps the underlying failure as InnerException.
        /// </summary>
        public DeviceUnreachableException(string message, Exception inner) : base(message, inner) {
        }
    }
}
