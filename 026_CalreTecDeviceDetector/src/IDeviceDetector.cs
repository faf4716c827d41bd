/*
 * Declares the contract that device detectors implement: events for device arrival, removal, scan
 * completion and detection-state changes, plus scan control and registration of what to look for.
 */
using CalreTec.DeviceDetector.RegistrationAPIs;

namespace CalreTec.DeviceDetector
{
    public delegate void DeviceChangeEventHandler(object sender, DeviceDetectedEventArgs args);
    public delegate void DetectionFinishedEventHandler(object sender, object args);
    /// <summary>
    /// isDetectionStatusOn carries the new on/off state; BleDeviceDetector passes whether the radio
    /// is now On.
    /// </summary>
    public delegate void DetectionStateChangedEventHandler(object sender, bool isDetectionStatusOn);

    public interface IDeviceDetector
    {
        event DeviceChangeEventHandler DeviceArrived;
        event DeviceChangeEventHandler DeviceRemoved;
        event DetectionFinishedEventHandler DetectionFinished;
        event DetectionStateChangedEventHandler DetectionStatusChanged;

        bool IsScanning { get; }
        int ScanningDuration { get; }

        void Add(IDeviceDetector deviceDetector);       // Register a developer-defined Detector

        void StartScan();
        void StopScan();
        void Dispose();
        void Register(IRegistable registrationData);
        void Unregister(IRegistable registrationData);
        void UnregisterAll();
    }
}
