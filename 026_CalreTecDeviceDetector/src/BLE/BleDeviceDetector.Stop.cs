/*
 * Ends scanning and tears the detector down. StopScan stops the watcher only while it runs and
 * always clears IsScanning. Dispose also unhooks the radio handler and blocks until the monitoring
 * task ends.
 */
using Windows.Devices.Enumeration;

namespace CalreTec.DeviceDetector.BLE
{
    public partial class BleDeviceDetector
    {
        public void StopScan()
        {
            // Stop on a watcher in any other state throws, hence the status check.
            if ((null != _deviceWatcher) &&
                ((_deviceWatcher.Status == DeviceWatcherStatus.Started) || (_deviceWatcher.Status == DeviceWatcherStatus.EnumerationCompleted)))
            {
                _deviceWatcher.Stop();
            }

            IsScanning = false;
        }

        public void Dispose()
        {
            StopScan();

            if (null != _radio)
                _radio.StateChanged -= RadioOnStateChanged;

            // Cancel first, then Set, so the woken monitoring task sees the cancellation and ends.
            _cancellationTokenSource.Cancel();
            _autoResetEvent.Set();
            _devicesMonitorTask.Wait();
        }
    }
}
