/*
 * Watches for Bluetooth LE endpoints whose name matches one registered display name and turns
 * their arrival and removal into DeviceArrived and DeviceRemoved events that carry a formatted
 * device path. StartScan creates a DeviceWatcher. Its callbacks sort each endpoint, under one
 * SemaphoreSlim, into an available list (connectable, connected or paired) or an unused list.
 * Changes to the available list are queued and signalled through an AutoResetEvent to a background
 * task started by the constructor, which raises the events on its own thread. Register must run
 * before StartScan, the radio must be on, and radio changes are reported through
 * DetectionStatusChanged.
 */
using CalreTec.DeviceDetector.RegistrationAPIs;
using CalreTec.DeviceDetector.Helper;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Windows.Devices.Bluetooth;
using Windows.Devices.Enumeration;
using Windows.Devices.Radios;

namespace CalreTec.DeviceDetector.BLE
{
    public partial class BleDeviceDetector : IDeviceDetector
    {
        #region Data Types

        /// <summary>
        /// Queue entry passed from the watcher callbacks to the monitor task: the kind of change
        /// plus the device path, already formatted.
        /// </summary>
        public class DeviceChanged
        {
            public enum ChangeType
            {
                Arrived,
                Removed
            }

            public ChangeType Type { get; }
            public string DevicePath { get; }

            public DeviceChanged(ChangeType type, string devicePath)
            {
                this.Type = type; ;
                this.DevicePath = devicePath;
            }
        }

        #endregion Data Types

        #region Constants & Statics

        private const string DeviceVendorId = "2395";
        private const string DeviceProductId = "FFFE";
        /// <summary>
        /// Property names requested from the watcher for every endpoint; filled once by the static
        /// constructor and read by AddDevice.
        /// </summary>
        private static string[] _additionalProperties;

        #endregion Constants & Statics

        #region Events

        public event DetectionFinishedEventHandler DetectionFinished;
        public event DetectionStateChangedEventHandler DetectionStatusChanged;

        #endregion Events

        #region Fields

        /// <summary>
        /// Whether the radio is on; updated by RadioOnStateChanged and checked by StartScan.
        /// </summary>
        private bool _isCurrentRadioStatusOn;
        /// <summary>
        /// Replaced on every StartScan; each callback compares its sender against it, so events
        /// from an earlier watcher are ignored.
        /// </summary>
        private DeviceWatcher _deviceWatcher;
        private readonly Radio _radio;
        private readonly Task _devicesMonitorTask;
        private readonly CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Wakes the monitor task after something is queued; several Set calls before it wakes
        /// collapse into one, which is why the task drains the whole queue on each wake.
        /// </summary>
        private readonly AutoResetEvent _autoResetEvent;
        private readonly ConcurrentQueue<DeviceChanged> _changedDevices;


        /// <summary>
        /// Single-entry lock guarding both device lists across the async watcher callbacks; it is
        /// not reentrant.
        /// </summary>
        private readonly SemaphoreSlim _bluetoothLeDevicesLock;
        /// <summary>
        /// Endpoints that passed the activity check in AddDevice and were considered arrived.
        /// </summary>
        private readonly List<DeviceInformation> _availableBleDevices;
        /// <summary>
        /// Endpoints seen but neither connectable, connected nor paired; kept so that a later
        /// Updated event can promote them.
        /// </summary>
        private readonly List<DeviceInformation> _unusedBleDevices;

        #region Temporary registrations

        /// <summary>
        /// The single name filter used to build the watcher selector; null means nothing is
        /// registered, which StartScan rejects.
        /// </summary>
        private string _deviceDisplayNameFilter;

        #endregion Temporary registrations        

        #endregion Fields

        #region Properties

        public bool IsScanning { get; private set; }

        /// <summary>
        /// Fixed at 30 seconds by the constructor.
        /// </summary>
        public int ScanningDuration { get; private set; }

        #endregion Properties

        #region Constructors

        static BleDeviceDetector()
        {
            LoadDeviceInformationProperties();
        }

        public BleDeviceDetector()
        {
            this.IsScanning = false;
            this.ScanningDuration = 30; // [Sec]
            this._changedDevices = new ConcurrentQueue<DeviceChanged>();
            this._autoResetEvent = new AutoResetEvent(false);

            this._bluetoothLeDevicesLock = new SemaphoreSlim(1, 1);
            this._availableBleDevices = new List<DeviceInformation>();
            this._unusedBleDevices = new List<DeviceInformation>();
            this._cancellationTokenSource = new CancellationTokenSource();

            // GetRadio blocks on the async adapter lookups. Any exception here leaves the radio
            // treated as off and _radio null, and BLE is not added to the supported types, so
            // StartScan will throw unless another instance already added it.
            try
            {
                _radio = GetRadio();
                _radio.StateChanged += RadioOnStateChanged;
                // This construction-time radio state is also stored in the shared comm-type entry,
                // which is added only when no earlier instance added it, avoiding a duplicate-key
                // Add.
                _isCurrentRadioStatusOn = (_radio.State == RadioState.On);

                //Supported BT: Indicates that the bluetooth is supported by the device.
                if (false == CommTypeHelper.GetSupportedCommTypes.ContainsKey(CommTypeHelper.CommType.BLE))
                    CommTypeHelper.GetSupportedCommTypes.Add(CommTypeHelper.CommType.BLE, new CommAttributs(_isCurrentRadioStatusOn));
            }
            catch (Exception)
            {
                _isCurrentRadioStatusOn = false;
            }

            // Starts the consumer loop for _changedDevices; it ends only after the token source is
            // cancelled and the event is signalled again.
            _devicesMonitorTask = Task.Run(() => StartMonitoringDevices());
        }

        #endregion Constructors

        #region IDeviceDetector Interface

        public event DeviceChangeEventHandler DeviceArrived;
        public event DeviceChangeEventHandler DeviceRemoved;

        public void Add(IDeviceDetector deviceDetector)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Checks preconditions in order: BLE listed as supported, radio on, and a display name
        /// registered. Each failure throws before any watcher is created.
        /// </summary>
        public void StartScan()
        {
            if (false == CommTypeHelper.GetSupportedCommTypes.ContainsKey(CommTypeHelper.CommType.BLE))
            {
                throw new InvalidOperationException("Bluetooth is not supported.");
            }

            if (false == _isCurrentRadioStatusOn)
            {
                throw new InvalidOperationException("Scanning cannot be performed with disabled Bluetooth.");
            }

            if (null == _deviceDisplayNameFilter)
            {
                throw new NotSupportedException("You need to make a registration first.");
            }

            var bleDevicesSelector = BluetoothLEDevice.GetDeviceSelectorFromDeviceName(_deviceDisplayNameFilter);

            // The AssociationEndpoint kind together with _additionalProperties makes the
            // properties that AddDevice indexes available on each DeviceInformation.
            _deviceWatcher = DeviceInformation.CreateWatcher(bleDevicesSelector, _additionalProperties, DeviceInformationKind.AssociationEndpoint);

            _deviceWatcher.Added += DeviceWatcher_Added;
            _deviceWatcher.Updated += DeviceWatcher_Updated;
            _deviceWatcher.Removed += DeviceWatcher_Removed;

            // We need to wait until the enumeration of all the devices is completed in order to get access to all of them
            _deviceWatcher.EnumerationCompleted += DeviceWatcher_EnumerationCompleted;

            // Only the available list is reset; entries in _unusedBleDevices carry over into the
            // new scan.
            _availableBleDevices.Clear();

            _deviceWatcher.Start();
            IsScanning = true;
        }

        /// <summary>
        /// Throws InvalidCastException for an IRegistable that is not IBleRegistable, and does
        /// nothing when IsDeviceNameSupported is false. A new name replaces any previous one, since
        /// only one filter is kept.
        /// </summary>
        public void Register(IRegistable registrationData)
        {
            var registationinfo = (IBleRegistable)registrationData;
            if (false == registationinfo.IsDeviceNameSupported)
                return;

            RegisterByDeviceDisplayName(registationinfo.DeviceDisplayName);
        }

        /// <summary>
        /// Clears the filter whatever name the argument carries, as long as IsDeviceNameSupported
        /// is true.
        /// </summary>
        public void Unregister(IRegistable registrationData)
        {
            var registationinfo = (IBleRegistable)registrationData;
            if (false == registationinfo.IsDeviceNameSupported)
                return;

            UnregisterByDeviceDisplayName();
        }

        public void UnregisterAll()
        {
            this._deviceDisplayNameFilter = null;
        }

        #endregion IDeviceDetector Interface

        #region Private Methods

        private void RegisterByDeviceDisplayName(string deviceDisplayName)
        {
            this._deviceDisplayNameFilter = deviceDisplayName;
        }

        private void UnregisterByDeviceDisplayName()
        {
            this._deviceDisplayNameFilter = null;
        }


        /// <summary>
        /// Consumer loop on the background task: each wake dequeues every pending change and raises
        /// DeviceArrived or DeviceRemoved on this thread, not on the watcher's thread. Cancellation
        /// is noticed only after WaitOne returns.
        /// </summary>
        private void StartMonitoringDevices()
        {
            var token = _cancellationTokenSource.Token;

            while (false == token.IsCancellationRequested)
            {
                _autoResetEvent.WaitOne();
                while ((false == _changedDevices.IsEmpty) && (false == token.IsCancellationRequested))
                {
                    if (false == _changedDevices.TryDequeue(out DeviceChanged info))
                        continue;

                    if (info.Type == DeviceChanged.ChangeType.Arrived)
                    {
                        DeviceArrived?.Invoke(this, new DeviceDetectedEventArgs(info.DevicePath));
                    }
                    else if (info.Type == DeviceChanged.ChangeType.Removed)
                    {
                        DeviceRemoved?.Invoke(this, new DeviceDetectedEventArgs(info.DevicePath));
                    }
                    else
                    {
                        throw new NotImplementedException("Not implemented event...");
                    }
                }
            }
        }

        /// <summary>
        /// Ignores callbacks from a replaced watcher; AddDevice decides which list the endpoint
        /// joins.
        /// </summary>
        private async void DeviceWatcher_Added(DeviceWatcher sender, DeviceInformation deviceInfo)
        {
            if(sender == _deviceWatcher)
            {
                await AddDevice(deviceInfo);
            }
        }

        /// <summary>
        /// Removing an available device queues a Removed change only if DeviceRemoved has
        /// subscribers at that moment; a device found only in the unused list is dropped without
        /// any event.
        /// </summary>
        async private void DeviceWatcher_Removed(DeviceWatcher sender, DeviceInformationUpdate deviceInfoUpdate)
        {
            if (sender != _deviceWatcher)
                return;

            try
            {
                // Protect the update of bluetoothLeDevices
                await _bluetoothLeDevicesLock.WaitAsync();

                var device = _availableBleDevices.FirstOrDefault(dev => dev.Id == deviceInfoUpdate.Id);

                if (null != device)
                {
                    _availableBleDevices.Remove(device);

                    if (null != DeviceRemoved)
                    {
                        // Removal builds the path from the update's Id, while arrivals build it
                        // from the AepId property.
                        _changedDevices.Enqueue(new DeviceChanged(DeviceChanged.ChangeType.Removed, GetFormattedDevicePathString(deviceInfoUpdate.Id)));
                        _autoResetEvent.Set();
                    }
                }
                else
                {
                    var devInfo = _unusedBleDevices.FirstOrDefault(dev => dev.Id == deviceInfoUpdate.Id);
                    if (null != devInfo)
                    {
                        _unusedBleDevices.Remove(devInfo);
                    }
                }
            }
            finally
            {
                _bluetoothLeDevicesLock.Release();
            }
        }

        /// <summary>
        /// Updated events matter only for devices not yet available: such a device is taken out of
        /// the unused list, its properties are refreshed, and it is passed to AddDevice, which
        /// either reports it or returns it to the unused list. Example: a non-connectable, unpaired
        /// device becomes connectable; this update moves it to _availableBleDevices and queues
        /// Arrived.
        /// </summary>
        async private void DeviceWatcher_Updated(DeviceWatcher sender, DeviceInformationUpdate deviceInfoUpdate)
        {
            if (sender != _deviceWatcher)
                return;

            var addNewDeviceInfo = false;
            try
            {
                // Protect against Updated function when an enumeration is occurring
                await _bluetoothLeDevicesLock.WaitAsync();

                var device = _availableBleDevices.FirstOrDefault(dev => dev.Id == deviceInfoUpdate.Id);

                if (null == device)
                {
                    addNewDeviceInfo = true;
                }
            }
            finally
            {
                _bluetoothLeDevicesLock.Release();
            }

            if (addNewDeviceInfo)
            {
                DeviceInformation devInfo;
                try
                {
                    await _bluetoothLeDevicesLock.WaitAsync();

                    devInfo = _unusedBleDevices.FirstOrDefault(dev => dev.Id == deviceInfoUpdate.Id);
                    if (null != devInfo)
                    {
                        _unusedBleDevices.Remove(devInfo);
                        devInfo.Update(deviceInfoUpdate);
                    }
                }
                finally
                {
                    _bluetoothLeDevicesLock.Release();
                }

                // AddDevice takes the same non-reentrant semaphore, so it is called only after the
                // Release above; calling it while holding the lock would wait forever.
                if (null != devInfo)
                {
                    await AddDevice(devInfo);
                }
            }
        }

        /// <summary>
        /// Sorts an endpoint by activity: if it is connectable, connected or paired, it joins
        /// _availableBleDevices and an Arrived change is queued; otherwise it waits in
        /// _unusedBleDevices for an Updated event.
        /// </summary>
        async private Task AddDevice(DeviceInformation deviceInfo)
        {
            // The lookup throws if any of these properties is absent, so they must stay in
            // _additionalProperties. A null value counts as false.
            var currentlyActive =
                (((deviceInfo.Properties["System.Devices.Aep.Bluetooth.Le.IsConnectable"] as bool?) == true) ||
                  ((deviceInfo.Properties["System.Devices.Aep.IsConnected"] as bool?) == true)) ||
                 ((deviceInfo.Properties["System.Devices.Aep.IsPaired"] as bool?) == true);

            if (currentlyActive)
            {
                try
                {
                    // Protect the update of deviceInformationCollection
                    await _bluetoothLeDevicesLock.WaitAsync();

                    // The Contains check keeps a repeated Added or Updated for the same device
                    // from adding it twice or queueing a second arrival.
                    if (false == _availableBleDevices.Contains(deviceInfo))
                    {
                        _availableBleDevices.Add(deviceInfo);

                        // With no subscriber at this moment no arrival is queued, and none is
                        // replayed later, even though the device stays in the available list.
                        if (null != DeviceArrived)
                        {
                            _changedDevices.Enqueue(new DeviceChanged(DeviceChanged.ChangeType.Arrived, GetFormattedDevicePathString(deviceInfo.Properties["System.Devices.Aep.AepId"].ToString())));
                            _autoResetEvent.Set();
                        }
                    }
                }
                finally
                {
                    _bluetoothLeDevicesLock.Release();
                }
            }
            else
            {
                try
                {
                    // Protect the update of deviceInformationCollection
                    await _bluetoothLeDevicesLock.WaitAsync();

                    this._unusedBleDevices.Add(deviceInfo);    // register watcher to get updates when this device is connectable.
                }
                finally
                {
                    _bluetoothLeDevicesLock.Release();
                }
            }
        }

        /// <summary>
        /// Calls StopScan only for the current watcher but raises DetectionFinished for any sender,
        /// passing the watcher's args through.
        /// </summary>
        private void DeviceWatcher_EnumerationCompleted(DeviceWatcher sender, object args)
        {
            if (sender == _deviceWatcher)
            {
                StopScan();
            }

            DetectionFinished?.Invoke(this, args);
        }

        private static void LoadDeviceInformationProperties()
        {
            _additionalProperties = new[]
            {
                "System.Devices.Aep.AepId",
                "System.Devices.Aep.ProtocolId",
                "System.Devices.Aep.ContainerId",
                "System.Devices.Aep.DeviceAddress",
                "System.Devices.Aep.IsConnected",
                "System.Devices.Aep.IsPaired",
                "System.Devices.Aep.IsPresent",
                "System.Devices.Aep.ProtocolId",
                "System.Devices.Aep.Bluetooth.Le.IsConnectable",
                "System.Devices.Aep.SignalStrength",
                "System.Devices.Aep.Bluetooth.LastSeenTime",
                "System.Devices.Aep.CanPair"
            };
        }

        /// <summary>
        /// Splits the id at '-' and uses the first two parts; an id without '-' throws
        /// IndexOutOfRangeException at ids[1]. Traced with the sample above, the local part becomes
        /// 119988ee7755, is padded to 32 characters and is braced as
        /// {119988ee-7755-0000-0000-000000000000}. The remote part becomes AABBCCDDEEFF, so the
        /// result is
        /// \\?\ble#vid_2395&amp;pid_FFFE#AABBCCDDEEFF#{119988ee-7755-0000-0000-000000000000}.
        /// </summary>
        private static string GetFormattedDevicePathString(string deviceId)
        {
            // Since the format is:
            // L"BluetoothLE#BluetoothLE11:99:88:ee:77:55-AA:BB:CC:DD:EE:FF
            // will trasform it to:
            // "\\\\?\\ble#vid_2395&pid_FFFE#ab55658c350842#{ab55658c-3508-42e6-87e0-21e557c90660}";

            // Device ID is in the following format: BluetoothLE#BluetoothLExxxxxxxx-BluetoothLExxxxxxxx
            // where x are lowercase hexadecimal characters
            string[] ids = deviceId.Split('-');
            string localAdapter = ids[0];
            string remoteDevice = ids[1];

            // Convert XX:XX:XX:XX where XX are hexadecimal characters to 64-bit format (i.e. XXXXXXXXXX)
            string formattedDeviceID = localAdapter.Replace("BluetoothLE#BluetoothLE", string.Empty).Replace(":", string.Empty).PadRight(32, '0');
            // Each insert position counts the characters already inserted, giving 8-4-4-4-12
            // groups; PadRight never truncates, so a local part longer than 32 characters
            // lengthens the last group.
            string formattedDeviceID2 = formattedDeviceID.Insert(0, "{").Insert(9, "-").Insert(14, "-").Insert(19, "-").Insert(24, "-") + "}";

            return @"\\?\ble#vid_" + DeviceVendorId + @"&pid_" + DeviceProductId + @"#" + remoteDevice.Replace(":", string.Empty) + @"#" + formattedDeviceID2;
        }

        /// <summary>
        /// Blocks the calling thread on both async calls. When no adapter exists GetDefaultAsync
        /// yields null and the next call throws, which the constructor's catch turns into
        /// radio-off.
        /// </summary>
        private static Radio GetRadio()
        {
            var btAdapter = BluetoothAdapter.GetDefaultAsync().GetAwaiter().GetResult();
            return btAdapter.GetRadioAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Stays silent only when the radio was on and is still on; every other notification
        /// updates the flag and raises DetectionStatusChanged. Example: two Off notifications in a
        /// row raise the event twice with false.
        /// </summary>
        private void RadioOnStateChanged(Radio sender, object o)
        {
            if ((_isCurrentRadioStatusOn) && (RadioState.On == sender.State))
                return;

            _isCurrentRadioStatusOn = (sender.State == RadioState.On);
            DetectionStatusChanged?.Invoke(this, _isCurrentRadioStatusOn);
        }



        #endregion Private Methods
    }
}
