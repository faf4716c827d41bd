using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using CalreTec.Actions;
using CalreTec.Extensions;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.Logging.ContextData;
using CalreTec.Platforms.Device;
using CalreTec.Platforms.Device.Properties;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.FirmwareUpgrader.Types.Device;
using static CalreTec.FirmwareUpgrader.Types.MemoryMappingElement;
using GalaSoft.MvvmLight;
using Microsoft.Extensions.Logging;
using CalreTec.Serializers.ProtoBufStyle;

namespace CalreTec.FirmwareUpgrader.Devices
{
    //===================================================================================================
    //===================================================================================================
    /// <summary>
    ///     Represents a base device with all common methods and properties.
    /// </summary>
    //===================================================================================================
    public abstract class CDeviceBase : ViewModelBase, IDevice
    {
        static CDeviceBase()
        {
            var serializer = new ProtoBufStyleSerializer();
            // Add assemblies with Proto attribute
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.FullName.StartsWith("CalreTec")))
            {
                // Assemblies listed by manifest module name in IgnoredAssembliesTypesMap are
                // skipped.
                if (IgnoredAssembliesTypesMap.IgnoredAssembliesTypesDict.ContainsKey(assembly.ManifestModule.Name))
                    continue;

                serializer.AddCatalog(assembly);
            }

            // One cache and one cleaner timer are shared by all instances of every derived device
            // class.
            DeviceInfoCache = new ConcurrentDictionary<string, CacheItem>();
            var timer = new System.Timers.Timer {Interval = 1000, AutoReset = true};
            timer.Elapsed += (sender, args) =>
            {
                try
                {
                    DeviceCacheCleanerLocker.EnterWriteLock();
                    // Entries whose last add or update is more than 10 seconds old are removed.
                    // The timer ticks every second, so an entry refreshed at t=0 is dropped at the
                    // first tick after t=10s, roughly 10 to 11 seconds later. Holding the write
                    // lock keeps AddorUpdateDeviceIntoChache from refreshing an entry while the
                    // sweep runs.
                    var items =
                        DeviceInfoCache.Where(
                            p => (DateTime.Now - p.Value.RegistrationTime) > new TimeSpan(0, 0, 0, 10)).ToArray();
                    if (items.Length == 0) return;
                    foreach (var item in items)
                    {
                        removeDeviceFromChache(item.Key);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    if (DeviceCacheCleanerLocker.IsWriteLockHeld) DeviceCacheCleanerLocker.ExitWriteLock();
                }
            };
            timer.Start();
        }

        #region Fields

        /// <summary>
        /// Per instance, so Open and Close are serialized for one device only; different devices
        /// can open and close at the same time.
        /// </summary>
        private readonly SemaphoreSlim _openCLoseLocker = new SemaphoreSlim(1);

        /// <summary>
        ///     Locker for cache cleaner;
        /// </summary>
        private static readonly ReaderWriterLockSlim DeviceCacheCleanerLocker = new ReaderWriterLockSlim();



        /// <summary>
        ///     Cached device information. For more details please see <see cref="CacheItem" />.
        /// </summary>
        protected static ConcurrentDictionary<string, CacheItem> DeviceInfoCache;

        private ArgumentsActionBase _currentAction;
        private IDeviceInformation _deviceInformation;
        private LicenseInfo _deviceLicense;
        private DeviceStatusInfo _deviceStatus;
        private bool _inProcess;

        private Exception _lastError;

        /// <summary>
        ///     Serial port.
        /// </summary>
        protected ISPPort _port;

        private int _progress;

        /// <summary>
        ///     Loging interface.
        /// </summary>
        protected ILogger<IDevice> Logger;

        #endregion


        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the CDeviceBase class.
        /// </summary>
        /// <param name="logger">Logger.</param>
        /// <param name="port">Serial port.</param>
        protected CDeviceBase(ILogger<IDevice> logger, ISPPort port)
        {
            Logger = logger;
            // InProcess starts false, so the Port setter accepts a new port until a derived class
            // marks an operation as running.
            InProcess = false;
            _port = port;
            _port.Error += port_Error;
            // _port must be assigned before this line, because the DeviceInformation setter passes
            // a non-blank serial number to Port.
            DeviceInformation = new DeviceInformation();
            // Virtual call from the constructor: an override runs before the derived class's
            // constructor body, so it cannot rely on fields set there.
            InitMemoryMapWithDefaultValue();
        }

        /// <summary>
        ///     Releases (unmanaged) resources.
        /// </summary>
        ~CDeviceBase()
        {
            // Resources will be destroyed with OS, if IDevice is opened.
            Dispose(false);
        }

        #endregion


        #region Public API

        /// <summary>
        ///     Opens a device.
        /// </summary>
        /// <exception cref="InvalidOperationException">If device already open.</exception>
        /// <exception cref="Exception">
        ///     In case of any errors propagate a platform-specific exceptions to a parent level. On
        ///     domain level, any exception will be repackage to a <see cref="CalreTec.Exceptions.MetaException" />.
        /// </exception>
        public async Task Open()
        {
            // Open and Close share one semaphore, so they never overlap on the same instance. The
            // context data records IsOpen as it was on entry.
            await _openCLoseLocker.WaitAsync();
            var contextData = NewContextData(status: new { IsOpen });

            try
            {
                Logger.LogDebug("Operation started. {@ContextData}.", contextData);

                // The error is attached to the context data before throwing so the catch block
                // logs it without rebuilding it.
                if (IsOpen)
                {
                    var ex = new InvalidOperationException("Device already open.");
                    contextData = contextData.ChangeContextData(errorInfo: ex.GetLogError(IsOpen, !IsOpen));
                    throw ex;
                }

                // if Port already open, this is mean that we are in batch mode. In this case we don't need to
                // open and close port, because if someone close it and doesn't open it after
                // all later operation will fail.
                if (!Port.IsOpen)
                    await Port.Open();

                // Runs after the port is open and before any device data is read.
                await OnISPPortOpened();

                // Device data is read before OpenInternal, and IsOpen becomes true only after both
                // succeed.
                await RetrieveDeviceData();
                await OpenInternal();

                // A successful open clears the error left by an earlier failure.
                LastError = null;
                IsOpen = true;

                contextData = contextData.ChangeContextData(status: new { IsOpen }, info: new { DeviceInformation });
                Logger.LogDebug("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception ex)
            {
                // Cancellation is logged at debug level and does not set LastError; every other
                // exception is logged as an error and stored through OnError.
                if (ex is OperationCanceledException)
                {
                    contextData = contextData.ChangeContextData(errorInfo: ex.GetLogError());
                    Logger.LogDebug("{@ContextData}.", contextData);
                }
                else
                {
                    // ErrorInfo is already set only when the device was found open; that error is
                    // logged without the exception object.
                    if (contextData.ErrorInfo.IsNotNull())
                        Logger.LogError("{@ContextData}.", contextData);
                    else
                    {
                        contextData = contextData.ChangeContextData(errorInfo: ex.GetLogError());
                        Logger.LogError(ex, "{@ContextData}.", contextData);
                    }
                    OnError(ex);
                }
                // Any failure on a device not already open, including cancellation, closes the port
                // through CloseInternal before the exception is rethrown.
                if (!IsOpen) await CloseInternal();
                throw;
            }
            finally
            {
                _openCLoseLocker.Release();
            }
        }

        /// <summary>
        ///     Closes an currently open device.
        /// </summary>
        public async Task Close()
        {
            await _openCLoseLocker.WaitAsync();
            var contextData = NewContextData(status: new { IsOpen });
            try
            {
                await CloseInternal();
            }
            finally
            {
                _openCLoseLocker.Release();
                // Runs even when CloseInternal throws, so the completion message is written on
                // failure too, with IsOpen as it stands then.
                Logger.LogDebug("Operation completed. {@ContextData}.", contextData.ChangeContextData(status: new { IsOpen }));
            }
        }

        /// <summary>
        ///     Performs an application-defined tasks associated with re-leasing, releasing, or resetting
        ///     unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Raised after the serial port (ISP API) is successfully opened.
        /// </summary>
        protected virtual Task OnISPPortOpened()
        {
            return Task.CompletedTask;
        }
        #endregion

        #region Helper Functions

        /// <summary>
        ///     Performs an application-defined tasks associated with re-leasing (releasing) or resetting unmanaged
        ///     resources.
        /// </summary>
        /// <param name="disposing">Specified if called explicitly.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Runs on the Dispose path only. The port is closed while port_Error is
                // still attached, so errors raised during closing still reach LastError. The port
                // passed to the constructor is disposed here, so this device owns it. Close runs
                // on the thread pool so the wait does not depend on the caller's context.
                Task.Run(() => Close()).Wait();
                _port.Error -= port_Error;
                _port.Dispose();
            }
        }

        /// <summary>
        ///     Add a device information into cache.
        /// </summary>
        protected void AddDeviceInformationIntoChache()
        {
            // Devices with a blank serial number are never cached.
            if (!string.IsNullOrWhiteSpace(DeviceInformation.SerialNumber))
                AddorUpdateDeviceIntoChache(DeviceInformation.SerialNumber, DeviceInformation);
        }


        /// <summary>
        ///     Raised on error.
        /// </summary>
        /// <param name="exp">Exception.</param>
        protected virtual void OnError(Exception exp, [CallerMemberName] string callerMemberName = null, [CallerFilePath] string callerFilePath = null, [CallerLineNumber] int callerLineNumber = 0)
        {
            // The base implementation only stores the error; an override that does not call it
            // leaves LastError unchanged on failures.
            LastError = exp;
        }


        /// <summary>
        ///     Helper function for create NewContextData.
        /// </summary>
        protected SerialNumberContextData NewContextData(object request = null, object response = null, object status = null, Error errorInfo = null, object info = null)
        {
            // Every log entry is tagged with Port.SerialNumber, so Port must be set before any
            // logging call.
            return new SerialNumberContextData(Port.SerialNumber, request, response, status, errorInfo, info);
        }

        #endregion

        #region Private API

        /// <summary>
        ///     Actual implementation of <see cref="Open" /> method.
        /// </summary>
        /// <exception cref="OperationCanceledException" />
        protected virtual Task OpenInternal()
        {
            return Task.CompletedTask;
        }


        /// <summary>
        ///     Actual implementation of <see cref="Close" /> method.
        /// </summary>
        protected virtual async Task CloseInternal()
        {
            var contextData = NewContextData(status: new { IsOpen });
            try
            {
                Logger.LogDebug("Operation started. {@ContextData}.", contextData);
                // Progress and IsOpen are reset only after Port.Close succeeds; if it throws, both
                // keep their previous values.
                await Port.Close();
                Progress = 0;
                IsOpen = false;
                Logger.LogDebug("Operation completed. {@ContextData}.", contextData.ChangeContextData(status: new { IsOpen }));
            }
            catch (Exception ex)
            {
                if (ex is OperationCanceledException)
                {
                    contextData = contextData.ChangeContextData(errorInfo: ex.GetLogError());
                    Logger.LogDebug("{@ContextData}.", contextData);
                }
                else
                {
                    if (contextData.ErrorInfo.IsNotNull())
                        Logger.LogError("{@ContextData}.", contextData);
                    else
                    {
                        contextData = contextData.ChangeContextData(errorInfo: ex.GetLogError());
                        Logger.LogError(ex, "{@ContextData}.", contextData);
                    }
                    OnError(ex);
                }
                throw;
            }
        }

        private void port_Error(object sender, Exception e)
        {
            var contextData = NewContextData(errorInfo: e.GetLogError());
            Logger.LogError(e, "{@ContextData}.", contextData);
            // Error events from the port are logged and stored in LastError whether or not an
            // operation is running.
            OnError(e);
        }


        /// <summary>
        ///     Retrieve device data during <see cref="Open" /> operation.
        /// </summary>
        /// <returns></returns>
        private async Task RetrieveDeviceData()
        {
            // Fixed order: information, license, status, then memory map. CancellationToken.None
            // is passed, so none of these reads can be cancelled through a token.
            await RefreshDeviceInformation(CancellationToken.None);
            await GetDeviceLicense(CancellationToken.None);
            await GetDeviceStatus(CancellationToken.None);
            await GetDeviceMemoryMappingTable(CancellationToken.None);
        }


        /// <summary>
        /// Add or update a device information by a serial number.
        /// </summary>
        private static void AddorUpdateDeviceIntoChache(string serialNumber, IDeviceInformation deviceInformation)
        {
            try
            {
                DeviceCacheCleanerLocker.EnterWriteLock();
                // Keys are normalized by trimming whitespace, then leading zeros, then NUL
                // characters, so " 000123\0" is stored as "123". removeDeviceFromChache applies
                // the same steps, so additions and removals of the same serial number meet on the
                // same key.
                var sn = serialNumber.Trim().TrimStart('0').Trim('\0');
                if (DeviceInfoCache.ContainsKey(sn))
                {
                    // An existing key gets a new registration time, which restarts its 10-second
                    // lifetime.
                    DeviceInfoCache[sn].RegistrationTime = DateTime.Now;
                    DeviceInfoCache[sn].DeviceInformation = deviceInformation;
                }
                else
                {
                    DeviceInfoCache.TryAdd(sn, new CacheItem(deviceInformation, DateTime.Now));
                }
            }
            finally
            {
                if (DeviceCacheCleanerLocker.IsWriteLockHeld) DeviceCacheCleanerLocker.ExitWriteLock();
            }
        }


        /// <summary>
        ///     Remove a device information by a serial number.
        /// </summary>
        public static IDeviceInformation RemoveDeviceFromChache(string serialNumber)
        {
            try
            {
                DeviceCacheCleanerLocker.EnterWriteLock();
                // Returns the removed information, or null when the serial number is not cached.
                return removeDeviceFromChache(serialNumber);
            }
            finally
            {
                if (DeviceCacheCleanerLocker.IsWriteLockHeld) DeviceCacheCleanerLocker.ExitWriteLock();
            }
        }


        /// <summary>
        ///     Remove a device information by a serial number.
        /// </summary>
        private static IDeviceInformation removeDeviceFromChache(string serialNumber)
        {
            // Takes no lock of its own; both callers enter the write lock on
            // DeviceCacheCleanerLocker before calling. Returns null when the normalized key is not
            // cached.
            CacheItem removedValue = null;
            var sn = serialNumber.Trim().TrimStart('0').Trim('\0');
            if (DeviceInfoCache.ContainsKey(sn))
            {
                bool b;
                do
                {
                    b = DeviceInfoCache.TryRemove(sn, out removedValue);
                } while (!b);
            }

            return removedValue?.DeviceInformation;
        }

        /// <summary>
        /// This function initializes the memory map structure with default values. Each device may have different memory mapping records
        /// The derived device should override this function to define the correct memory mapping  
        /// </summary>
        protected virtual void InitMemoryMapWithDefaultValue()
        {
            // Replaces the whole map. Dictionary.Add throws on a duplicate key, so an override
            // that calls this base method and then changes an existing element must use the
            // indexer.
            MemoryMapRecords = new Dictionary<MemoryMappingRecordElement, DeviceMemoryRegistryRecord>();
			MemoryMapRecords.Add(MemoryMappingRecordElement.FlashBootloaderArea, new DeviceMemoryRegistryRecord("0x08000000", MemoryType.OnChipRAM, "0x08000000", MemoryType.OnChipRAM, 20480));
			MemoryMapRecords.Add(MemoryMappingRecordElement.FlashBootloaderLicenseArea, new DeviceMemoryRegistryRecord("0x08003000", MemoryType.OnChipRAM, "0x08003000", MemoryType.OnChipRAM, 8192));
			MemoryMapRecords.Add(MemoryMappingRecordElement.FlashLicenseArea, new DeviceMemoryRegistryRecord("0x08005000", MemoryType.OnChipRAM, "0x00160000", MemoryType.InternalFlash, 0));
			MemoryMapRecords.Add(MemoryMappingRecordElement.FlashNvRamArea, new DeviceMemoryRegistryRecord("0x000F8000", MemoryType.InternalFlash, "0x001F8000", MemoryType.InternalFlash, 0));
			MemoryMapRecords.Add(MemoryMappingRecordElement.RamProcessEngineerArea, new DeviceMemoryRegistryRecord("0x00000000", MemoryType.InternalFlash, "0x00000000", MemoryType.InternalFlash, 100));
			MemoryMapRecords.Add(MemoryMappingRecordElement.RamBootloaderArea, new DeviceMemoryRegistryRecord("0x00000064", MemoryType.InternalFlash, "0x00000064", MemoryType.InternalFlash, 0));
			MemoryMapRecords.Add(MemoryMappingRecordElement.RamBootloaderLicenseArea, new DeviceMemoryRegistryRecord("0x00100000", MemoryType.InternalFlash, "0x00100000", MemoryType.InternalFlash, 0));
			MemoryMapRecords.Add(MemoryMappingRecordElement.RamNvRamArea, new DeviceMemoryRegistryRecord("0x001F0000", MemoryType.InternalFlash, "0x001F0000", MemoryType.InternalFlash, 0x100));
			MemoryMapRecords.Add(MemoryMappingRecordElement.RamLicenseArea, new DeviceMemoryRegistryRecord("0x8007F800", MemoryType.OnChipRAM, "0x8007F800", MemoryType.OnChipRAM, 0));
			MemoryMapRecords.Add(MemoryMappingRecordElement.RamSNArea, new DeviceMemoryRegistryRecord("0x001FF000", MemoryType.InternalFlash, "0x001FF000", MemoryType.InternalFlash, 0));
        }

        #endregion

        #region Internal classes

        /// <summary>
        ///     Represents a cached device information.
        /// </summary>
        protected class CacheItem
        {
            /// <summary>Initializes a new instance of the <see cref="CacheItem" /> class.</summary>
            public CacheItem(IDeviceInformation deviceInformation, DateTime registrationTime)
            {
                DeviceInformation = deviceInformation;
                RegistrationTime = registrationTime;
            }

            /// <summary>Gets or sets a device information..</summary>
            public IDeviceInformation DeviceInformation { get; set; }

            /// <summary>Gets or sets a registration time.</summary>
            public DateTime RegistrationTime { get; set; }
        }

        #endregion

        #region Public properties and events

        /// <summary>
        ///     Gets serial port.
        /// </summary>
        public virtual ISPPort Port
        {
            get { return _port; }
            set
            {
                // Port changes are ignored while an operation is in progress. The handler moves
                // from the old port to the new one, so only the current port reports into this
                // device. A null value throws at the subscription below.
                if (InProcess) return;
                if (_port != null) _port.Error -= port_Error;
                _port = value;
                _port.Error += port_Error;
            }
        }

        /// <summary>
        /// Get or set the memory mapping records
        /// </summary>
        public Dictionary<MemoryMappingRecordElement, DeviceMemoryRegistryRecord> MemoryMapRecords { get; set; }

        /// <summary>
        ///     Gets the indication of connection with remote device.
        /// </summary>
        public bool IsOpen { get; private set; }

        /// <summary>
        ///     Gets device information.
        /// </summary>
        public IDeviceInformation DeviceInformation
        {
            get { return _deviceInformation; }
            protected set
            {
                // Equal values are ignored, so the port's serial number and the notification are
                // only updated on a real change.
                if (Equals(_deviceInformation, value)) return;
                _deviceInformation = value;
                // value must not be null, because its SerialNumber is read here. A blank serial
                // number is not passed to the port.
                if (!string.IsNullOrWhiteSpace(_deviceInformation.SerialNumber))
                {
                    Port.SetSerialNumber(_deviceInformation.SerialNumber);
                }
                RaisePropertyChanged(DeviceInformationPropertyName);
            }
        }

        /// <summary>
        ///     Gets device license information.
        /// </summary>
        public LicenseInfo DeviceLicense
        {
            get { return _deviceLicense; }
            protected set
            {
                if (Equals(_deviceLicense, value)) return;
                _deviceLicense = value;
                RaisePropertyChanged(DeviceLicensePropertyName);
            }
        }

        /// <summary>
        ///     Gets device status.
        /// </summary>
        public DeviceStatusInfo DeviceStatus
        {
            get { return _deviceStatus; }
            protected set
            {
                if (Equals(_deviceStatus, value)) return;
                _deviceStatus = value;
                RaisePropertyChanged(DeviceStatusPropertyName);
            }
        }


        /// <summary>
        ///     Gets a value indicating whether a device operation in progress.
        /// </summary>
        public bool InProcess
        {
            get { return _inProcess; }
            protected set
            {
                if (_inProcess == value) return;
                _inProcess = value;
                RaisePropertyChanged(InProcessPropertyName);
            }
        }

        /// <summary>
        ///     Get or set device operation progress in percents.
        /// </summary>
        public int Progress
        {
            get { return _progress; }
            set
            {
                // No range check; the value is stored as given.
                if (_progress == value) return;
                _progress = value;
                RaisePropertyChanged(ProgressPropertyName);
            }
        }

        /// <summary>
        ///     Gets or sets an current action.
        /// </summary>
        public ArgumentsActionBase CurrentAction
        {
            get { return _currentAction; }
            set
            {
                // Compared by reference, so assigning the same instance raises no notification,
                // while a different but equal instance does.
                if (ReferenceEquals(_currentAction, value)) return;
                _currentAction = value;
                RaisePropertyChanged(CurrentActionPropertyName);
            }
        }

        /// <summary>Gets or sets an last error.</summary>
        public Exception LastError
        {
            get { return _lastError; }
            set
            {
                // Same reference check as CurrentAction: a new exception instance always raises a
                // notification.
                if (ReferenceEquals(_lastError, value)) return;
                _lastError = value;
                RaisePropertyChanged(LastErrorPropertyName);
            }
        }


        /// <summary>
        ///     Gets if device supports licenses.
        /// </summary>
        public bool IsDeviceSupportsLicense { get; protected set; }

        /// <summary>
        ///     Gets if device supports statuses.
        /// </summary>
        public bool IsDeviceSupportsStatus { get; protected set; }

        #endregion

        #region Pure interface

        /// <summary>
        ///     Retrieve an device information (<see cref="DeviceInformation" />).
        /// </summary>
        /// <remarks>This function pure virtual and must implement in derived classes.</remarks>
        /// <param name="token">Cancellation token.</param>
        /// <exception cref="OperationCanceledException" />
        public abstract Task RefreshDeviceInformation(CancellationToken token);

        /// <summary>
        ///     Get an device license (<see cref="DeviceLicense" />).
        /// </summary>
        /// <remarks>This function pure virtual and must implement in derived classes.</remarks>
        /// <param name="token">Cancellation token.</param>
        /// <exception cref="OperationCanceledException" />
        public abstract Task GetDeviceLicense(CancellationToken token);

        /// <summary>
        /// Update device license based on <see cref="LicenseInfo"/>.
        /// </summary>
        /// <param name="licenseInfo">License info.</param>
        /// <param name="token">Cancellation token.</param>
        public abstract Task UpdateDeviceLicense(LicenseInfo licenseInfo, CancellationToken token);


        /// <summary>
        ///     Get an device status (<see cref="DeviceStatus" />).
        /// </summary>
        /// <remarks>This function pure virtual and must implement in derived classes.</remarks>
        /// <param name="token">Cancellation token.</param>
        /// <exception cref="OperationCanceledException" />
        public abstract Task GetDeviceStatus(CancellationToken token);
		
		 /// <summary>
        ///     Get the memory mapping table and analyze its records.
        /// </summary>
        /// <remarks>This function pure virtual and must implement in derived classes.</remarks>
        /// <param name="token">Cancellation token.</param>
        /// <exception cref="OperationCanceledException" />
        public abstract Task GetDeviceMemoryMappingTable(CancellationToken token);

        #endregion

        #region Constants

        /// <summary>
        ///     Name of the <see cref="DeviceInformation" /> property.
        /// </summary>
        public const string DeviceInformationPropertyName = "DeviceInformation";

        /// <summary>
        ///     Name of the <see cref="DeviceLicense" /> property.
        /// </summary>
        public const string DeviceLicensePropertyName = "DeviceLicense";

        /// <summary>
        ///     Name of the <see cref="DeviceStatus" /> property.
        /// </summary>
        public const string DeviceStatusPropertyName = "DeviceStatus";

        /// <summary>
        ///     Name of the <see cref="InProcess" /> property.
        /// </summary>
        public const string InProcessPropertyName = "InProcess";

        /// <summary>
        ///     Name of the <see cref="Progress" /> property.
        /// </summary>
        public const string ProgressPropertyName = "Progress";

        /// <summary>
        ///     Name of the <see cref="CurrentAction" /> property.
        /// </summary>
        public const string CurrentActionPropertyName = "CurrentAction";

        /// <summary>
        ///     Name of the <see cref="LastError" /> property.
        /// </summary>
        public const string LastErrorPropertyName = "LastError";

        /// <summary>
        ///     Name of the ServerLicense property.
        /// </summary>
        public const string ServerLicensePropertyName = "ServerLicense";

        #endregion
    }
}
