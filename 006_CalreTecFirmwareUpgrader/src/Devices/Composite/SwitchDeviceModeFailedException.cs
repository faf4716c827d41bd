using System;

namespace CalreTec.FirmwareUpgrader.Devices.Composite
{
    /// <summary>
    /// The device did not come back in the requested mode.
    /// </summary>
    public class SwitchDeviceModeFailedException : Exception
    {
        public SwitchDeviceModeFailedException(string message) : base(message)
        {
        }
    }
}
