/*
 * Event data that carries the device path reported for an arrival or removal.
 */
using System;

namespace CalreTec.DeviceDetector
{
    public class DeviceDetectedEventArgs : EventArgs
    {
        public string DevicePath { get; }

        public DeviceDetectedEventArgs(string devicePath)
        {
            this.DevicePath = devicePath;
        }
    }
}
