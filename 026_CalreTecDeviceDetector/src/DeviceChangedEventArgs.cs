/*
 * Event data that carries the raw broadcast header of a changed device.
 */
using System;
using CalreTec.WinWrappers.DBT;

namespace CalreTec.DeviceDetector
{
    public class DeviceChangedEventArgs : EventArgs
    {
        public DevBroadcastHdr DeviceInterface { get; }

        public DeviceChangedEventArgs(DevBroadcastHdr deviceInterface)
        {
            this.DeviceInterface = deviceInterface;
        }
    }
}
