/*
 * Exception that carries only a message, for use when a manager has not been initialized.
 */
using System;

namespace CalreTec.FirmwareUpgrader.Manager
{
    public class CfuDeviceManagerNotInitializedException : Exception
    {
        public CfuDeviceManagerNotInitializedException(string message) : base(message)
        {
        }
    }
}
