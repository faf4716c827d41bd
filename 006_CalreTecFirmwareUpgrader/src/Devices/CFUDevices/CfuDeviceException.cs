using System;

namespace CalreTec.FirmwareUpgrader.Devices.CFUDevices
{
    /// <summary>
    /// A CFU device answered a request with an error.
    /// </summary>
    public class CfuDeviceException : Exception
    {
        public CfuDeviceException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The operation needs a CFU device that was not given.
    /// </summary>
    public class NotSupportedCfuException : NotSupportedException
    {
        public NotSupportedCfuException(string message) : base(message)
        {
        }
    }
}
