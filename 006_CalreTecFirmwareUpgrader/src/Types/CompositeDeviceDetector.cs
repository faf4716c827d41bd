/*
 * Combines any number of child device detectors behind one IDeviceDetector. Add subscribes to each
 * child's four events and re-raises them from the composite. The register, unregister and scan
 * calls go to every child in the order they were added. Children must be added before those calls,
 * which throw InvalidOperationException on an empty list. IsScanning and ScanningDuration ignore
 * children whose ScanningDuration is int.MaxValue, and DetectionFinished is passed on only once
 * IsScanning reports false. Dispose detaches from and disposes every child and drops the list, so
 * the composite can't be used afterwards.
 */
namespace CalreTec.FirmwareUpgrader.Types
{
    using CalreTec.DeviceDetector;
    using System;
    using System.Collections.Generic;

    internal class CompositeDeviceDetector : IDeviceDetector
    {
        private IList<IDeviceDetector> _detectors;

        public CompositeDeviceDetector() => _detectors = new List<IDeviceDetector>();

        /// <summary>
        /// The handlers are attached before the child is stored; adding the same detector twice
        /// subscribes it twice and sends it every fan-out call twice.
        /// </summary>
        public void Add(IDeviceDetector detector)
        {
            detector.DeviceArrived += Detector_DeviceArrived;
            detector.DeviceRemoved += Detector_DeviceRemoved;
            detector.DetectionFinished += Detector_DetectionFinished;
            detector.DetectionStatusChanged += Detector_DetectionStateChange;
            _detectors.Add(detector);
        }

        #region IDeviceDetector members

        public event DeviceChangeEventHandler DeviceArrived;
        public event DeviceChangeEventHandler DeviceRemoved;
        public event DetectionFinishedEventHandler DetectionFinished;
        public event DetectionStateChangedEventHandler DetectionStatusChanged;

        /// <summary>
        /// Forwarded events keep the child as sender, so handlers see which detector raised them
        /// rather than the composite.
        /// </summary>
        private void Detector_DeviceArrived(object sender, DeviceDetectedEventArgs args) => DeviceArrived?.Invoke(sender, args);
        private void Detector_DeviceRemoved(object sender, DeviceDetectedEventArgs args) => DeviceRemoved?.Invoke(sender, args);
        /// <summary>
        /// A child's finish is reported only when no finite-duration child is still scanning. With
        /// durations 5000 and 10000, the first finish is dropped while the other child still scans,
        /// and the second finish is passed on.
        /// </summary>
        private void Detector_DetectionFinished(object sender, object args)
        {
            if (!IsScanning)
                DetectionFinished?.Invoke(sender, args);
        }
        private void Detector_DetectionStateChange(object sender, bool status) => DetectionStatusChanged?.Invoke(sender, status);

        public void Register(DeviceDetector.RegistrationAPIs.IRegistable registrationData)
        {
            ThrowExceptionIfNoDetectorsExist();

            // Calls run in list order; if one child throws, the children after it are not reached.
            foreach (var detector in _detectors)
            {
                detector.Register(registrationData);
            }
        }

        public void Unregister(DeviceDetector.RegistrationAPIs.IRegistable registrationData)
        {
            ThrowExceptionIfNoDetectorsExist();

            foreach (var detector in _detectors)
            {
                detector.Unregister(registrationData);
            }
        }

        public void UnregisterAll()
        {
            ThrowExceptionIfNoDetectorsExist();

            foreach (var detector in _detectors)
            {
                detector.UnregisterAll();
            }
        }


        public void StartScan()
        {
            ThrowExceptionIfNoDetectorsExist();

            foreach (var detector in _detectors)
            {
                detector.StartScan();
            }
        }

        public void StopScan()
        {
            ThrowExceptionIfNoDetectorsExist();

            foreach (var detector in _detectors)
            {
                detector.StopScan();
            }
        }

        /// <summary>
        /// Children are detached before being disposed, so no event from a disposing child reaches
        /// the composite's subscribers. Once _detectors is null, any member that walks the list
        /// throws NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            foreach (var detector in _detectors)
            {
                detector.DeviceArrived -= Detector_DeviceArrived;
                detector.DeviceRemoved -= Detector_DeviceRemoved;
                detector.DetectionFinished -= Detector_DetectionFinished;
                detector.DetectionStatusChanged -= Detector_DetectionStateChange;
                detector.Dispose();
            }

            _detectors.Clear();
            _detectors = null;
        }

        #endregion

        private void ThrowExceptionIfNoDetectorsExist()
        {
            if (_detectors.Count == 0)
            {
                throw new InvalidOperationException("There aren't any detectors in the CompositeDeviceDetector");
            }
        }

        #region IDeviceDetector members

        /// <summary>
        /// ORs IsScanning over the children, skipping those whose ScanningDuration is int.MaxValue;
        /// with no children, or only such ones, it returns false.
        /// </summary>
        public bool IsScanning
        {
            get
            {
                var result = false;

                foreach (var detector in _detectors)
                {
                    if (detector.ScanningDuration == int.MaxValue)
                        continue;

                    result |= detector.IsScanning;
                }

                return result;
            }
        }
        /// <summary>
        /// Longest finite ScanningDuration among the children: durations 3000, 8000 and
        /// int.MaxValue give 8000, and no children or only int.MaxValue ones give 0.
        /// </summary>
        public int ScanningDuration
        {
            get
            {
                var result = 0;

                foreach (var detector in _detectors)
                {
                    if (detector.ScanningDuration == int.MaxValue)
                        continue;

                    if (detector.ScanningDuration > result)
                    {
                        result = detector.ScanningDuration;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// The composite has no such map; both accessors throw NotSupportedException.
        /// </summary>
        public Dictionary<string, bool> OperationCommunication
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }
        #endregion
    }
}
