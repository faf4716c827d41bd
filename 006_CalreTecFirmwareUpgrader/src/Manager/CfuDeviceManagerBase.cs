/*
 * Tracks firmware-upgradable devices found over USB or BLE, keeps them in observable lists, and
 * programs a configurable number of them in parallel. A composite detector set up in the
 * constructor raises arrival and removal events. These are routed by the prefix of the device path
 * to USB or BLE handlers. USB devices are opened to choose a serializer, wrapped as composite
 * devices and added to Devices, while BLE devices wait in BleDevices until OpenBleGapDevice moves
 * them. Initialize must run before ProgramAsync; while InProcess is set, arrivals and removals are
 * queued instead of changing Devices, and ProgramAsync's finally block applies them. Two static
 * semaphores serialize list changes, and a WMI power-event watcher removes and re-enumerates USB
 * devices.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.DeviceDetector;
using CalreTec.DeviceDetector.BLE;
using CalreTec.DeviceDetector.RegistrationAPIs;
using CalreTec.Exceptions;
using CalreTec.Extensions;
using CalreTec.FirmwareUpgrader.Devices;
using CalreTec.FirmwareUpgrader.Devices.AiODevices;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.FirmwareUpgrader.Actions;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Exceptions;
using CalreTec.FirmwareUpgrader.Factory;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.FirmwareUpgrader.Types.SDK_APIs;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.USB;
using CalreTec.Logging;
using CalreTec.Logging.ContextData;
using CalreTec.Platforms;
using CalreTec.Platforms.Device;
using CalreTec.Platforms.Device.Properties;
using CalreTec.Serializers.AiOSerializer;
using CalreTec.Serializers.AiOSerializer.Serializers;
using CalreTec.Serialization;
using CalreTec.Types.Application;
using CalreTec.WinWrappers.WinUSB;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.Extensions.Logging;
using DetectionStateChangedEventHandler = CalreTec.FirmwareUpgrader.Types.SDK_APIs.DetectionStateChangedEventHandler;

namespace CalreTec.FirmwareUpgrader.Manager
{
    public abstract class CfuDeviceManagerBase : ObservableObject, ICfuDeviceManager
    {
        /// <summary>
        /// Both BLE detector handlers return at once, doing nothing, for any device path that does
        /// not contain this text.
        /// </summary>
        private const string BleGenericProductId = "FFFE";
        /// <summary>
        /// Static, so it is shared by every manager instance in the process; it guards Devices and
        /// the arrival and removal queues. SemaphoreSlim is not reentrant, so code holding it must
        /// not call AddToCompositeDevices or RemoveFromCompositeDevices, which acquire it
        /// themselves.
        /// </summary>
        private static readonly SemaphoreSlim CompositeDevicesLockObj = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Serializes the BLE arrival and removal handlers, so the look-up-then-add in
        /// BleDeviceDetector_DeviceArrived cannot interleave with another arrival for the same
        /// path.
        /// </summary>
        private static readonly SemaphoreSlim BluetoothDevicesLockObj = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Composite devices waiting to be appended to Devices once a programming run ends.
        /// ProgramAsync's finally block drains this queue under the composite lock, and a removal
        /// during the run takes a device back out of it.
        /// </summary>
        protected readonly Queue<CompositeDevice> _arrivedDevicesDuringProcess;

        /// <summary>
        /// Devices to take out of Devices when the run ends: those unplugged mid-run, those whose
        /// mode switch failed, and switching-mode devices that lost their sub-device. The progress
        /// handler in ProgramAsync also reads it to drop their serial numbers from the logged
        /// device list.
        /// </summary>
        private readonly Queue<CompositeDevice> _removedDevicesDuringProcess;

        /// <summary>
        /// New devices that matched nothing in Devices and arrived during a run, keyed by device
        /// path so a removal on the same path can drop them again. A second arrival on the same
        /// path in one run makes Dictionary.Add throw, and the arrival handler's catch logs that.
        /// </summary>
        private readonly Dictionary<string, CompositeDevice> _arrivedDevicesDuringProcessThatWerentAtBeggining;

        private readonly CompositeDeviceDetector _compositeDeviceDetector;

        /// <summary>
        /// Created and started by InitPowerEvents from the constructor; stopped by Dispose.
        /// </summary>
        private ManagementEventWatcher _managementEventWatcher;
        private IProgramConfiguration _configuration;

        /// <summary>
        /// Set when a device is unplugged during a run. On the next progress change, the progress
        /// handler in ProgramAsync rebuilds its logged serial list and then clears it.
        /// </summary>
        private bool DeviceWasRemoved;
        private static readonly object PowerStatusChangedLocker = new object();

        /// <summary>
        /// Cleared at the start of each removal handler and set when the unplug branch records a
        /// LastError. The later InProcess block in RemoveFromCompositeDevices uses it to skip
        /// queueing the same device a second time.
        /// </summary>
        private bool wasRemovedDuringProccess = false;
        #region Properties & Events

        public string AppID { get; }

        /// <summary>
        /// A List copy of the license's monitoring classes. Each entry is registered with the
        /// detector, cast to IUsbRegistable to enumerate WinUSB paths, and cast to
        /// CompositeRegistrationObj in IsDetectorRequired, so every entry must support all three
        /// uses.
        /// </summary>
        public IEnumerable<IRegistable> RegisteredDevices { get; }

        public ObservableCollection<AiODeviceBase> AiODevices { get; }
        /// <summary>
        /// Composite devices available for programming. ProgramAsync addresses a prefix of this
        /// list by index, so its order decides which devices are programmed.
        /// </summary>
        public ObservableCollection<CompositeDevice> Devices { get; }
        /// <summary>
        /// Discovered BLE devices that are not yet opened. StartScan clears it, the BLE arrival
        /// handler fills it, and OpenBleGapDevice moves an entry from here into Devices.
        /// </summary>
        public ObservableCollection<IDetectableDevice> BleDevices { get; }
        public ObservableCollection<CfuDeviceBase> CfuDevices { get; }

        public IProgramConfiguration Configuration
        {
            get => _configuration;
            set
            {
                // Assignments made while a run is in progress are silently dropped, so each device
                // task clones the configuration the run started with.
                if (!InProcess) _configuration = value;
            }
        }

        #region Progress property

        // ReSharper disable once InconsistentNaming
        public const string ProgressPropertyName = nameof(Progress);
        private int _progress;

        public int Progress
        {
            get => _progress;
            set
            {
                // The equality guard keeps repeated values from raising PropertyChanged. The same
                // constant is also compared against the devices' own PropertyChanged events, which
                // works because its value is just the property name "Progress".
                if (_progress == value) return;
                _progress = value;
                RaisePropertyChanged(ProgressPropertyName);
            }
        }

        #endregion

        #region InProcess

        public const string InProcessPropertyName = nameof(InProcess);

        private bool _inProcess;

        /// <summary>
        /// True from the start of a programming run until its finally block. Detector handlers read
        /// it to decide between changing Devices directly and queueing, and the Configuration
        /// setter reads it to refuse changes.
        /// </summary>
        public bool InProcess
        {
            get => _inProcess;
            protected set
            {
                if (_inProcess == value) return;
                _inProcess = value;
                RaisePropertyChanged(InProcessPropertyName);
            }
        }

        #endregion

        #endregion

        protected ILogger<CfuDeviceManagerBase> Logger;

        #region Constructor

        private IApplicationInformation _appInfo;
        private readonly IMonitoringClassesFromLicense _classes;
        private readonly IDevicesFactory _devicesFactory;
        private readonly ICompositeDeviceBuilder _compositeDeviceBuilder;
        private readonly IProgramConfigurationFactory _configurationFactory;

        /// <summary>
        /// Builds the collections, refuses to start when the license has expired, adds each
        /// detector only when some registration needs it, registers every class and subscribes to
        /// detector events. In design mode, detector setup is skipped, but the power-event watcher
        /// is still started. Any exception is logged, passed to OnError and rethrown, so no partly
        /// built manager is returned. PreferredConstructor marks this constructor for MvvmLight's
        /// SimpleIoc.
        /// </summary>
        [PreferredConstructor]
        protected CfuDeviceManagerBase(ILogger<CfuDeviceManagerBase> logger, IApplicationInformation appInfo, IProgramConfiguration configuration, IProgramConfigurationFactory configurationFactory, IDevicesFactory devicesFactory, ICompositeDeviceBuilder compositeDeviceBuilder, IMonitoringClassesFromLicense classes)
        {
            try
            {
                Logger = logger;
                _appInfo = appInfo;
                _classes = classes;
                _devicesFactory = devicesFactory;
                _compositeDeviceBuilder = compositeDeviceBuilder;
                // This goes through the property setter; InProcess still has its default of false,
                // so the value is stored.
                Configuration = configuration;
                _configurationFactory = configurationFactory;
                CfuDevices = new ObservableCollection<CfuDeviceBase>();

                Logger.LogDebug("Creation started.");
                InProcess = false;
                AppID = appInfo.ApplicationInstanceId;
                AiODevices = new ObservableCollection<AiODeviceBase>();
                Devices = new ObservableCollection<CompositeDevice>();
                BleDevices = new ObservableCollection<IDetectableDevice>();
                _arrivedDevicesDuringProcess = new Queue<CompositeDevice>();
                _removedDevicesDuringProcess = new Queue<CompositeDevice>();
                _arrivedDevicesDuringProcessThatWerentAtBeggining = new Dictionary<string, CompositeDevice>();
                _compositeDeviceDetector = new CompositeDeviceDetector();
                // The List constructor copies the entries, so later changes to the license's
                // collection do not change the registered set.
                RegisteredDevices = new List<IRegistable>(_classes.Classes);
                if (!ViewModelBase.IsInDesignModeStatic)
                {
                    // Checked before any detector is created, so an expired license leaves no
                    // detector running; the throw is logged and rethrown by the catch below.
                    if (IsLicenseExpired())
                    {
                        Logger.LogDebug("Can't subscribe to devices detector license...");
                        throw new CalreTecLicenseException("Can't subscribe to devices detector license...");
                    }

                    // USB detection is needed only when at least one registration supports GUID
                    // matching, and BLE detection only when at least one supports device names.
                    // With no registrations, neither detector is added.
                    if (IsDetectorRequired(typeof (USBDeviceDetector)))
                    {
                        _compositeDeviceDetector.Add(new USBDeviceDetector());
                        Logger.LogDebug("USB device detector was added.");
                    }
                    
                    if (IsDetectorRequired(typeof(BleDeviceDetector)))
                    {
                        _compositeDeviceDetector.Add(new BleDeviceDetector());
                        Logger.LogDebug("BLE device detector was added.");
                    }
                    
                    Logger.LogDebug("Register devices for monitoring.");
                    foreach (var x in RegisteredDevices)
                    {
                        _compositeDeviceDetector.Register(x);
                    }


                    Logger.LogDebug("Subscribe to Composite Device-Detector events.");
                    // Arrival and removal events go through the path-prefix routers below. The
                    // handlers they reach take the composite or BLE lock themselves, so the
                    // detector needs no locking of its own.
                    _compositeDeviceDetector.DeviceArrived += async (sender, args) =>
                                                                  await CompositeDeviceDetector_DeviceArrived(sender, args);
                    _compositeDeviceDetector.DeviceRemoved += async (sender, args) => await CompositeDeviceDetector_DeviceRemoved(sender, args);
                    _compositeDeviceDetector.DetectionFinished += CompositeDeviceDetector_DetectionFinished;
                    _compositeDeviceDetector.DetectionStatusChanged += CompositeDeviceDetector_DetectionStatusChanged;
                }
                // This runs outside the design-mode check, so the WMI subscription exists in every
                // case.
                InitPowerEvents();
                Logger.LogDebug("Creation completed.");
            }
            catch (Exception exp)
            {
                Logger.LogError(exp, exp.Message);
                OnError(exp);
                throw;
            }
        }

        #endregion

        #region Events

        public event DevicesDetectionFinishedEventHandler DevicesScanningFinished;
        public event DeviceDetectedEventHandler DetectedDeviceArrived;
        public event DeviceDetectedEventHandler DetectedDeviceRemoved;
        public event DeviceDisconnectedEventHandler DeviceDisconnected;
        public event DetectionStateChangedEventHandler DetectionStatusChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        #endregion

        #region Implementation of ICfuDeviceManager
        public bool IsInitialized { get; private set; }

        public bool IsScanning => _compositeDeviceDetector.IsScanning;

        /// <summary>
        /// Refuses to start while a scan is running. It clears BleDevices so the discovered list is
        /// rebuilt, and detector arrivals during the scan refill it through
        /// BleDeviceDetector_DeviceArrived. Failures are logged and rethrown.
        /// </summary>
        public void StartScan()
        {
            try
            {
                Logger.LogDebug("BLE devices discovery has started...");
                if (IsScanning)
                    throw new InvalidOperationException("Can't start scanning during another scan.");
                BleDevices.Clear();
                _compositeDeviceDetector.StartScan();
                Logger.LogDebug("BLE devices discovery has finished.");
            }
            catch (Exception e)
            {
                Logger.LogError(e, "BLE devices discovery has failed.");
                throw;
            }
        }


        /// <summary>
        /// Throws InvalidOperationException when no scan is running; the exception is logged and
        /// rethrown like any detector failure.
        /// </summary>
        public void StopScan()
        {
            try
            {
                if (!IsScanning)
                    throw new InvalidOperationException("Can't stop scanning when no scanning is in process.");
                _compositeDeviceDetector.StopScan();
            }
            catch (Exception e)
            {
                Logger.LogError(e, "BLE devices discovery stopping has failed.");
                throw;
            }
        }

        /// <summary>
        /// The device is opened once on its discovery port so its DataDictionaryVersion can be
        /// read. GetSerializer maps that version to a serializer, and the device is closed. Its
        /// port is then replaced with a raw BLE port that uses that serializer, and the device is
        /// reopened. Finally it is subscribed for disconnects and moved from BleDevices into the
        /// composite list. The cast throws InvalidCastException for any device that is not an
        /// AiOBleDevice.
        /// </summary>
        public async Task OpenBleGapDevice(IDetectableDevice device)
        {
            var bleDevice = (AiOBleDevice)device;
            var parameters = new { device = bleDevice };
            ContextDataWithProgress contextData = NewContextData(parameters);
            try
            {
                Logger.LogInformation("Try to Open BLE device. {@ContextData}", contextData);

                await bleDevice.Open();
                AiOFactoryId serializerId = GetSerializer(bleDevice.DeviceInformation.DataDictionaryVersion, CommunicationTypes.AiOBle);
                ISerializable serializer = new AiOSerializerFactory().CreateInstance(serializerId);
                // The device is closed before its port is swapped, so the old port is not left
                // open once the device refers to the new one.
                await bleDevice.Close();
                // The cast to the concrete DevicesFactory is needed to reach SpPortFactory; any
                // other IDevicesFactory implementation makes this line throw InvalidCastException.
                bleDevice.Port = ((DevicesFactory)_devicesFactory).SpPortFactory.GetPort<CalreTec.IO.Ports.AiOBleRaw.AiOBlePort>(bleDevice.Port.Port.DevicePath, serializer);

                await bleDevice.Open();

                ((IBlePort)bleDevice.Port.Port).DeviceDisconnected += BleDeviceWasDisconnected;
                if (BleDevices.Contains(bleDevice))
                {
                    BleDevices.Remove(bleDevice);
                }
                // The caller name here is OpenBleGapDevice, so AddToCompositeDevices raises no
                // DetectedDeviceArrived; only USB arrivals raise that event.
                await AddToCompositeDevices(bleDevice, bleDevice.Port.Port.DevicePath, contextData);
                Logger.LogInformation("BLE device was opened successfully. {@ContextData}", contextData);
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Failed to Open BLE device. {@ContextData}.", contextData);
                throw;
            }
        }

        /// <summary>
        /// Unsubscribes from the port's disconnect event before removing the device, so a
        /// disconnect raised afterwards no longer reaches BleDeviceWasDisconnected. The caller name
        /// passed on is CloseBleGattDevice, so RemoveFromCompositeDevices raises neither
        /// DetectedDeviceRemoved nor DeviceDisconnected. Outside a run, the composite device is
        /// removed from Devices, closed and disposed.
        /// </summary>
        public async Task CloseBleGattDevice(IOPSWDevice device)
        {
            var parameters = new { device = device.DeviceInformation };
            ContextDataWithProgress contextData = NewContextData(parameters);
            try
            {
                Logger.LogInformation("Try to Close BLE device. {@ContextData}", contextData);

                var blePort = ((CompositeDevice)device).Model.Port.Port;
                ((IBlePort)blePort).DeviceDisconnected -= BleDeviceWasDisconnected;
                await RemoveFromCompositeDevices(blePort.DevicePath, contextData);

                Logger.LogInformation("BLE device was Closed successfully. {@ContextData}", contextData);
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Failed to Close BLE device. {@ContextData}.", contextData);
                throw;
            }
        }
        /// <summary>
        /// Opens the device only if it is not already open, then starts measurement listening. An
        /// open device can therefore be passed again without failing on Open.
        /// </summary>
        public async Task OpenUsbDevice(IOPSWDevice device)
        {
            var usbDevice = (CompositeDevice)device;
            if (!usbDevice.IsOpen)
                await usbDevice.Open();
            await usbDevice.StartMeasurementsListening();
        }

        /// <summary>
        /// Stops measurement and listening whether or not the device is open. It closes and
        /// disposes the device only when it was open.
        /// </summary>
        public async Task CloseUsbDevice(IOPSWDevice device)
        {
            var usbDevice = (CompositeDevice)device;
            await usbDevice.StopMeasurement();
            await usbDevice.StopMeasurementsListening();
            if (usbDevice.IsOpen)
            {
                await usbDevice.Close();
                usbDevice.Dispose();
            }
        }

        /// <summary>
        /// Can run only once. It rebuilds Devices from the current WinUSB paths on a thread-pool
        /// thread. IsInitialized is set only after RefreshDevices completes, so a failed attempt
        /// leaves the manager uninitialized and Initialize can be called again. Cancellation is
        /// logged at debug level and rethrown without OnError; other errors are logged and passed
        /// to OnError, then rethrown.
        /// </summary>
        public async Task Initialize()
        {
            ContextDataWithProgress contextData = NewContextData(status: new { IsInitialized });
            try
            {
                Logger.LogDebug("Operation started. {@ContextData}.", contextData);
                if (IsInitialized)
                {
                    var e = new InvalidOperationException("Already initialized");
                    contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                    Logger.LogError("{@ContexData}.", contextData);
                    throw e;
                }
                await Task.Run(async () =>
                               {
                                   try
                                   {
                                       await RefreshDevices();
                                   }
                                   catch (Exception e)
                                   {
                                       contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                                       Logger.LogError(e, "{@ContexData}.", contextData);
                                       throw;
                                   }
                               });
                IsInitialized = true;
                contextData.ChangeContextData(status: new { IsInitialized });
                Logger.LogDebug("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException)
                {
                    contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                    Logger.LogDebug("{@ContextData}.", contextData);
                }
                else
                {
                    // The lambda assigns the captured contextData variable. When RefreshDevices or
                    // the already-initialized guard failed, ErrorInfo is therefore already set,
                    // and this logs without attaching the exception a second time.
                    if (((CalreTec.Logging.ContextData.ContextData) contextData).ErrorInfo.IsNotNull())
                    {
                        Logger.LogError("{@ContextData}.", contextData);
                    }
                    else
                    {
                        contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                        Logger.LogError(e, "{@ContextData}.", contextData);
                    }
                    OnError(e);
                }
                throw;
            }
        }

        /// <summary>
        /// Checks cancellation, initialization and that no run is active. It then sets InProcess,
        /// takes the serial numbers of the first N devices, and starts one concurrent task per
        /// device. It awaits them all and builds a ProgramResult. The finally block closes the
        /// programmed devices, applies the removals and arrivals queued during the run, and sets
        /// Progress to 100 and InProcess to false.
        /// </summary>
        public async Task<ProgramResult> ProgramAsync(CancellationToken token)
        {
            ContextDataWithProgress contextData = NewContextData(status: new {token.IsCancellationRequested});
            Logger.LogDebug("Operation started. {@ContextData}.", contextData);
            int deviceCountForProgram = 0;
            try
            {
                token.ThrowIfCancellationRequested();
                if (!IsInitialized)
                {
                    var e = new InvalidOperationException("Not initialized.");
                    contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                    Logger.LogError("{@ContexData}.", contextData);
                    throw e;
                }
                if (InProcess)
                {
                    var e = new InvalidOperationException("Already in process.");
                    contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                    Logger.LogError("{@ContexData}.", contextData);
                    throw e;
                }

                Progress = 0;
                // InProcess is set before Devices is read. Arrivals and removals from this point
                // go to the queues instead of changing Devices, which keeps indexes 0 to N-1
                // pointing at the devices selected below.
                InProcess = true;
                // The result is a lazy sequence over Devices, so Count() here and ToList() below
                // each enumerate it again, and the progress handler enumerates it once more. They
                // agree only while Devices is unchanged, which InProcess ensures.
                var deviceSnsForProgram = GetDeviceCountForProgram();
                var taskList = new Task<ProgramDeviceResult>[deviceSnsForProgram.Count()];
                // The clone gives the run its own context, separate from the one logged at start.
                contextData = contextData.Clone();

                List<string> snsForProgram = deviceSnsForProgram.ToList();
                deviceCountForProgram = snsForProgram.Count;
                ((CalreTec.Logging.ContextData.ContextData)contextData).Info = new
                {
                    deviceCount = snsForProgram.Count,
                    deviceSns = snsForProgram
                };
                Logger.LogInformation($"Programming total of {snsForProgram.Count} devices." + "{@ContextData}", contextData);
                for (int i = 0; i < snsForProgram.Count; i++)
                {
                    // Devices[i] matches the i-th serial number because both come from the head of
                    // Devices in the same order.
                    CompositeDevice item = Devices[i];
                    // The overall progress is the mean of Progress over every entry in Devices,
                    // including devices not programmed in this run. For example, with 4 devices at
                    // 50, 100, 0 and 0, each weight is 0.25, the sum is 37.5, and the int cast
                    // gives 37.
                    PropertyChangedEventHandler itemChanged = (sender, e) =>
                                                              {
                                                                  if (e.PropertyName == ProgressPropertyName)
                                                                  {
                                                                      double prgrsPerDevice = 1.0 / Devices.Count;
                                                                      int p = (int)Devices.Sum(device => device.Progress * prgrsPerDevice);
                                                                      Progress = p;
                                                                      contextData.ChangeContextData(null, null, null, null, Progress);
                                                                      // After an unplug, the logged serial list is rebuilt
                                                                      // without the serials queued for removal, so later
                                                                      // progress logs list only the devices still being
                                                                      // programmed.
                                                                      if (DeviceWasRemoved)
                                                                      {
                                                                          var serialNumbers = deviceSnsForProgram.ToList();
                                                                          foreach (CompositeDevice xdevice in _removedDevicesDuringProcess)
                                                                          {
                                                                              if (serialNumbers.Contains(xdevice.DeviceInformation.SerialNumber))
                                                                              {
                                                                                  serialNumbers.Remove(xdevice.DeviceInformation.SerialNumber);
                                                                              }
                                                                          }
                                                                          ((CalreTec.Logging.ContextData.ContextData)contextData).Info = new
                                                                          {
                                                                              deviceCount = serialNumbers.Count,
                                                                              deviceSns = serialNumbers
                                                                          };
                                                                          DeviceWasRemoved = false;
                                                                      }
                                                                      Logger.LogInformation($"Progress: {Progress} %." + "{@ContextData}", contextData);
                                                                  }
                                                              };
                    // ProgramDevice starts its work at once via Task.Run, so all devices are
                    // programmed concurrently. The index and count are used only in the log
                    // context.
                    taskList[i] = ProgramDevice(item, i, deviceCountForProgram, itemChanged, token);
                }
                // Each device task catches its own errors and returns a result, so one failing
                // device does not stop the others. A task faults only for an AggregateException
                // with several inner exceptions, or is canceled when the token fires before it
                // starts; WhenAll then rethrows into the catch below.
                ProgramDeviceResult[] results = await Task.WhenAll(taskList);

                // A cancellation requested during the run becomes an OperationCanceledException
                // here, even when every device finished, and no result is returned.
                token.ThrowIfCancellationRequested();

                ProgramResult programResult = BuildProgramResult(results, deviceCountForProgram);

                // A device entry is null on success. lastError maps each serial number to its
                // message; ToDictionary throws if two failed devices report the same serial
                // number.
                var logSummary = new
                {
                    result = results.All(exception => exception == null),
                    lastError = results.Where(deviceResult => deviceResult?.Error != null).ToDictionary(deviceResult => deviceResult.SerialNumber, deviceResult => deviceResult.Error.Message)
                };
                contextData.ChangeContextData(logSummary);
                Logger.LogInformation("Program summary. {@ContextData}.", contextData);
                Logger.LogDebug("Operation completed. {@ContextData}.", contextData);
                return programResult;
            }
            catch (Exception e)
            {
                // Cancellation is logged at information level and is not passed to OnError; every
                // other error also reaches OnError. Both are rethrown.
                if (e is OperationCanceledException)
                {
                    contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                    Logger.LogInformation("{@ContextData}.", contextData);
                }
                else
                {
                    if (((CalreTec.Logging.ContextData.ContextData)contextData).ErrorInfo.IsNotNull())
                    {
                        Logger.LogError("{@ContextData}.", contextData);
                    }
                    else
                    {
                        contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                        Logger.LogError(e, "{@ContextData}.", contextData);
                    }
                    OnError(e);
                }
                throw;
            }
            finally
            {
                #region close devices
                // This loop runs before the queued removals are applied, so indexes 0 to N-1 still
                // refer to the devices that were programmed. When a guard threw before the count
                // was set, the count is 0 and nothing is closed.
                for (int i = 0; i < deviceCountForProgram; i++)
                    await Devices[i].Close();
                #endregion

                #region remove all devices that dettached during the process.
                // Each dequeue and Devices change is done under the composite lock, so a detector
                // handler that touches the same collections cannot interleave with a single step.
                while (_removedDevicesDuringProcess.Count > 0)
                {
                    await CompositeDevicesLockObj.WaitAsync(CancellationToken.None);
                    Devices.Remove(_removedDevicesDuringProcess.Dequeue());
                    CompositeDevicesLockObj.Release();
                }
                #endregion

                #region add all devices that arrived during the process.
                // Reconnected devices are appended after removals are applied. A device that was
                // unplugged and came back therefore ends up at the end of Devices.
                while (_arrivedDevicesDuringProcess.Count > 0)
                {
                    await CompositeDevicesLockObj.WaitAsync(CancellationToken.None);
                    CompositeDevice device = _arrivedDevicesDuringProcess.Dequeue();
                    Devices.Add(device);
                    CompositeDevicesLockObj.Release();
                }
                // Devices first seen during the run join Devices after the reconnected ones;
                // clearing the dictionary readies it for the next run.
                foreach (var newDevice in _arrivedDevicesDuringProcessThatWerentAtBeggining)
                {
                    Devices.Add(newDevice.Value);
                }
                _arrivedDevicesDuringProcessThatWerentAtBeggining.Clear();
                #endregion

                // These are set last, so the Configuration setter and the arrival handlers treat
                // the run as finished only once Devices has been brought up to date.
                Progress = 100;
                InProcess = false;
            }
        }

        #endregion

        #region Private Method
        /// <summary>
        /// Collects the WinUSB paths for every registration GUID first. It then removes each
        /// current device through the USB removal handler and feeds every collected path through
        /// the USB arrival handler, so Devices is rebuilt from what is attached now. The while loop
        /// removes Devices[0] each time, so it depends on each removal actually taking that entry
        /// out of Devices.
        /// </summary>
        protected async Task RefreshDevices()
        {
            List<string> devicesPath = new List<string>();
            foreach (IRegistable registeredUsbDevice in RegisteredDevices)
                devicesPath.AddRange(WinUSBWrapper.GetDevicePaths(((IUsbRegistable)registeredUsbDevice).DeviceGuid));

            while (Devices.Count > 0)
                await UsbDeviceDetector_DeviceRemoved(this, new DeviceDetectedEventArgs(Devices[0].Model.Port.Port.DevicePath));
            
            foreach (string device in devicesPath)
                await UsbDeviceDetector_DeviceArrived(this, new DeviceDetectedEventArgs(device));
        }

        /// <summary>
        /// The last DeviceCountAction found across all program elements sets the count, capped at
        /// Devices.Count; with no such action, every device is returned. For example,
        /// MaxDeviceCount 3 with 5 devices gives 3 serials, and MaxDeviceCount 8 with 5 devices
        /// gives 5. The sequence is lazy: Take runs against Devices each time the result is
        /// enumerated.
        /// </summary>
        protected IEnumerable<string> GetDeviceCountForProgram()
        {
            var deviceCount = -1;
            foreach (ProgramElement p in Configuration.ProgramElements)
            {
        
                foreach (ArgumentsActionBase x in p.Actions)
                    if (x is DeviceCountAction)
                    {
                        var countAction = x as DeviceCountAction;
                        deviceCount = (countAction.MaxDeviceCount <= Devices.Count) ? countAction.MaxDeviceCount : Devices.Count;
                    }
            }

            deviceCount = (deviceCount == -1) ? Devices.Count : deviceCount;

            return Devices.Select(device => device.DeviceInformation.SerialNumber).Take(deviceCount);
        }
        protected void OnError(Exception exp, string message = null,
                               [CallerMemberName] string callerMemberName = null,
                               [CallerFilePath] string callerFilePath = null,
                               [CallerLineNumber] int callerLineNumber = 0)
        {
        }
        /// <summary>
        /// A hook for derived managers. When it returns false, AddToCompositeDevices disposes the
        /// arriving device and does not track it.
        /// </summary>
        protected virtual bool IsAddDevice(IDevice device)
        {
            return true;
        }
        /// <summary>
        /// The sixth constructor argument is always null here, so every context starts with no
        /// progress value.
        /// </summary>
        protected ContextDataWithProgress NewContextData(object request = null, object response = null, object status = null, Error errorInfo = null, object info = null)
        {
            return new ContextDataWithProgress(request, response, status, errorInfo, info, null);
        }
        /// <summary>
        /// One task per device: it opens the device, attaches the run's progress handler, programs
        /// the device with its own read-only clone of the configuration, and closes it. It returns
        /// null on success and a result with the serial number and exception on failure. A canceled
        /// device yields a result with a null Error, which makes the run's Result false but leaves
        /// that device out of LastError.
        /// </summary>
        private Task<ProgramDeviceResult> ProgramDevice(CompositeDevice device, int deviceIndex, int deviceCountForProgram,
            PropertyChangedEventHandler itemChanged, CancellationToken token)
        {
            var parameters = new
            {
                deviceSN = device.DeviceInformation.SerialNumber,
                deviceIndex = deviceIndex,
                deviceCount = deviceCountForProgram,
                cancelled = token.IsCancellationRequested
            };
            ContextDataWithProgress contextData = NewContextData(parameters);

            // Because the token is passed to Task.Run, a token already canceled keeps the delegate
            // from running; the task ends canceled, and WhenAll in ProgramAsync throws.
            return Task.Run(async () =>
                                  {
                                      ProgramDeviceResult error = null;
                                      try
                                      {
                                          Logger.LogInformation("Operation started. {@ContextData}.", contextData);
                                          await device.Open();
                                          device.PropertyChanged += itemChanged;
                                          // Each concurrent device task gets its own clone, so no
                                          // two tasks share one configuration object.
                                          await device.ProgramAsync(_configurationFactory.CloneForReadOnlyOperations(_configuration), token);
                                          await device.Close();
                                          Logger.LogInformation("Operation completed. {@ContextData}.", contextData);
                                      }
                                      catch (Exception e)
                                      {
                                          error = new ProgramDeviceResult {SerialNumber = device.DeviceInformation.SerialNumber};
                                          // An AggregateException with one inner exception is
                                          // unwrapped and classified by that inner exception. With
                                          // several, it is logged and rethrown, which faults this
                                          // task and so the whole WhenAll.
                                          if (e is AggregateException agrExc)
                                          {
                                              if (agrExc.InnerExceptions.Count > 1)
                                              {
                                                  contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(agrExc));
                                                  Logger.LogError(agrExc, "{@ContextData}.", contextData);
                                                  OnError(agrExc);
                                                  throw;
                                              }
                                              e = agrExc.InnerExceptions[0];
                                          }
                                          if (e is OperationCanceledException)
                                          {
                                              contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                                              Logger.LogDebug("{@ContextData}.", contextData);
                                              error.Error = null;
                                          }
                                          else
                                          {
                                              if (((CalreTec.Logging.ContextData.ContextData)contextData).ErrorInfo.IsNotNull())
                                              {
                                                  Logger.LogError("{@ContextData}.", contextData);
                                              }
                                              else if (e is SwitchDeviceModeFailedException)
                                              {
                                                  _removedDevicesDuringProcess.Enqueue(device);
                                                  contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                                                  Logger.LogError("{@ContextData}.", contextData);
                                              }
                                              else
                                              {
                                                  contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                                                  Logger.LogError(e, "{@ContextData}.", contextData);
                                              }

                                              OnError(e);
                                              error = new ProgramDeviceResult
                                              {
                                                  SerialNumber = device.DeviceInformation.SerialNumber,
                                                  Error = e
                                              };
                                          }
                                      }
                                      finally
                                      {
                                          await device.Close();
                                          // Detaching the handler keeps a device that stays in
                                          // Devices from updating this run's progress once its
                                          // task has ended.
                                          device.PropertyChanged -= itemChanged;
                                      }
                                      return error;
                                  }, token);
        }

        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ProgressPropertyName)
            {
                double prgrsPerDevice = 1.0 / Devices.Count;
                int p = (int)Devices.Sum(item => item.Progress * prgrsPerDevice);
                Progress = p;
            }
        }
        #endregion

        #region Detectors

        /// <summary>
        /// Routes an arrival by the uppercase prefix of the path; a prefix matches when the
        /// uppercase enum name contains it. For example, a path beginning with the characters
        /// \\?\USB followed by # gives the prefix "USB", and "USBRAW" contains it, so the USB
        /// handler runs. A prefix that matches neither name throws NotSupportedException.
        /// </summary>
        private async Task CompositeDeviceDetector_DeviceArrived(object sender, DeviceDetectedEventArgs args)
        {
            string commTypeName = ExtractCommunicationTypeFromDevicePath(args.DevicePath);
            if (CommunicationTypes.UsbRaw.ToString().ToUpper().Contains(commTypeName))
            {
                await UsbDeviceDetector_DeviceArrived(sender, args);
            }
            else if (CommunicationTypes.AiOBle.ToString().ToUpper().Contains(commTypeName))
            {
                await BleDeviceDetector_DeviceArrived(sender, args);
            }
            else
            {
                throw new NotSupportedException("Not supported device communication type.");
            }
        }

        /// <summary>
        /// Uses the same prefix matching as the arrival router, so a given path always reaches the
        /// same transport's handlers for both arrival and removal.
        /// </summary>
        private async Task CompositeDeviceDetector_DeviceRemoved(object sender, DeviceDetectedEventArgs args)
        {
            string commTypeName = ExtractCommunicationTypeFromDevicePath(args.DevicePath);
            if (CommunicationTypes.UsbRaw.ToString().ToUpper().Contains(commTypeName))
            {
                await UsbDeviceDetector_DeviceRemoved(sender, args);
            }
            else if (CommunicationTypes.AiOBle.ToString().ToUpper().Contains(commTypeName))
            {
                await BleDeviceDetector_DeviceRemoved(sender, args);
            }
            else
            {
                throw new NotSupportedException("Not supported device communication type.");
            }
        }

        private void CompositeDeviceDetector_DetectionFinished(object sender, object args)
        {
            // Re-raises the detector's event with this manager as the sender.
            DevicesScanningFinished?.Invoke(this);
        }

        private void CompositeDeviceDetector_DetectionStatusChanged(object o, bool isDetectionStatusOn)
        {
            DetectionStatusChanged?.Invoke(this, isDetectionStatusOn);
        }

        /// <summary>
        /// Clears the flag for this removal, then delegates under the name
        /// UsbDeviceDetector_DeviceRemoved. RemoveFromCompositeDevices checks that name before
        /// raising DetectedDeviceRemoved or DeviceDisconnected. Errors are logged and not rethrown,
        /// so callers such as RefreshDevices and the power handler continue with the next device.
        /// </summary>
        private async Task UsbDeviceDetector_DeviceRemoved(object sender, DeviceDetectedEventArgs args)
        {
            wasRemovedDuringProccess = false;
            var parameters = new { devicePath = args.DevicePath };
            ContextDataWithProgress contextData = NewContextData(parameters);
            try
            {
                Logger.LogInformation("Operation started. {@ContextData}.", contextData);
                await RemoveFromCompositeDevices(args.DevicePath, contextData);
                Logger.LogInformation("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception e)
            {
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                Logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
            }
        }

        /// <summary>
        /// Gets the device from the factory by path and opens it to read its device information. If
        /// its port uses an AiO serializer, the port is replaced with a raw AiO port whose
        /// serializer matches the data-dictionary version. The device is always closed again before
        /// it is added. An AiO device with missing device information is switched to DFU instead of
        /// being added. Errors are logged and not rethrown.
        /// </summary>
        private async Task UsbDeviceDetector_DeviceArrived(object sender, DeviceDetectedEventArgs args)
        {
            var parameters = new { devicePath = args.DevicePath };
            ContextDataWithProgress contextData = NewContextData(parameters);
            try
            {
                Logger.LogInformation("Operation started. {@ContextData}.", contextData);

                Logger.LogDebug("Try to find device in factory. {@ContextData}.", contextData);
                CDeviceBase device = (CDeviceBase)_devicesFactory.GetDevice(args.DevicePath);
                Logger.LogDebug("Device was found in factory. {@ContextData}.", contextData);

                AiODeviceBase aioDevice = device as AiODeviceBase;
                bool isDeviceInfoCorrupted;
                try
                {
                    await device.Open();
                    // The version-specific serializer is chosen only after Open, because
                    // DataDictionaryVersion is read from the opened device.
                    if (device.Port.Serializer is AiOSerializer)
                    {
                        AiOFactoryId serializerId = GetSerializer(device.DeviceInformation.DataDictionaryVersion, CommunicationTypes.UsbRaw);
                        ISerializable serializer = new AiOSerializerFactory().CreateInstance(serializerId);
                        if (aioDevice.Port.IsOpen)
                            await device.Close();
                        aioDevice.Port = ((DevicesFactory)_devicesFactory).SpPortFactory.GetPort<CalreTec.IO.Ports.AiORaw.AiOPort>(args.DevicePath, serializer);
                    }
                    isDeviceInfoCorrupted = false;
                }
                catch (DeviceInformationMissingExceptionException e)
                {
                    // Only AiO devices can recover through SwitchToDfu; for any other device, the
                    // missing information is logged and rethrown to the outer catch.
                    if (aioDevice == null)
                    {
                        contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                        Logger.LogError("{@ContextData}.", contextData);
                        throw;
                    }
                    isDeviceInfoCorrupted = true;
                }
                finally
                {
                    if (device.IsOpen)
                        await device.Close();
                }
                if (isDeviceInfoCorrupted)
                {
                    contextData.Clone();
                    ((CalreTec.Logging.ContextData.ContextData)contextData).ErrorInfo = null;
                    Logger.LogWarning("Device information is corrupted, switching to DFU mode. {@ContextData}.", contextData);
                    // The corrupted device is not added to Devices here.
                    await aioDevice.SwitchToDfu();
                }
                else
                {
                    // The caller name is UsbDeviceDetector_DeviceArrived, so a new device added
                    // outside a run raises DetectedDeviceArrived.
                    await AddToCompositeDevices(device, args.DevicePath, contextData);
                    Logger.LogInformation("Operation completed. {@ContextData}.", contextData);
                }
            }
            catch (Exception e)
            {
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                Logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
            }
        }

        /// <summary>
        /// Takes the BLE lock before filtering; the early return releases the lock by hand because
        /// the try/finally starts below it. The handler only takes the device out of BleDevices,
        /// raising DetectedDeviceRemoved when that succeeds. Opened BLE devices leave Devices
        /// through BleDeviceWasDisconnected or CloseBleGattDevice instead.
        /// </summary>
        private async Task BleDeviceDetector_DeviceRemoved(object sender, DeviceDetectedEventArgs args)
        {
            await BluetoothDevicesLockObj.WaitAsync();
            if (!args.DevicePath.Contains(BleGenericProductId))
            {
                BluetoothDevicesLockObj.Release();
                return;
            }
            wasRemovedDuringProccess = false;
            var parameters = new { devicePath = args.DevicePath };
            ContextDataWithProgress contextData = NewContextData(parameters);
            try
            {
                Logger.LogInformation("Operation started. {@ContextData}.", contextData);

                AiOBleDevice bleDevice = FindBleDeviceByItsPath(args.DevicePath);
                if (bleDevice == null)
                {
                    Logger.LogDebug("Ble device was not found in the discovery/enumeration list");
                }
                else if (BleDevices.Remove(bleDevice))
                {
                    Logger.LogDebug("Ble device was successfully removed from the discovery/enumeration list");
                    DetectedDeviceRemoved?.Invoke(this, bleDevice);
                }
                else
                {
                    Logger.LogDebug("Ble device was failed to be removed from the discovery/enumeration list");
                }
               
               
               
                Logger.LogInformation("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception e)
            {
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                Logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
            }
            finally
            {
                BluetoothDevicesLockObj.Release();
            }
        }

        /// <summary>
        /// Adds a newly discovered BLE device to BleDevices and raises DetectedDeviceArrived. A
        /// path whose serial part already matches an entry is ignored, so repeated advertisements
        /// add no duplicates. The return inside the try still releases the lock through the
        /// finally.
        /// </summary>
        private async Task BleDeviceDetector_DeviceArrived(object sender, DeviceDetectedEventArgs args)
        {
            await BluetoothDevicesLockObj.WaitAsync();
            if (!args.DevicePath.Contains(BleGenericProductId))
            {
                BluetoothDevicesLockObj.Release();
                return;
            }
            var parameters = new { devicePath = args.DevicePath };
            ContextDataWithProgress contextData = NewContextData(parameters);
            try
            {
                Logger.LogInformation("Operation started. {@ContextData}.", contextData);

                AiOBleDevice bleDevice = FindBleDeviceByItsPath(args.DevicePath);
                if (bleDevice != null)
                {
                    Logger.LogDebug("Ble device is already in the BLE devices list. {@ContextData}.", contextData);
                    return;
                }
                Logger.LogDebug("Try to find device in factory. {@ContextData}.", contextData);
                CDeviceBase device = (CDeviceBase)_devicesFactory.GetDevice(args.DevicePath);
                Logger.LogDebug("Device was found in factory. {@ContextData}.", contextData);

                var aioBleDevice = device as AiOBleDevice;
                BleDevices.Add(aioBleDevice);
                DetectedDeviceArrived?.Invoke(this, aioBleDevice);
            }
            catch (Exception e)
            {
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                Logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
            }
            finally
            {
                BluetoothDevicesLockObj.Release();
            }
        }

        /// <summary>
        /// Takes the composite lock and looks for a tracked device with the same serial number.
        /// Serials are compared after trimming leading zeros and whitespace, so "000123 " and "123"
        /// both become "123" and match, and blank serials never match. callerName comes from
        /// CallerMemberName and decides whether DetectedDeviceArrived is raised.
        /// </summary>
        private async Task AddToCompositeDevices(CDeviceBase device, string devicePath, ContextDataWithProgress contextData, [CallerMemberName] string callerName = null)
        {
            await CompositeDevicesLockObj.WaitAsync();
            try
            {
                CompositeDevice compositeDevice =
                    Devices.FirstOrDefault(p =>
                    {
                        if (string.IsNullOrWhiteSpace(p.DeviceInformation.SerialNumber)) 
                            return false;

                        return p.DeviceInformation.SerialNumber.TrimStart(new[] { '0' }).Trim() ==
                            device.DeviceInformation.SerialNumber.TrimStart(new[] { '0' }).Trim();
                    });
                if (compositeDevice != null)
                {
                    // A device in the middle of a mode switch has dropped its sub-device and is
                    // coming back on a new path. The new device is attached to the same composite,
                    // and any queued removal is cancelled so the end of the run does not drop it.
                    if (compositeDevice.IsSwitchingTheMode)
                    {
                        if (_removedDevicesDuringProcess.Contains(compositeDevice))
                        {
                            RemoveDeviceFromQueue(compositeDevice, _removedDevicesDuringProcess);
                        }
                        Logger.LogDebug("Device was found in the registry (was added as part of Switching mode). {@ContextData}.", contextData);
                        compositeDevice.SetDevice(device);
                    }
                    else
                    {
                        Logger.LogDebug("Device was found in the registry (The same device was reconnect during the process), will be added after the process completes. {@ContextData}.", contextData);
                        // A device that was queued for removal during the run and has come back is
                        // taken off the removal queue, so the end of the run keeps it.
                        if (_removedDevicesDuringProcess.Contains(compositeDevice))
                        {
                            RemoveDeviceFromQueue(compositeDevice, _removedDevicesDuringProcess);
                        }

                        if (!Devices.Contains(compositeDevice))
                        {
                            _arrivedDevicesDuringProcess.Enqueue(compositeDevice);
                        }
                    }
                }
                else
                {
                    if (IsAddDevice(device))
                    {
                        // Outside a run, the device joins Devices at once. During a run, it is
                        // stored by path, because Devices must keep its order while ProgramAsync
                        // indexes into it.
                        if (!InProcess)
                        {
                            var compDevice = await _compositeDeviceBuilder.Build(device);
                            Devices.Add(compDevice);
                            // Only USB arrivals announce new devices here; BLE devices were
                            // already announced by the BLE arrival handler when they were
                            // discovered.
                            if (callerName == "UsbDeviceDetector_DeviceArrived")
                            {
                                DetectedDeviceArrived?.Invoke(this, compDevice);
                            }
                        }
                        else
                        {
                            Logger.LogDebug("Device arrived during the process, will queued and added after process completes. {@ContextData}.", contextData);
                            var compDevice = await _compositeDeviceBuilder.Build(device);
                            _arrivedDevicesDuringProcessThatWerentAtBeggining.Add(devicePath, compDevice);
                        }
                    }
                    else
                    {
                        // Devices rejected by IsAddDevice are disposed here because nothing else
                        // keeps a reference to them.
                        device.Dispose();
                        Logger.LogInformation("Device was ignored. {@ContextData}.", contextData);
                    }
                }
            }
            finally
            {
                CompositeDevicesLockObj.Release();
            }
        }

        /// <summary>
        /// Finds the tracked device whose port path has the same serial as the removed path,
        /// trimming leading zeros and whitespace as AddToCompositeDevices does. With no match, it
        /// treats the path as a device that first arrived during the run and drops it from the
        /// pending collections. A path found in neither place makes the dictionary indexer throw
        /// KeyNotFoundException, which the calling handler logs.
        /// </summary>
        private async Task RemoveFromCompositeDevices(string devicePath, ContextDataWithProgress contextData, [CallerMemberName] string callerName = null)
        {
            await CompositeDevicesLockObj.WaitAsync();
            try
            {
                string usbSerialNumber = USBHelper.GetSerialNumberFromDevicePath(devicePath);
                CompositeDevice compositeDevice = Devices.FirstOrDefault(p =>
                    {
                        if (p.Model != null)
                        {
                            string sn = USBHelper.GetSerialNumberFromDevicePath(p.Model.Port.Port.DevicePath);
                            return usbSerialNumber.TrimStart(new[] { '0' }).Trim() ==
                                   sn.TrimStart(new[] { '0' }).Trim();
                        }
                        return false;
                    });
                if (compositeDevice == null)
                {
                    contextData = contextData.ChangeContextData(errorInfo: new Error {ErrorMessage = "Device wasn't found in the registry.", Value = devicePath, ErrorParam = nameof(compositeDevice)});
                    Logger.LogError("{@ContextData}.", contextData);

                    CompositeDevice removedDevice = _arrivedDevicesDuringProcessThatWerentAtBeggining[devicePath];
                    foreach (CompositeDevice xdevice in _arrivedDevicesDuringProcess)
                    {
                        if (xdevice.DeviceInformation.SerialNumber == removedDevice.DeviceInformation.SerialNumber )
                        {
                            RemoveDeviceFromQueue(xdevice, _arrivedDevicesDuringProcess);
                        }
                    }

                    _arrivedDevicesDuringProcessThatWerentAtBeggining.Remove(devicePath);
                    return;
                }

                // Mode-switching devices skip this branch because their composite must survive to
                // receive the new sub-device. Other devices are marked unplugged. Outside a run,
                // they are removed, closed and disposed; during a run, they are queued for removal
                // at the end.
                if (!compositeDevice.IsSwitchingTheMode)
                {
                    compositeDevice.IsUnplugged = true;
                    // The first unplug during a run records an IOException as LastError, queues
                    // the device for removal, drops it from the arrival queue and sets both flags.
                    // A device that already had a LastError skips this and is handled by the block
                    // below.
                    if (compositeDevice.LastError == null)
                    {
                        if (InProcess)
                        {
                            contextData = contextData.ChangeContextData(status: "Device was unplugged", info: compositeDevice.DeviceInformation.SerialNumber);
                            Logger.LogError("Device was unplugged. {@contextData}", contextData);
                            DeviceWasRemoved = true;
                            _removedDevicesDuringProcess.Enqueue(compositeDevice);
                            if (_arrivedDevicesDuringProcess.Contains(compositeDevice))
                            {
                                RemoveDeviceFromQueue(compositeDevice, _arrivedDevicesDuringProcess);
                            }
                            compositeDevice.LastError = new System.IO.IOException("Device was unplugged.");
                            wasRemovedDuringProccess = true;
                        }
                    }

                    if (InProcess)
                    {
                        // This is reached during a run only when the block above did not queue the
                        // device, for example when it already had a LastError. The device is
                        // queued and closed here instead.
                        if (!wasRemovedDuringProccess)
                        {
                            contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(compositeDevice.LastError));
                            ((CalreTec.Logging.ContextData.ContextData)contextData).Info = new { msg = "Device is in process, will be queued and removed after the process completes." };
                            Logger.LogError("{@ContextData}.", contextData);

                            _removedDevicesDuringProcess.Enqueue(compositeDevice);
                            await compositeDevice.Close();
                            wasRemovedDuringProccess = false;
                        }
                    }
                    else
                    {
                        // Read before Close, which changes IsOpen. It decides between
                        // DetectedDeviceRemoved for an idle device and DeviceDisconnected for one
                        // a client had opened.
                        bool wasAlreadyOpenedBefore = compositeDevice.IsOpen;
                        Devices.Remove(compositeDevice);
                        compositeDevice.PropertyChanged -= item_PropertyChanged;
                        await compositeDevice.Close();
                        compositeDevice.Dispose();

                        // Only the USB removal handler raises these events; BLE removals report
                        // through BleDeviceWasDisconnected or not at all.
                        if (callerName == "UsbDeviceDetector_DeviceRemoved")
                        {
                            if (!wasAlreadyOpenedBefore)
                            {
                                DetectedDeviceRemoved?.Invoke(this, compositeDevice);
                            }
                            else
                            {
                                DeviceDisconnected?.Invoke(this, compositeDevice);
                            }
                        }
                    }

                    // The static device cache is keyed by serial number, so a device with a blank
                    // serial has no entry to remove.
                    if (!string.IsNullOrWhiteSpace(compositeDevice.DeviceInformation.SerialNumber))
                    {
                        contextData = contextData.Clone();
                        ((CalreTec.Logging.ContextData.ContextData)contextData).ErrorInfo = null;
                        Logger.LogDebug("Device was found in the cache. {@ContextData}.", contextData);
                        CDeviceBase.RemoveDeviceFromChache(compositeDevice.DeviceInformation.SerialNumber);
                        Logger.LogDebug("Device removed from the cache. {@ContextData}.", contextData);
                    }
                }
                else
                {
                    // During a run, the device is queued once, so the end of the run removes it
                    // unless its re-arrival takes it back off the queue. Only the sub-device is
                    // closed and detached, and the composite stays in Devices for the device's
                    // return in its new mode.
                    if (InProcess)
                    {
                        if (!_removedDevicesDuringProcess.Contains(compositeDevice))
                            _removedDevicesDuringProcess.Enqueue(compositeDevice);
                    }
                    Logger.LogDebug("Device is in Switching mode only the sub-device will be removed. {@ContextData}." , contextData);
                    await compositeDevice.Model.Close();
                    await compositeDevice.RemoveDevice();
                    Logger.LogDebug("Device is in Switching mode the sub-device was removed. {@ContextData}.", contextData);
                }
            }
            finally
            {
                CompositeDevicesLockObj.Release();
            }
        }

        /// <summary>
        /// Matches on the serial number taken from the device path, trimming leading zeros and
        /// whitespace as the composite lookups do. Entries without a port are skipped, and every
        /// entry must be an AiOBleDevice for the cast to succeed. It returns null when nothing
        /// matches.
        /// </summary>
        private AiOBleDevice FindBleDeviceByItsPath(string devicePath)
        {
            string usbSerialNumber = USBHelper.GetSerialNumberFromDevicePath(devicePath);
            IDetectableDevice device =
                BleDevices.FirstOrDefault(p =>
                {
                    var bleDevice = (AiOBleDevice) p;
                    if (bleDevice.Port?.Port == null)
                    {
                        return false;
                    }
                    string sn = USBHelper.GetSerialNumberFromDevicePath(bleDevice.Port.Port.DevicePath);
                    return usbSerialNumber.TrimStart(new[] { '0' }).Trim() == sn.TrimStart(new[] { '0' }).Trim();
                });
            return (AiOBleDevice)device;
        }

        /// <summary>
        /// Runs when an opened BLE port reports a disconnect. The composite is found by port
        /// reference before removal, because outside a run the removal takes it out of Devices. It
        /// then unsubscribes and raises DeviceDisconnected with that composite, which is null when
        /// none matched. Being async void, its exceptions are not returned to the port that raised
        /// the event.
        /// </summary>
        private async void BleDeviceWasDisconnected(object sender)
        {
            var blePort = (IPort)sender;
            var parameters = new { port = blePort };
            ContextDataWithProgress contextData = NewContextData(parameters);
            CompositeDevice bleDevice = Devices.FirstOrDefault(p =>
            {
                if (p.Model?.Port?.Port == null)
                {
                    return false;
                }
                return p.Model.Port.Port == blePort;
            });
            // The caller name here matches neither name that RemoveFromCompositeDevices checks, so
            // the DeviceDisconnected raised below is the only notification for this removal.
            await RemoveFromCompositeDevices(blePort.DevicePath, contextData);
            ((IBlePort)sender).DeviceDisconnected -= BleDeviceWasDisconnected;
            DeviceDisconnected?.Invoke(this, bleDevice);
        }

        internal static AiOFactoryId GetSerializer(string dataDictionaryVersion, CommunicationTypes commType)
        {
            Version dataDictionaryVersionToSet = Version.Parse(dataDictionaryVersion);

            AiOFactoryId serializerIdToSet;
            if (commType == CommunicationTypes.UsbRaw)
            {
                if (dataDictionaryVersionToSet.CompareTo(new Version(1, 0, 0, 0)) == 0)
                {
                    serializerIdToSet = AiOFactoryId.Init;
                }
                else if (dataDictionaryVersionToSet.CompareTo(new Version(1, 5, 0, 0)) == 0)
                {
                    serializerIdToSet = AiOFactoryId.Cog105;
                }
                else if (dataDictionaryVersionToSet.CompareTo(new Version(1, 6, 0, 0)) == 0)
                {
                    serializerIdToSet = AiOFactoryId.Cog106;
                }
                else if (dataDictionaryVersionToSet.CompareTo(new Version(1, 7, 0, 0)) == 0)
                {
                    serializerIdToSet = AiOFactoryId.MTX107;
                }
                else if (dataDictionaryVersionToSet.CompareTo(new Version(1, 8, 0, 0)) == 0)
                {
                    serializerIdToSet = AiOFactoryId.MTX108;
                }
                else
                {
                    throw new NotSupportedException("No matching Serializer Id was found according to the given Data Dictionary version " + dataDictionaryVersion);
                }
            }
            else if (commType == CommunicationTypes.AiOBle)
            {
                if (dataDictionaryVersionToSet.CompareTo(new Version(1, 0, 0, 0)) == 0)
                {
                    serializerIdToSet = AiOFactoryId.InitBle;
                }
                else if (dataDictionaryVersionToSet.CompareTo(new Version(1, 8, 0, 0)) == 0)
                {
                    serializerIdToSet = AiOFactoryId.MTXBle108;
                }
                else
                {
                    throw new NotSupportedException("No matching Serializer Id was found according to the given Data Dictionary version " + dataDictionaryVersion);
                }
            }
            else
            {
                throw new NotSupportedException("No matching Serializer Id was found according to the given communication type" + commType);
            }
            return serializerIdToSet;
        }
        #endregion
        #region Helper Functions
        /// <summary>
        /// Drains the queue into a temporary one, dropping every entry equal to the device, then
        /// refills it in the original order. For example, [A, B, A, C] without A becomes [B, C].
        /// </summary>
        private static void RemoveDeviceFromQueue(CompositeDevice device, Queue<CompositeDevice> DeviceQueue)
        {
            Queue<CompositeDevice> tempQ = new Queue<CompositeDevice>();
            while (DeviceQueue.Count > 0)
            {
                CompositeDevice queuesDevice = DeviceQueue.Dequeue();
                if (!queuesDevice.Equals(device))
                {
                    tempQ.Enqueue(queuesDevice);
                }
            }

            while (tempQ.Count > 0)
            {
                DeviceQueue.Enqueue(tempQ.Dequeue());
            }
        }

        /// <summary>
        /// Takes the text before the first '#', removes backslashes and question marks, and
        /// uppercases the result. A path starting with '#' gives an empty string, which every enum
        /// name contains, so the arrival and removal routers send it to the USB handlers.
        /// </summary>
        private static string ExtractCommunicationTypeFromDevicePath(string devicePath)
        {
            return devicePath.Split('#')[0].Replace(@"\", string.Empty).Replace(@"?", string.Empty).ToUpper();
        }
       
        /// <summary>
        /// Decides from the registrations alone whether each detector type is needed; with none,
        /// Any returns false and that detector is not added. Each registration must be a
        /// CompositeRegistrationObj, and any other type passed as detectorType throws
        /// NotSupportedException.
        /// </summary>
        private bool IsDetectorRequired(Type detectorType)
        {
            bool retVal;
            if (detectorType == typeof (USBDeviceDetector))
            {
                retVal = RegisteredDevices.Any(regDevice => ((CompositeRegistrationObj) regDevice).IsGuidSupported);
            }
            else if (detectorType == typeof (BleDeviceDetector))
            {
                retVal = RegisteredDevices.Any(regDevice => ((CompositeRegistrationObj) regDevice).IsDeviceNameSupported);
            }
            else
            {
                throw new NotSupportedException($"Device detector of type {detectorType} is not supported.");
            }
            return retVal;
        }
        #endregion

        #region Restriction Licensing

        /// <summary>
        /// Subscribes through WMI in root\CIMV2 to power-management events. The device paths are
        /// collected outside the lock, and the lock serializes overlapping events. Every non-null
        /// property of an event is compared as text, so either branch runs when any property's text
        /// equals its value. Wait blocks the watcher thread until each removal or arrival finishes,
        /// one device at a time. The handlers catch their own errors, so a failing device does not
        /// stop the loop.
        /// </summary>
        private void InitPowerEvents()
        {
            var query = new WqlEventQuery();
            var scope = new ManagementScope(@"root\CIMV2");
            query.EventClassName = "Win32_PowerManagementEvent";
            _managementEventWatcher = new ManagementEventWatcher(scope, query);
            _managementEventWatcher.EventArrived += (sender, args) =>
                                                    {
                                                        List<string> devices = new List<string>();
                                                        foreach (IRegistable registeredUsbDevice in RegisteredDevices)
                                                            devices.AddRange(WinUSBWrapper.GetDevicePaths(((IUsbRegistable)registeredUsbDevice).DeviceGuid));

                                                        lock (PowerStatusChangedLocker)
                                                        {
                                                            foreach (PropertyData prop in args.NewEvent.Properties)
                                                            {
                                                                if (prop?.Value == null)
                                                                    continue;
                                                                if (prop.Value.ToString().Equals("4"))//Can be System In Suspend state
                                                                {
                                                                    // Each device in a snapshot of Devices is removed once,
                                                                    // so the loop ends even when a removal is only queued.
                                                                    foreach (CompositeDevice suspendedDevice in Devices.ToList())
                                                                        UsbDeviceDetector_DeviceRemoved(this, new DeviceDetectedEventArgs(suspendedDevice.Model.Port.Port.DevicePath)).Wait();
                                                                }

                                                                if (prop.Value.ToString().Equals("7"))//Can be System Resume from Suspend state
                                                                {
                                                                    // The paths were read when the event arrived, so
                                                                    // devices attached after that moment are not
                                                                    // re-added here.
                                                                    foreach (string device in devices)
                                                                    {
                                                                        UsbDeviceDetector_DeviceArrived(this, new DeviceDetectedEventArgs(device)).Wait();
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    };
            _managementEventWatcher.Start();
        }

        private void StopManagementEventWatcher()
        {
            _managementEventWatcher.Stop();
        }

        #endregion
        #region IDisposable

        /// <summary>
        /// Runs Dispose(true), suppresses the finalizer, and then stops the WMI watcher.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            StopManagementEventWatcher();
        }

        ~CfuDeviceManagerBase()
        {
            // Dispose(false) returns immediately, so the finalizer releases nothing itself.
            Dispose(false);
        }

        /// <summary>
        /// Does work only when called from Dispose: it disposes the detector and then closes every
        /// device in Devices.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            if (_compositeDeviceDetector != null)
            {
                _compositeDeviceDetector.DeviceArrived -= async (sender, args) => await CompositeDeviceDetector_DeviceArrived(sender, args);
                _compositeDeviceDetector.DeviceRemoved -= async (sender, args) => await CompositeDeviceDetector_DeviceRemoved(sender, args);
                _compositeDeviceDetector.DetectionFinished -= CompositeDeviceDetector_DetectionFinished;
                _compositeDeviceDetector.DetectionStatusChanged -= CompositeDeviceDetector_DetectionStatusChanged;
                _compositeDeviceDetector.Dispose();

            }
            // Blocks until each device has closed; Close runs on the thread pool.
            foreach (var device in Devices)
                Task.Run(() => device.Close()).Wait();
        }
        #endregion

        /// <summary>
        /// Result is true only when every per-device entry is null. Succeeded is the programmed
        /// count minus the number of recorded errors, so canceled devices, which have a null Error,
        /// count as succeeded. For example, 5 programmed with 2 errors gives "3 Succeeded, 2
        /// Failed", followed by one "Last error on" line per failing serial.
        /// </summary>
        private ProgramResult BuildProgramResult(ProgramDeviceResult[] results, int deviceCountForProgram)
        {
            var programResult = new ProgramResult
            {
                Result = results.All(exception => exception == null)
            };
            if (!programResult.Result)
                programResult.LastError = results
                                          .Where(deviceResult => deviceResult?.Error != null)
                                          .ToDictionary(deviceResult => deviceResult.SerialNumber,
                                                        deviceResult => deviceResult.Error);
            int successfulCount = deviceCountForProgram - programResult.LastError.Count;
            int failedCount = programResult.LastError.Count;
            programResult.Summary =
                $"========== Program: {successfulCount} Succeeded, {failedCount} Failed ==========";
            foreach (KeyValuePair<string, Exception> deviceError in programResult.LastError)
            {
                programResult.Summary +=
                    Environment.NewLine +
                    $"Last error on {deviceError.Key}: {deviceError.Value.Message}";
            }
            return programResult;
        }

        private bool IsLicenseExpired()
        {
            // A license counts as expired only when its expiration is strictly earlier than the
            // current UTC time.
            return (_classes.ExpirationDate < DateTime.UtcNow);
        }

        /// <summary>
        /// A device task returns null for success; an instance with a null Error marks a canceled
        /// device.
        /// </summary>
        private class ProgramDeviceResult
        {
            public string SerialNumber { get; set; }
            public Exception Error { get; set; }
        }
    }
}
