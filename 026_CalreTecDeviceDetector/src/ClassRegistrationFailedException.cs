/*
 * Exception raised when registering a device class for notifications fails.
 */
using System;

namespace CalreTec.DeviceDetector
{
    public class ClassRegistrationFailedException : Exception
    {
        public ClassRegistrationFailedException(string message) : base(message)
        {
        }
    }
}
