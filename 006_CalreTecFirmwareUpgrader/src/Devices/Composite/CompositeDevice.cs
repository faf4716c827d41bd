/*
 * Wraps one physical device behind a single bindable object. The device's IDevice model is either
 * an AiO or a CFU variant, and the wrapper exposes measurements, mode switching and firmware
 * programming for it. SetDevice installs a model, copies its information, license, status and
 * memory map into change-notifying properties, keeps them in step through the model's
 * PropertyChanged event, and raises the private DeviceSet event that the mode-switch routines wait
 * on. Open must succeed before the measurement calls or ProgramAsync, and Close or Dispose undo
 * it. ProgramAsync checks the configuration against the device, seeds a shared dictionary of
 * injected objects, then runs each program element in turn inside a temporary directory while
 * folding element progress into Progress. Most operations share one error pattern: they log
 * context data carrying the serial number, store the exception in LastError through OnError, and
 * rethrow it.
 */
using CalreTec.Actions;
using CalreTec.Actions.InjectedObjects;
using CalreTec.Extensions;
using CalreTec.FirmwareUpgrader.Actions;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Devices.AiODevices;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.InjectedObjects;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.FirmwareUpgrader.Types.Device;
using CalreTec.FirmwareUpgrader.Types.Enums;
using CalreTec.FirmwareUpgrader.Types.MeasurementResultsData;
using static CalreTec.FirmwareUpgrader.Types.MemoryMappingElement;
using CalreTec.FirmwareUpgrader.Types.SDK_APIs;
using CalreTec.IO.MemDotH;
using CalreTec.IO.Ports;
using CalreTec.Logging.ContextData;
using CalreTec.Platforms;
using CalreTec.Platforms.Device;
using CalreTec.Platforms.Device.Properties;
using CalreTec.WinWrappers;
using GalaSoft.MvvmLight;
using Microsoft.Extensions.Logging;
using MvvmValidation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using ArmCuff = CalreTec.FirmwareUpgrader.Types.Enums.AiOTypesEnums.ArmCuff;

namespace CalreTec.FirmwareUpgrader.Devices.Composite
{
    /// <summary>
    /// Built on the MVVM Light ViewModelBase, so state changes reach bindings through
    /// RaisePropertyChanged. Most setters below return early on an unchanged value, so assigning
    /// the same value again raises no notification.
    /// </summary>
    public sealed class CompositeDevice : ViewModelBase, IDisposable, ICloneable, IOPSWDevice, IDetectableDevice
    {
        //----------------------------------------------------------------------
        public Dictionary<string, IInjectedObject> SequentiallyInjectedObjects { get; set; }

        //----------------------------------------------------------------------
        public DeviceMode CurrentDeviceMode
        {
            get
            {
                // With no model the mode is None. Otherwise the type tests decide, AiO first. Any
                // other model type makes this getter throw NotSupportedException, and SwitchMode
                // passes that exception on for unknown models.
                if (Model == null) return DeviceMode.None;
                if (Model is AiODeviceBase) return DeviceMode.AiO;
                if (Model is CfuDeviceBase) return DeviceMode.Cfu;
                throw new NotSupportedException($"Not supported device mode, device is: {Model.GetType()}");
            }
        }

        //----------------------------------------------------------------------
        public const string DeviceInformationPropertyName = "DeviceInformation";

        //----------------------------------------------------------------------
        public const string IsOpenPropertyName = "IsOpen";

        //====================================================================
        public const string InProcessPropertyName = "InProcess";

        //====================================================================
        public const string ProgressPropertyName = "Progress";

        //====================================================================
        public const string CurrentActionPropertyName = "CurrentAction";

        //====================================================================
        public const string CurrentProgramElementPropertyName = "CurrentProgramElement";

        //====================================================================
        public const string LastErrorPropertyName = "LastError";

        //====================================================================
        public const string IsSwitchingTheModePropertyName = "IsSwitchingTheMode";

        //====================================================================
        public const string IsUnpluggedPropertyName = "IsUnplugged";
        /// <summary>
        /// Static, so each constructor call replaces the logger for every instance and for the
        /// static EnsureSuitableConfiguration.
        /// </summary>
        private static ILogger<CompositeDevice> _logger;
        /// <summary>
        /// Mirrors the current action of the running program element; Program's per-element handler
        /// updates it.
        /// </summary>
        private ArgumentsActionBase _currentAction;
        /// <summary>
        /// The element Program is running; after the loop ends it still refers to the last element
        /// started.
        /// </summary>
        private ProgramElement _currentProgramElement;
        /// <summary>
        /// Holds the model's MemoryMapRecords dictionary as assigned by the Model setter;
        /// ModelOnPropertyChanged has no branch that refreshes it.
        /// </summary>
        private Dictionary<MemoryMappingRecordElement, DeviceMemoryRegistryRecord> _deviceMemoryMap;

        /// <summary>
        /// A clone of the model's information, so changes inside the model reach this copy only
        /// when ModelOnPropertyChanged clones it again. NewContextData reads the serial number from
        /// here.
        /// </summary>
        private IDeviceInformation _deviceInformation;

        private LicenseInfo _deviceLicense;

        /// <summary>
        /// Set only from outside the class; its setter never replaces a stored license with null.
        /// </summary>
        private IDeviceLicense _serverLicense;

        private DeviceStatusInfo _deviceStatus;

        /// <summary>
        /// True while ProgramAsync runs, or after the model reports that it is in process. Close
        /// polls this flag before it finishes.
        /// </summary>
        private bool _inProcess;

        private bool _isOpen;

        private bool _isSwitchingTheMode;

        private bool _isUnplugged;

        /// <summary>
        /// Written by OnError and cleared by most operations in their finally blocks.
        /// </summary>
        private Exception _lastError;

        private IDevice _model;

        /// <summary>
        /// Created by ProgramAsync and StartMeasurement. Close cancels it only while InProcess is
        /// true, and that cancellation reaches a programming run through its linked token.
        /// ProgramAsync sets it back to null when it ends.
        /// </summary>
        private CancellationTokenSource _onCloseCancellation;

        /// <summary>
        /// Aggregated percentage of the current programming run.
        /// </summary>
        private int _progress;

        //----------------------------------------------------------------------
        public IDevice Model
        {
            get => _model;
            private set
            {
                // Reference comparison. Assigning the same instance again copies nothing, and no
                // notification is raised for Model itself in either case.
                if (_model == value) return;
                _model = value;
                // Assigning null leaves the mirrored properties holding the previous device's
                // values.
                if (_model != null)
                {
                    // Each mirrored setter raises its own change notification. DeviceInformation
                    // is cloned here and cloned again on every DeviceInformation change from the
                    // model.
                    DeviceInformation = (IDeviceInformation)Model.DeviceInformation.Clone();
                    DeviceLicense = Model.DeviceLicense;
                    DeviceStatus = Model.DeviceStatus;
                    DeviceMemoryMap = Model.MemoryMapRecords;
                }
            }
        }

        //----------------------------------------------------------------------
        public bool IsOpen
        {
            get => _isOpen;
            set
            {
                // Open sets this to false and then to true, so when the wrapper was already open,
                // bindings see both transitions.
                if (_isOpen == value) return;
                _isOpen = value;
                RaisePropertyChanged(IsOpenPropertyName);
            }
        }

        //----------------------------------------------------------------------
        public IDeviceInformation DeviceInformation
        {
            get => _deviceInformation;
            private set
            {
                // Uses static Equals rather than reference equality, so an equal clone raises no
                // notification.
                if (Equals(_deviceInformation, value)) return;
                _deviceInformation = value;
                RaisePropertyChanged(DeviceInformationPropertyName);
            }
        }

        //----------------------------------------------------------------------
        public IDeviceLicense ServerLicense
        {
            get => _serverLicense;
            set
            {
                // A null value is ignored, but the change notification below is raised on every
                // assignment, including null and equal values.
                if (!Equals(_serverLicense, value))
                {
                    if (value != null)
                    {
                        _serverLicense = value;
                    }
                }
                RaisePropertyChanged(nameof(ServerLicense));
            }
        }
        public LicenseInfo DeviceLicense
        {
            get => _deviceLicense;
            private set
            {
                // Assigned from the model, in the Model setter and in ModelOnPropertyChanged.
                if (Equals(_deviceLicense, value)) return;
                _deviceLicense = value;
                RaisePropertyChanged(nameof(DeviceLicense));
            }
        }
        public DeviceStatusInfo DeviceStatus
        {
            get => _deviceStatus;
            private set
            {
                // Same shape as ServerLicense: null does not replace the stored status, and a
                // notification is raised on every assignment.
                if (!Equals(_deviceStatus, value))
                    if (value != null)
                        _deviceStatus = value;
                RaisePropertyChanged(nameof(DeviceStatus));
            }
        }

        //====================================================================
        public bool InProcess
        {
            get => _inProcess;
            private set
            {
                // Close polls this flag in a 100 ms loop. The transition to false in
                // ProgramAsync's finally block is what lets a pending Close continue.
                if (_inProcess == value) return;
                _inProcess = value;
                RaisePropertyChanged(InProcessPropertyName);
                _logger.LogDebug($"In process : {_inProcess}");
            }
        }

        //====================================================================
        public int Progress
        {
            get => _progress;
            set
            {
                // Program's progress handler writes the aggregated value here. ProgramAsync resets
                // it to 0 and then sets 100 when a run ends.
                if (_progress == value) return;
                _progress = value;
                RaisePropertyChanged(ProgressPropertyName);
                _logger.LogDebug($"Progress: {_progress}.");
            }
        }

        //====================================================================
        public ArgumentsActionBase CurrentAction
        {
            get => _currentAction;
            set
            {
                // Reference comparison; Program's handler copies the running element's
                // CurrentAction here.
                if (_currentAction == value) return;
                _currentAction = value;
                RaisePropertyChanged(CurrentActionPropertyName);
            }
        }

        //====================================================================
        public Exception LastError
        {
            get => _lastError;
            set
            {
                // OnError writes here, and most operations clear it again in their finally block.
                // After such a call returns or throws, LastError reads null, and the failure was
                // visible only through the change notifications raised in between.
                if (_lastError == value) return;
                _lastError = value;
                RaisePropertyChanged(LastErrorPropertyName);
            }
        }

        //----------------------------------------------------------------------
        public bool IsSwitchingTheMode
        {
            get => _isSwitchingTheMode;
            set
            {
                // True only inside the mode-switch routines. Their DeviceSet handlers ignore
                // device arrivals while it is false.
                if (_isSwitchingTheMode == value) return;
                _isSwitchingTheMode = value;
                RaisePropertyChanged(IsSwitchingTheModePropertyName);
            }
        }

        //----------------------------------------------------------------------
        public bool IsUnplugged
        {
            get => _isUnplugged;
            set
            {
                // Open clears it and outside code sets it. When any error occurs, Program checks
                // it first and reports an unplug IOException instead of the original failure.
                if (_isUnplugged == value) return;
                _isUnplugged = value;
                RaisePropertyChanged(IsUnpluggedPropertyName);
            }
        }
        //----------------------------------------------------------------------
        public CommunicationTypes CommType { get => Model?.Port?.Port is IPort port ? CommunicationTypeHelper.GetCommunicationType(port) : CommunicationTypes.Default; }
        //----------------------------------------------------------------------
        public Dictionary<MemoryMappingRecordElement, DeviceMemoryRegistryRecord> DeviceMemoryMap
        {
            get => _deviceMemoryMap;
            private set
            {
                if (Equals(_deviceLicense, value)) return;
                _deviceMemoryMap = value;
                // Private setter, assigned only from the Model setter.
                RaisePropertyChanged(nameof(DeviceMemoryMap));
            }
        }

        //----------------------------------------------------------------------
        public ProgramElement CurrentProgramElement
        {
            get => _currentProgramElement;
            set
            {
                // Set by Program at the start of each element, before that element's handlers are
                // attached.
                if (_currentProgramElement == value) return;
                _currentProgramElement = value;
                RaisePropertyChanged(CurrentProgramElementPropertyName);
            }
        }
        //----------------------------------------------------------------------
        public IProgramConfiguration Configuration { get; private set; }

        //----------------------------------------------------------------------
        public CompositeDevice(ILogger<CompositeDevice> logger, IDevice model)
        {
            // The logger is assigned before SetDevice because SetDevice logs its own failures. The
            // injected-object dictionary is created afterwards; Open and InjectObjects later clear
            // it in place rather than replace it.
            _logger = logger;
            SetDevice(model);
            SequentiallyInjectedObjects = new Dictionary<string, IInjectedObject>();
        }

        /// <summary>
        /// Get-only with no initializer in this class.
        /// </summary>
        public string DeviceDisplayName { get; }

        public string DeviceAddress { get; }

        /// <summary>
        /// Assigned only by OnOpen, and only for AiO models; after a switch to CFU it keeps its
        /// last AiO value.
        /// </summary>
        public DeviceCapabilities DeviceCapabilities { get; private set; }
        //============

        //----------------------------------------------------------------------
        public async Task StartMeasurement()
        {
            // Context data carries the serial number from DeviceInformation, so every log entry of
            // this call names the device.
            SerialNumberContextData contextData = NewContextData();
            try
            {
                _logger.LogDebug("StartMeasurement operation started. {@ContextData}.", contextData);
                // Preconditions: the wrapper must be open and the model must be an AiO variant.
                // Each failure throws InvalidOperationException, which the catch below logs,
                // stores through OnError and rethrows.
                if (!IsOpen)
                {
                    InvalidOperationException e = new InvalidOperationException("Device is closed.");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, IsOpen, !IsOpen));
                    throw e;
                }

                if (!(Model is AiODeviceBase))
                {
                    InvalidOperationException e = new InvalidOperationException("Wrong device mode (should be in AiO mode).");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, Model.GetType().Name, typeof(AiODeviceBase).Name));
                    throw e;
                }

                LastError = null;
                // Replaces the source that Close cancels while InProcess is true. The measurement
                // call below takes no token.
                _onCloseCancellation = new CancellationTokenSource();
                await ((AiODeviceBase)Model).StartMeasurement();
                _logger.LogDebug("StartMeasurement operation completed. {@ContextData}.", contextData);
            }
            catch (Exception e)
            {
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogError(e, "{@ContextData}.", contextData);
                // OnError raises a LastError notification, and the finally block then clears
                // LastError again.
                OnError(e);
                throw;
            }
            finally
            {
                // Runs after the catch, so on failure LastError is set and then cleared. On
                // success this is a second clear.
                LastError = null;
            }
        }

        //----------------------------------------------------------------------
        public async Task StopMeasurement()
        {
            SerialNumberContextData contextData = NewContextData();
            try
            {
                _logger.LogDebug("StopMeasurement operation started. {@ContextData}.", contextData);
                if (!IsOpen)
                {
                    InvalidOperationException e = new InvalidOperationException("Device is closed.");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, IsOpen, !IsOpen));
                    throw e;
                }

                // Same checks as StartMeasurement. This method neither clears LastError first nor
                // creates a new cancellation source.
                if (!(Model is AiODeviceBase))
                {
                    InvalidOperationException e = new InvalidOperationException("Wrong device mode (should be in AiO mode).");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, Model.GetType().Name, typeof(AiODeviceBase).Name));
                    throw e;
                }

                // Delegates to the AiO model; no token or timeout is applied here.
                await ((AiODeviceBase)Model).StopMeasurement();
                _logger.LogDebug("StopMeasurement operation completed. {@ContextData}.", contextData);
            }
            catch (Exception e)
            {
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
                throw;
            }
            finally
            {
                LastError = null;
            }
        }

        //----------------------------------------------------------------------
        public async Task<ushort> GetBatteryStatus()
        {
            SerialNumberContextData contextData = NewContextData();
            try
            {
                // Same open and AiO checks as the measurement calls, plus a check on the Lite
                // model.
                if (!IsOpen)
                {
                    InvalidOperationException e = new InvalidOperationException("Device is closed.");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, IsOpen, !IsOpen));
                    throw e;
                }

                if (!(Model is AiODeviceBase))
                {
                    InvalidOperationException e = new InvalidOperationException("Wrong device mode (should be in AiO mode).");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, Model.GetType().Name, typeof(AiODeviceBase).Name));
                    throw e;
                }
                // Lite models fail this check after passing the AiO check, so battery status is
                // read only from non-Lite AiO models.
                if(Model is AiODeviceLite AodLite)
                {
                    InvalidOperationException e = new InvalidOperationException("Wrong device mode (should not be in AiO Lite mode).");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, Model.GetType().Name, typeof(AiODeviceBase).Name));
                    throw e;
                }

                LastError = null;
                // The ushort from the device is returned unchanged.
                return await ((AiODeviceBase)Model).GetBatteryStatus();
            }
            catch (Exception e)
            {
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
                throw;
            }
            finally
            {
                LastError = null;
            }
        }

        //----------------------------------------------------------------------
        public async Task<ArmCuff> GetArmCuffSize()
        {
            SerialNumberContextData contextData = NewContextData();

            try
            {
                if (!IsOpen)
                {
                    InvalidOperationException e = new InvalidOperationException("Device is closed.");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, IsOpen, !IsOpen));
                    throw e;
                }

                if (!(Model is AiODeviceBase))
                {
                    InvalidOperationException e = new InvalidOperationException("Wrong device mode (should be in AiO mode).");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, Model.GetType().Name, typeof(AiODeviceBase).Name));
                    throw e;
                }
                // Lite models are rejected here as well, so cuff size is read only from non-Lite
                // AiO models.
                if (Model is AiODeviceLite aodLite)
                {
                    InvalidOperationException e = new InvalidOperationException("Wrong device mode (should not be in AiO Lite mode).");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, Model.GetType().Name, typeof(AiODeviceBase).Name));
                    throw e;
                }
                LastError = null;
                // The number from the device is cast straight to the ArmCuff enum. A value with no
                // named member still casts and comes back as that number.
                return (ArmCuff)await ((AiODeviceBase)Model).GetArmCuffSize();
            }
            catch (Exception e)
            {
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
                throw;
            }
            finally
            {
                LastError = null;
            }
        }

        //----------------------------------------------------------------------
        public async Task SetArmCuffSize(ArmCuff size)
        {
            SerialNumberContextData contextData = NewContextData();

            try
            {
                if (!IsOpen)
                {
                    InvalidOperationException e = new InvalidOperationException("Device is closed.");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, IsOpen, !IsOpen));
                    throw e;
                }

                if (!(Model is AiODeviceBase))
                {
                    InvalidOperationException e = new InvalidOperationException("Wrong device mode (should be in AiO mode).");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, Model.GetType().Name, typeof(AiODeviceBase).Name));
                    throw e;
                }
                // Lite models are rejected for writing as well as reading.
                if (Model is AiODeviceLite aodLite)
                {
                    InvalidOperationException e = new InvalidOperationException("Wrong device mode (should not be in AiO Lite mode).");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, Model.GetType().Name, typeof(AiODeviceBase).Name));
                    throw e;
                }
                LastError = null;
                // The device receives the enum's underlying numeric value, the same numbering
                // GetArmCuffSize casts back from.
                await ((AiODeviceBase)Model).SetArmCuffSize((ushort)size);
            }
            catch (Exception e)
            {
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
                throw;
            }
            finally
            {
                LastError = null;
            }
        }

        //----------------------------------------------------------------------
        internal async Task StartMeasurementsListening()
        {
            // Internal counterpart of StartMeasurement with the same open and AiO checks. It
            // leaves _onCloseCancellation untouched.
            SerialNumberContextData contextData = NewContextData();
            try
            {
                _logger.LogDebug("StartMeasurementsListening operation started. {@ContextData}.", contextData);
                if (!IsOpen)
                {
                    InvalidOperationException e = new InvalidOperationException("Device is closed.");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, IsOpen, !IsOpen));
                    throw e;
                }

                if (!(Model is AiODeviceBase))
                {
                    InvalidOperationException e = new InvalidOperationException("Wrong device mode (should be in AiO mode).");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, Model.GetType().Name, typeof(AiODeviceBase).Name));
                    throw e;
                }

                LastError = null;
                // Delegates to the AiO model; whatever the device then sends reaches subscribers
                // through the handlers OnOpen attached.
                await ((AiODeviceBase)Model).StartMeasurementsListening();
                _logger.LogDebug("StartMeasurementsListening operation completed. {@ContextData}.", contextData);
            }
            catch (Exception e)
            {
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
                throw;
            }
            finally
            {
                LastError = null;
            }
        }

        //----------------------------------------------------------------------
        internal async Task StopMeasurementsListening()
        {
            // Mirrors StartMeasurementsListening and shares its checks and error handling.
            SerialNumberContextData contextData = NewContextData();
            try
            {
                _logger.LogDebug("StopMeasurementsListening operation started. {@ContextData}.", contextData);
                if (!IsOpen)
                {
                    InvalidOperationException e = new InvalidOperationException("Device is closed.");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, IsOpen, !IsOpen));
                    throw e;
                }

                if (!(Model is AiODeviceBase))
                {
                    InvalidOperationException e = new InvalidOperationException("Wrong device mode (should be in AiO mode).");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, Model.GetType().Name, typeof(AiODeviceBase).Name));
                    throw e;
                }

                LastError = null;
                // Delegates to the AiO model; the handlers attached by OnOpen stay attached until
                // Close.
                await ((AiODeviceBase)Model).StopMeasurementsListening();
                _logger.LogDebug("StopMeasurementsListening operation completed. {@ContextData}.", contextData);
            }
            catch (Exception e)
            {
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
                throw;
            }
            finally
            {
                LastError = null;
            }
        }

        /// <summary>
        /// These events are fed through OnOpen's subscriptions to the AiO model, so none of them
        /// fires before Open, after Close, or while the model is a CFU variant.
        /// </summary>
        public event MeasurementsStatusChangedEventHandler MeasurementsStatusChanged;

        /// <summary>
        /// Both deprecated events are still forwarded alongside MeasurementsStatusChanged.
        /// </summary>
        [Obsolete("Event MeasurementStarted is deprecated, use event MeasurementsStatusChanged instead.")]
        public event MeasurementsStatusEventHandler MeasurementStarted;
        [Obsolete("Event MeasurementStopped is deprecated, use event MeasurementsStatusChanged instead.")]
        public event MeasurementsStatusEventHandler MeasurementStopped;
        /// <summary>
        /// Raised with this wrapper as sender and the model's results object as given.
        /// </summary>
        public event MeasurementArrivedEventHandler MeasurementArrived;

        //----------------------------------------------------------------------
        public async Task Open()
        {
            // The status snapshot records IsOpen as it was before opening.
            SerialNumberContextData contextData = NewContextData(null, null, new { IsOpen });
            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                // Without a model the method throws IOException with the error info already filled
                // in. The catch below then logs the context only, without the exception object.
                if (Model == null)
                {
                    IOException e = new IOException("Device is not connected.");

                    contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                    throw e;
                }
                LastError = null;
                // IsOpen is lowered for the attempt, so a failure below leaves the wrapper closed
                // even if it was open before.
                IsOpen = false;
                IsUnplugged = false;
                // Injected objects from a previous session are discarded here, including a MemDotH
                // entry added by a mode switch.
                SequentiallyInjectedObjects.Clear();
                // The model may already be open, for example after a mode switch has reopened it.
                // In that case only the wrapper's subscriptions are set up.
                if (!Model.IsOpen)
                    await Model.Open();
                // OnOpen attaches the measurement handlers before IsOpen is raised, so a listener
                // reacting to IsOpen can already receive measurements.
                OnOpen();
                IsOpen = true;

                contextData = contextData.ChangeContextData(status: new { IsOpen });
                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception e) when (e is OperationCanceledException)
            {
                // Cancellation is logged at debug level and rethrown, without calling OnError.
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogDebug("{@ContextData}.", contextData);
                throw;
            }
            catch (Exception e)
            {
                // Failures detected in this method already carry error info, so they are logged as
                // context only. Any other exception gets error info derived from it and is logged
                // with the exception object.
                if (contextData.ErrorInfo.IsNotNull())
                {
                    _logger.LogError("{@ContextData}.", contextData);
                    OnError(e);
                    throw;
                }

                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
                throw;
            }
        }

        //----------------------------------------------------------------------
        public async Task Close()
        {
            // The snapshot records IsOpen before closing; the completion log builds a fresh one.
            SerialNumberContextData contextData = NewContextData(null, null, new { IsOpen });
            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                // When the wrapper is not open, only the finally block runs, and it still forces
                // IsOpen to false.
                if (IsOpen)
                {
                    // Cancelling this source cancels the token ProgramAsync linked from it, so the
                    // running Program loop stops at its next cancellation check.
                    if (InProcess) _onCloseCancellation.Cancel();
                    if (Model != null)
                    {
                        // The model is closed before the wait below, while a programming run may
                        // still be unwinding.
                        await Model.Close();
                    }
                    // Polls every 100 ms until ProgramAsync's finally block sets InProcess to
                    // false. There is no timeout, so Close waits for as long as the run takes to
                    // end.
                    while (InProcess)
                    {
                        await Task.Delay(100);
                    }
                    // Detaches the measurement handlers that OnOpen attached to the current AiO
                    // model.
                    OnClose();

                    // IsOpen still reads true in this snapshot, because it is lowered only in the
                    // finally block.
                    _logger.LogDebug("Operation completed. {@ContextData}.", NewContextData(null, null, new { IsOpen }));
                }
            }
            catch (Exception e) when (e is OperationCanceledException)
            {
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogDebug("{@ContextData}.", contextData);
                throw;
            }
            catch (Exception e)
            {
                if (contextData.ErrorInfo.IsNotNull())
                {
                    _logger.LogError("{@ContextData}.", contextData);
                    OnError(e);
                    throw;
                }

                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
                throw;
            }
            finally
            {
                // Runs on every path, including failures and a wrapper that was not open.
                IsOpen = false;
            }
        }

        //----------------------------------------------------------------------
        public void SetDevice(IDevice device)
        {
            try
            {
                // The Model setter copies information, license, status and memory map from the new
                // device before anything is subscribed.
                Model = device;
                // The handler stays attached to this model until RemoveDevice detaches it.
                Model.PropertyChanged += ModelOnPropertyChanged;
                // Raises DeviceSet. During a mode switch this is how the waiting routine learns
                // the device has reappeared.
                OnDeviceArrived(device);
            }
            catch (Exception e)
            {
                SerialNumberContextData contextData = NewContextData(new { device });
                // SetDevice is synchronous, so its catch tests the exception type in code instead
                // of using a catch filter. Otherwise it follows the same logging rules as Open.
                if (e is OperationCanceledException)
                {
                    contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                    _logger.LogDebug("{@ContextData}.", contextData);
                    throw;
                }

                if (contextData.ErrorInfo.IsNotNull())
                {
                    _logger.LogError("{@ContextData}.", contextData);
                    OnError(e);
                    throw;
                }

                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
                throw;
            }
        }

        //----------------------------------------------------------------------
        public async Task RemoveDevice()
        {
            try
            {
                // Closes the model and detaches the property handler. It leaves Model, IsOpen and
                // the measurement subscriptions in place; Close is the call that lowers IsOpen and
                // detaches the measurement handlers.
                await Model.Close();
                Model.PropertyChanged -= ModelOnPropertyChanged;
            }
            catch (Exception e)
            {
                SerialNumberContextData contextData = NewContextData(new { Model });
                if (e is OperationCanceledException)
                {
                    contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                    _logger.LogDebug("{@ContextData}.", contextData);
                    throw;
                }

                if (contextData.ErrorInfo.IsNotNull())
                {
                    _logger.LogError("{@ContextData}.", contextData);
                    OnError(e);
                    throw;
                }

                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
                throw;
            }
        }

        //----------------------------------------------------------------------
        public async Task UpdateDeviceLicense(LicenseInfo licenseInfo, CancellationToken token)
        {
            try
            {
                // Pass-through to the model. The new license reaches DeviceLicense only when the
                // model raises a DeviceLicense property change.
                await Model.UpdateDeviceLicense(licenseInfo, token);
            }
            catch (Exception e)
            {
                // Unlike the other operations, a failure here is logged and rethrown without
                // touching LastError.
                SerialNumberContextData contextData = NewContextData(new { e });
                _logger.LogError(e, "{@ContextData}.", contextData);
                throw;
            }
        }

        //----------------------------------------------------------------------
        public async Task SwitchMode(DeviceMode mode)
        {
            SerialNumberContextData contextData = NewContextData(new { mode }, null, new { Model.GetType().FullName });
            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                if (Model == null)
                {
                    IOException e = new IOException("Device is not connected.");
                    contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                    throw e;
                }

                // Asking for the current mode does nothing. AiO to CFU goes through
                // IfAiOSwitchToDfuAndWait, and CFU to AiO goes through IfCfuSwitchToAiOAndWait.
                // CurrentDeviceMode is None only when there is no model, which the check above
                // rules out.
                switch (mode)
                {
                    case DeviceMode.AiO:
                        if (CurrentDeviceMode == DeviceMode.AiO) { break; }
                        // After a switch completes, Model is the instance that SetDevice installed
                        // when the device reappeared.
                        if (CurrentDeviceMode == DeviceMode.Cfu) { await IfCfuSwitchToAiOAndWait(); break; }
                        throw new NotSupportedException($"Not supported IDevice type: {Model.GetType()}");
                    case DeviceMode.Cfu:
                        if (CurrentDeviceMode == DeviceMode.Cfu) { break; }
                        if (CurrentDeviceMode == DeviceMode.AiO) { await IfAiOSwitchToDfuAndWait(); break; }
                        throw new NotSupportedException($"Not supported IDevice type: {Model.GetType()}");
                    default:
                        // DeviceMode.None, and any value not listed, is rejected.
                        throw new NotSupportedException($"Not supported device mode: {mode}");
                }
                contextData.ChangeContextData(status: new { Model.GetType().FullName });
                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception e) when (e is OperationCanceledException)
            {
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogDebug("{@ContextData}.", contextData);
                throw;
            }
            catch (Exception e)
            {
                if (contextData.ErrorInfo.IsNotNull())
                {
                    _logger.LogError("{@ContextData}.", contextData);
                    OnError(e);
                    throw;
                }

                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
                throw;
            }
        }

        //----------------------------------------------------------------------
        public async Task<object> ExecuteRequest(object request, Type responseType)
        {
            SerialNumberContextData contextData = NewContextData(new { request, responseType });
            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                if (Model == null)
                {
                    IOException e = new IOException("Device is not connected.");
                    contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                    throw e;
                }

                // Opens on demand, then forces AiO mode. That may take a full mode switch, with
                // its long waits, before the request is sent.
                if (!IsOpen) await Open();
                await SwitchMode(DeviceMode.AiO);
                // The cast assumes SwitchMode left an AiO model in place; otherwise it throws
                // InvalidCastException. The model's result is returned as given, without an await.
                object response = ((AiODeviceBase)Model).ExecuteRequest(request, responseType);
                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
                return response;
            }
            catch (Exception e) when (e is OperationCanceledException)
            {
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogDebug("{@ContextData}.", contextData);
                throw;
            }
            catch (Exception e)
            {
                if (contextData.ErrorInfo.IsNotNull())
                {
                    _logger.LogError("{@ContextData}.", contextData);
                    OnError(e);
                    throw;
                }

                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
                throw;
            }
        }

        //----------------------------------------------------------------------
        public async Task ProgramAsync(IProgramConfiguration configuration, CancellationToken token)
        {
            // A new source is created for every call and linked with the caller's token, so either
            // Close or the caller can cancel the run.
            _onCloseCancellation = new CancellationTokenSource();
            CancellationTokenSource cToken = CancellationTokenSource.CreateLinkedTokenSource(_onCloseCancellation.Token, token);
            SerialNumberContextData contextData = NewContextData(new { configuration, cToken.IsCancellationRequested });
            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                if (!IsOpen)
                {
                    InvalidOperationException e = new InvalidOperationException("Device is closed.");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, IsOpen, !IsOpen));
                    throw e;
                }

                // Only one run at a time: a call made while InProcess is true is rejected.
                if (InProcess)
                {
                    InvalidOperationException e = new InvalidOperationException("Already in process.");
                    contextData = contextData.ChangeContextData(
                        errorInfo: LogHelper.GetLogError(e, IsOpen, !IsOpen));
                    throw e;
                }

                // From here until the finally block InProcess stays true, and Close relies on that
                // finally block to release its polling loop.
                Configuration = configuration;
                Progress = 0;
                InProcess = true;
                LastError = null;

                // Checks the configuration against the model's live DeviceInformation, not the
                // cloned property, before any element runs.
                await EnsureSuitableConfiguration(configuration, Model.DeviceInformation);
                // The linked token is passed on, so a cancel from Close or from the caller
                // surfaces as OperationCanceledException from Program.
                await Program(configuration, cToken.Token);
                _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
            }
            catch (Exception e) when (e is OperationCanceledException)
            {
                // Cancellation is logged at debug level and rethrown without calling OnError.
                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogDebug("{@ContextData}.", contextData);
                throw;
            }
            catch (Exception e)
            {
                // These two configuration errors are logged by context only, without the exception
                // object. A mismatch has already been logged inside EnsureSuitableConfiguration.
                if (contextData.ErrorInfo.IsNotNull() || e is WrongConfiguration || e is BadConfigurationMissingPackageInformation)
                {
                    _logger.LogError("{@ContextData}.", contextData);
                    OnError(e);
                    throw;
                }

                contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                _logger.LogError(e, "{@ContextData}.", contextData);
                OnError(e);
                throw;
            }
            finally
            {
                // Listeners see Progress drop to 0 and then rise to 100, whether the run
                // succeeded, failed or was cancelled. InProcess becomes false, which lets a
                // waiting Close continue.
                Progress = 0;
                InProcess = false;
                LastError = null;
                // Close touches this source only while InProcess is true, and InProcess has just
                // been set to false.
                _onCloseCancellation = null;
                if (Progress != 100) Progress = 100;
                InProcess = false;
            }
        }

        //----------------------------------------------------------------------
        //----------------------------------------------------------------------
        //----------------------------------------------------------------------

        //=============================================================
        private delegate void DeviceSetEventHandler(object sender, IDevice device);

        //=============================================================
        private event DeviceSetEventHandler DeviceSet;

        //----------------------------------------------------------------------
        private void OnDeviceArrived(IDevice device)
        {
            // Only the mode-switch routines subscribe, and each stays subscribed only for the span
            // of one switch.
            DeviceSet?.Invoke(this, device);
        }

        private void OnError(Exception exp, string message = null)
        {
            // Stores the exception in LastError and raises its change notification. The error
            // paths in this class report through here.
            LastError = exp;
        }


        //----------------------------------------------------------------------
        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Copies selected model properties into this wrapper by matching property names, and
            // clones DeviceInformation again on each change. InProcess is copied only when the
            // model reports true, so the model going idle does not clear the wrapper's flag;
            // ProgramAsync's finally block does that.
            if (args.PropertyName == DeviceInformationPropertyName)
                DeviceInformation = (IDeviceInformation)Model.DeviceInformation.Clone();
            else if (args.PropertyName == nameof(DeviceLicense))
                DeviceLicense = Model.DeviceLicense;
            else if (args.PropertyName == nameof(DeviceStatus))
                DeviceStatus = Model.DeviceStatus;
            else if (args.PropertyName == LastErrorPropertyName)
                LastError = Model.LastError;
            else if (args.PropertyName == InProcessPropertyName)
                if (Model.InProcess) InProcess = Model.InProcess;
        }
        //----------------------------------------------------------------------
        private void OnOpen()
        {
            // Only AiO models produce measurements. For a CFU model, opening attaches nothing and
            // DeviceCapabilities keeps its last value.
            if (Model is AiODeviceBase aiODevice)
            {
                DeviceCapabilities = aiODevice.DeviceCapabilities;

                aiODevice.MeasurementsStatusChanged += Device_MeasurementsStatusChanged;
                aiODevice.MeasurementStarted += Device_MeasurementStarted;
                aiODevice.MeasurementStopped += Device_MeasurementStopped;
                aiODevice.MeasurementArrived += Device_MeasurementArrived;
            }
        }

        //----------------------------------------------------------------------
        private void OnClose()
        {
            // Removes the handlers from whichever AiO model is current when Close runs.
            if (Model is AiODeviceBase aiODevice)
            {
                aiODevice.MeasurementsStatusChanged -= Device_MeasurementsStatusChanged;
                aiODevice.MeasurementStarted -= Device_MeasurementStarted;
                aiODevice.MeasurementStopped -= Device_MeasurementStopped;
                aiODevice.MeasurementArrived -= Device_MeasurementArrived;
            }
        }

        //----------------------------------------------------------------------
        private void Device_MeasurementsStatusChanged(object sender, MeasurementsStatus measurementsStatus)
        {
            // Passes the model's sender on unchanged, whereas the other three handlers pass this
            // wrapper as the sender.
            MeasurementsStatusChanged?.Invoke(sender, measurementsStatus);
        }

        //----------------------------------------------------------------------
        [Obsolete("Method Device_MeasurementStarted is deprecated. Use method Device_MeasurementsStatusChanged instead.")]
        private void Device_MeasurementStarted(object sender)
        {
            // Deprecated path, kept alongside MeasurementsStatusChanged; the sender becomes this
            // wrapper.
            MeasurementStarted?.Invoke(this);
        }

        //----------------------------------------------------------------------
        [Obsolete("Method Device_MeasurementStopped is deprecated. Use method Device_MeasurementsStatusChanged instead.")]
        private void Device_MeasurementStopped(object sender)
        {
            MeasurementStopped?.Invoke(this);
        }

        //----------------------------------------------------------------------
        private void Device_MeasurementArrived(object sender, MeasurementsResults message)
        {
            // Forwards the model's results object as received.
            MeasurementArrived?.Invoke(this, message);
        }

        //----------------------------------------------------------------------
        private SerialNumberContextData NewContextData(object request = null, object response = null,
            object status = null, Error errorInfo = null, object info = null)
            => new SerialNumberContextData(DeviceInformation.SerialNumber, request, response, status, errorInfo, info);

        /// <summary>
        /// Static variant without a serial number, used by EnsureSuitableConfiguration, which has
        /// no instance to read DeviceInformation from.
        /// </summary>
        private static CalreTec.Logging.ContextData.ContextData _NewContextData(object request = null, object response = null,
            object status = null, Error errorInfo = null, object info = null)
            => new CalreTec.Logging.ContextData.ContextData(request, response, status, errorInfo, info);

        //----------------------------------------------------------------------
        private async Task IfAiOSwitchToDfuAndWait()
        {
            SerialNumberContextData contextData = NewContextData();
            _logger.LogDebug("Operation started. {@ContextData}.", contextData);

            // When the model is not an AiO variant, the method only logs its start and end.
            if (Model is AiODeviceBase aiODevice)
            {
                // The reset event starts unsignalled. Only the local handler sets it, when a
                // device with a matching serial number arrives through SetDevice.
                using (ManualResetEvent evt = new ManualResetEvent(false))
                {
                    // Closes over evt and contextData. It is attached to DeviceSet only while the
                    // try block runs, and it ignores arrivals while IsSwitchingTheMode is false.
                    void Device_DeviceSet(object sender, IDevice device)
                    {
                        if (IsSwitchingTheMode)
                        {
                            // The comparison ignores case. SetDevice has already run the Model
                            // setter, so DeviceInformation here is the clone taken from the
                            // arriving device.
                            if (device.DeviceInformation.SerialNumber.Equals(DeviceInformation.SerialNumber, StringComparison.InvariantCultureIgnoreCase))
                                evt.Set();
                            else
                            {
                                // A mismatch is only logged. The wait goes on and may end in a
                                // timeout.
                                contextData = contextData.ChangeContextData(errorInfo: new Error()
                                {
                                    Value = device.DeviceInformation.SerialNumber,
                                    ErrorMessage = "Failed set device, the device info is not equals!",
                                    ErrorParam = nameof(IHasSerialNumberProperties.SerialNumber),
                                    Allowed = new ErrorAllowedValue() { Value = DeviceInformation.SerialNumber }
                                });
                                _logger.LogError("{@ContextData}.", contextData);
                            }
                        }
                    }
                    try
                    {
                        DeviceSet += Device_DeviceSet;
                        // Raised before the first switch command, so an arrival during SwitchToDfu
                        // is not ignored.
                        IsSwitchingTheMode = true;
                        int count = 0;
                        int total = 10;
                        // Each pass sends the switch command and waits up to 90000 ms. On a
                        // timeout with count at 0 through 10, it logs a warning, reopens the model
                        // and retries. The timeout with count 11 throws, so at most 12 commands
                        // are sent, about 18 minutes of waiting in the worst case.
                        while (true)
                        {
                            await aiODevice.SwitchToDfu();
                            if (!await evt.WaitOneAsync(90000))
                            {
                                if (count > total)
                                {
                                    // The braces in this message are literal text; the string is
                                    // not interpolated.
                                    SwitchDeviceModeFailedException e = new SwitchDeviceModeFailedException("Waiting for device resulted in timeout: {90000}");
                                    contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                                    _logger.LogError("{@ContextData}.", contextData);
                                    throw e;
                                }
                                contextData = contextData.ChangeContextData(errorInfo: new Error()
                                {
                                    ErrorMessage = "Waiting for device resulted in timeout: {90000}"
                                });
                                _logger.LogWarning("{@ContextData}.", contextData);

                                // Closes and reopens whatever Model is current, which is a
                                // different instance if SetDevice ran in the meantime with a
                                // device whose serial did not match.
                                await Model.Close();
                                await Model.Open();
                            }
                            else
                            {
                                break;
                            }
                            count++;
                        }

                        // Cleared here, and again in finally for the error paths, so no further
                        // arrival can set the event.
                        IsSwitchingTheMode = false;
                        try
                        {
                            // Opens the model that is now current, which is the device SetDevice
                            // installed when it arrived.
                            await Model.Open();
                        }
                        catch (Exception e)
                        {
                            contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                            _logger.LogError(e, "{@ContextData}.", contextData);
                            throw;
                        }

                        // The cast requires that arrival to have been a CFU model; otherwise
                        // InvalidCastException propagates. Its MemDotH is stored in the shared
                        // dictionary, which Open and InjectObjects clear later.
                        var memDoth = new MemDothInjectedObject(((CfuDeviceBase)Model).MemDotH);
                        SequentiallyInjectedObjects["MemDotH"] = memDoth;
                    }
                    finally
                    {
                        // The handler is removed here, before the reset event is disposed at the
                        // end of the using block.
                        IsSwitchingTheMode = false;
                        DeviceSet -= Device_DeviceSet;
                    }
                }
            }
            _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
        }

        //----------------------------------------------------------------------
        private async Task IfCfuSwitchToAiOAndWait()
        {
            SerialNumberContextData contextData = NewContextData();
            _logger.LogDebug("Operation started. {@ContextData}.", contextData);

            // Same protocol as IfAiOSwitchToDfuAndWait in the other direction, with the same limit
            // of 12 attempts of 90000 ms each, but it adds no injected object afterwards.
            if (Model is CfuDeviceBase cfuDevice)
            {
                using (ManualResetEvent evt = new ManualResetEvent(false))
                {
                    void Device_DeviceSet(object sender, IDevice device)
                    {
                        if (IsSwitchingTheMode)
                        {
                            if (device.DeviceInformation.SerialNumber.Equals(DeviceInformation.SerialNumber, StringComparison.InvariantCultureIgnoreCase))
                                evt.Set();
                            else
                            {
                                contextData = contextData.ChangeContextData(errorInfo: new Error()
                                {
                                    Value = device.DeviceInformation.SerialNumber,
                                    ErrorMessage = "Failed set device, the device info is not equals!",
                                    ErrorParam = nameof(IHasSerialNumberProperties.SerialNumber),
                                    Allowed = new ErrorAllowedValue() { Value = DeviceInformation.SerialNumber }
                                });
                                _logger.LogError("{@ContextData}.", contextData);
                            }
                        }
                    }
                    try
                    {
                        DeviceSet += Device_DeviceSet;
                        IsSwitchingTheMode = true;
                        int count = 0;
                        int total = 10;
                        while (true)
                        {
                            // SwitchToAiOMode is sent again on every pass, including after a
                            // reopen.
                            await cfuDevice.SwitchToAiOMode();
                            if (!await evt.WaitOneAsync(90000))
                            {
                                if (count > total)
                                {
                                    SwitchDeviceModeFailedException e = new SwitchDeviceModeFailedException("Waiting for device resulted in timeout: {90000}");
                                    contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                                    _logger.LogError("{@ContextData}.", contextData);
                                    throw e;
                                }
                                contextData = contextData.ChangeContextData(errorInfo: new Error()
                                {
                                    ErrorMessage = "Waiting for device resulted in timeout: {90000}"
                                });
                                _logger.LogWarning("{@ContextData}.", contextData);
                                // Reopens the current model before the next attempt, as in the
                                // AiO-to-CFU routine.
                                await Model.Close();
                                await Model.Open();
                            }
                            else
                            {
                                break;
                            }
                            count++;
                        }

                        IsSwitchingTheMode = false;
                        try
                        {
                            // Opens the model that SetDevice installed when the device came back
                            // in AiO mode.
                            await Model.Open();
                        }
                        catch (Exception e)
                        {
                            contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                            _logger.LogError(e, "{@ContextData}.", contextData);
                            throw;
                        }
                    }
                    finally
                    {
                        IsSwitchingTheMode = false;
                        DeviceSet -= Device_DeviceSet;
                    }
                }
            }
            _logger.LogDebug("Operation completed. {@ContextData}.", contextData);
        }

        //----------------------------------------------------------------------
        private async Task Program(IProgramConfiguration configuration, CancellationToken token)
        {
            // Declared outside the try so the finally block can delete it; it stays null if
            // creation fails.
            DirectoryInfo tmpDir = null;
            SerialNumberContextData contextData = NewContextData(new { configuration, token.IsCancellationRequested });
            try
            {
                _logger.LogDebug("Operation started. {@ContextData}.", contextData);
                // A fresh directory under the system temp path, named from a random file name with
                // its extension removed. Every element of this run shares it as WorkingDir.
                tmpDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(),
                    Path.GetFileNameWithoutExtension(Path.GetRandomFileName())));
                // Rebuilds the shared dictionary before the first element. It can throw
                // BadConfigurationMissingPackageInformation.
                InjectObjects(configuration);

                // Elements run one at a time in configuration order. A failure ends the loop, and
                // the remaining elements do not run.
                foreach (ProgramElement item in configuration.ProgramElements)
                {
                    CurrentProgramElement = item;
                    PropertyChangedEventHandler progressHandler = null;
                    // The token is checked here only between elements. Inside an element,
                    // cancellation depends on item.ProgramAsync observing the token.
                    token.ThrowIfCancellationRequested();
                    try
                    {
                        // Bridges element notifications into this wrapper. It is attached to the
                        // running element only and detached in the finally block below.
                        progressHandler = (sender, args) =>
                        {
                            try
                            {
                                if (args.PropertyName == ProgressPropertyName)
                                {
                                    // Each element carries a weight of 1/Count, and the weighted
                                    // sum is truncated to an int. With four elements at progress
                                    // 100, 100, 50 and 0, the sum is 250 × 0.25 = 62.5, which
                                    // becomes 62.
                                    var prgrsPerDevice = (1.0 / configuration.ProgramElements.Count);
                                    var pr = (int)configuration.ProgramElements.Sum(item1 => item1.Progress * prgrsPerDevice);
                                    Progress = pr;
                                }
                                else
                                if (args.PropertyName == CurrentActionPropertyName)
                                {
                                    // Copies the running element's action so that bindings on this
                                    // wrapper can show it.
                                    CurrentAction = ((ProgramElement)sender).CurrentAction;
                                }
                                else
                                if (args.PropertyName == InProcessPropertyName)
                                    if (((ProgramElement)sender).InProcess) InProcess = true;
                            }
                            catch (Exception ex)
                            {
                                _logger.LogError(ex, ex.Message);
                                OnError(exp: ex);
                                // Records the error and rethrows it into the element's
                                // PropertyChanged raise.
                                throw;
                            }
                        };
                        item.PropertyChanged += progressHandler;

                        // MemDotH is refreshed before every element: a CFU model supplies it and
                        // an AiO model has it removed. The entry therefore matches the model
                        // current at the start of that element.
                        if (Model is CfuDeviceBase device)
                        {
                            MemDothInjectedObject memDoth = new MemDothInjectedObject(device.MemDotH);
                            SequentiallyInjectedObjects["MemDotH"] = memDoth;
                        }
                        else
                        {
                            if (SequentiallyInjectedObjects.ContainsKey("MemDotH"))
                                SequentiallyInjectedObjects.Remove("MemDotH");
                        }

                        // Every element receives this same dictionary instance, not a copy.
                        item.SequentiallyInjectedObjects = SequentiallyInjectedObjects;
                        item.WorkingDir = tmpDir.FullName;
                        contextData = contextData.ChangeContextData(info: new { ElementName = item.Name, Directory = tmpDir.FullName });
                        _logger.LogInformation($"Program element {item.Name} started. {{@ContextData}}.", contextData);
                        await item.ProgramAsync(token);
                        _logger.LogInformation($"Program element {item.Name} completed. {{@ContextData}}.", contextData);
                        // An error stored on the model during the element ends the run, even when
                        // the element's ProgramAsync completed normally.
                        if (Model.LastError != null)
                            throw Model.LastError;
                    }
                    finally
                    {
                        // Detached in finally, so a failed element stops updating Progress.
                        if (progressHandler != null)
                            item.PropertyChanged -= progressHandler;
                        progressHandler = null;
                    }
                }

                _logger.LogDebug("Operation completed. {@ContextData}.", NewContextData(new { configuration, token.IsCancellationRequested }));
            }
            catch (Exception e)
            {
                // An unplug takes precedence over every other cause. The original exception is
                // replaced by an IOException, and the original is not logged.
                if (IsUnplugged)
                {
                    var exc = new IOException("Device was unplugged.");
                    contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(exc));
                    _logger.LogError("{@ContextData}.", contextData);
                    OnError(exc);
                    throw exc;
                }
                // Cancellation is logged at debug level and rethrown by the final throw below,
                // without calling OnError.
                if (e is OperationCanceledException)
                {
                    contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                    _logger.LogDebug("{@ContextData}.", contextData);
                }
                else if (contextData.ErrorInfo.IsNotNull())
                {
                    _logger.LogError("{@ContextData}.", contextData);
                    OnError(exp: e);
                }
                else if (e is AggregateException agrExc)
                {
                    agrExc.Handle(exc =>
                    {
                        if (exc is TaskCanceledException)
                        {
                            OperationCanceledException op = new OperationCanceledException();
                            contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(op));
                            _logger.LogDebug("{@ContextData}.", contextData);
                            throw op;
                        }

                        contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(exc));
                        _logger.LogError(exc, "{@ContextData}.", contextData);
                        // LastError receives the whole AggregateException, while the log entry
                        // names the inner exception.
                        OnError(exp: e);
                        return false;
                    });
                }
                else
                {
                    contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
                    _logger.LogError(e, "{@ContextData}.", contextData);
                    OnError(exp: e);
                    throw;
                }
                throw;
            }
            finally
            {
                // Recursively deletes the run's working directory on every exit.
                tmpDir?.Delete(true);
            }
        }

        //----------------------------------------------------------------------
        private void InjectObjects(IProgramConfiguration configuration)
        {
            // Rebuilds the shared dictionary. It first holds three entries, keyed by the class
            // name, the DeviceInformation property name and "CommunicationType". A
            // "PackageVersion" entry follows when the configuration has a package-version element.
            CompositeDeviceInjectedObject compositeDeviceInjectedObject = new CompositeDeviceInjectedObject(this);
            SequentiallyInjectedObjects.Clear();
            SequentiallyInjectedObjects[nameof(CompositeDevice)] = compositeDeviceInjectedObject;
            SequentiallyInjectedObjects[DeviceInformationPropertyName] = new CalreTec.Actions.InjectedObjects.DeviceInformationInjectedObject(DeviceInformation);
            SequentiallyInjectedObjects["CommunicationType"] = new CommTypeInjectedObject(CommType);

            // A package-version element must contain an action that provides device information.
            // Otherwise the run fails with BadConfigurationMissingPackageInformation.
            var packageElem = GetPackageVersionProgramElement(configuration);
            if(packageElem != null)
            {
                var infoAction = packageElem.Actions.FirstOrDefault(action => action is IDeviceInformationProvider);
                if(infoAction is IDeviceInformationProvider provider)
                    SequentiallyInjectedObjects["PackageVersion"] = new CalreTec.Actions.InjectedObjects.DeviceInformationInjectedObject(provider.GetDeviceInformation());
                else
                    throw new BadConfigurationMissingPackageInformation();
            }

            // Configuration entries are added with Add, so a key that repeats one of the entries
            // above makes the dictionary throw ArgumentException.
            foreach (KeyValuePair<string, IInjectedObject> injectedParam in configuration.SequentiallyInjectedObjects)
                SequentiallyInjectedObjects.Add(injectedParam.Key, injectedParam.Value);
        }
		
		//----------------------------------------------------------------------
		private async static Task EnsureSuitableConfiguration(IProgramConfiguration configuration, IDeviceInformation deviceInformation)
        {
            // A read-only configuration may omit the package-version element; any other
            // configuration must have one.
            var isConfigurationForReadingPurposesOnly = IsConfigurationForReadingPurposesOnly(configuration);
            var programElement = GetPackageVersionProgramElement(configuration);
            // Null only when there is no package-version element. An element without provider
            // actions yields an empty sequence and passes the check below.
            var updateDeviceInformationActions = programElement?.Actions.Where((action) => action is IDeviceInformationProvider);

            if(!isConfigurationForReadingPurposesOnly && updateDeviceInformationActions == null)
                throw new BadConfigurationMissingPackageInformation();

            // The enumerator is disposed in the finally block. The null-conditionals cover a
            // read-only configuration without a package-version element.
            var values = updateDeviceInformationActions?.GetEnumerator();
            try
            {
                while (values?.MoveNext() == true)
                {
                    var value = values.Current;
                    // UpdateDeviceInformation actions are validated against the device. On
                    // failure, the error texts are joined with a period after each, so errors A
                    // and B give "A.B.".
                    if (value is UpdateDeviceInformation vi)
                    {
                        RuleResult result = await vi.ValidateConfigurationVsDevice(deviceInformation);
                        if (!result.IsValid)
                        {
                            var info = new { deviceInformation = deviceInformation, vi.ArgumentsStruct };
                            var contextData = _NewContextData(info: info);
                            _logger.LogError("Mismatch between device and package. {@contextData}", contextData);
                            var error =result.Errors.Aggregate("", (current, err) => $"{current}{err}.");
                            throw new WrongConfiguration(vi.VersionInformation, deviceInformation, error);
                        }
                    }
                    else
                    {
                        // Any other provider is cast to DefineDeviceInformation, so a different
                        // provider type throws InvalidCastException. Its firmware type is compared
                        // only when the configuration also contains an UpgradeDataDictionaryAction
                        // somewhere.
                        var upgradeDataDictionaryAction = GetUpgradeDataDictionaryAction(configuration);
                        if (upgradeDataDictionaryAction != null)
                        {
                            var actionObject = (DefineDeviceInformation)value;
                            // Both sides are lowercased before comparing, so "ABC" and "abc" count
                            // as the same firmware type.
                            if (deviceInformation.FirmwareType.ToString().ToLower() != ((DefineDeviceInformation.LocalOptions)actionObject.ArgumentsStruct).FirmwareType.ToLower())
                                throw new WrongConfiguration(actionObject.VersionInformation, deviceInformation, $"{upgradeDataDictionaryAction.Name} action can't be combined with different device types");
                        }
                    }
                }
            }
            finally
            {
                values?.Dispose();
            }
        }

        //----------------------------------------------------------------------
        private static ProgramElement GetPackageVersionProgramElement(IProgramConfiguration configuration)
        {
            // Both substrings must appear, in any order and position, regardless of case, so a
            // name such as "Version of package" qualifies. Only the first matching element counts.
            return configuration.ProgramElements.FirstOrDefault(element => element.Name.ToLowerInvariant().Contains("package") && element.Name.ToLowerInvariant().Contains("version"));
        }

        //----------------------------------------------------------------------
        private static ArgumentsActionBase GetUpgradeDataDictionaryAction(IProgramConfiguration configuration)
        {
            // Searches element by element, then action by action, and returns the first match, or
            // null when no element holds one.
            foreach (ProgramElement element in configuration.ProgramElements)
                foreach (ArgumentsActionBase action in element.Actions)
                    if (action is UpgradeDataDictionaryAction)
                        return action;
            return null;
        }
        //----------------------------------------------------------------------
        private static bool IsConfigurationForReadingPurposesOnly(IProgramConfiguration configuration)
        {
            // A configuration counts as read-only unless some MemCpyAction writes to one of the
            // listed memories. The test is a case-sensitive substring search within one string, so
            // DestM "SPIFLASH" makes the configuration writable while "spiflash" does not.
            foreach (var element in configuration.ProgramElements)
                foreach (var action in element.Actions)
                    if (action is MemCpyAction)
                    {
                        // MemCpyAction arguments are read as the LocalOptions type of
                        // MemCpyOrCmpActionBase.
                        var destM = ((MemCpyOrCmpActionBase.LocalOptions)action.ArgumentsStruct).DestM;

                        if (destM != null && ("L2RAM, OnChipRAM, SPIFLASH, InternalFlash.").Contains(destM))
                        {
                            return false;
                        }
                    }

            return true;
        }

        #region IDisposable Support
        /// <summary>
        /// Implementation of <code>IDisposable.Dispose</code>.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) closes the device, and the finalizer is suppressed afterwards.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~CompositeDevice()
        {
            // The finalizer path does nothing, so garbage collection does not close a wrapper that
            // was never disposed.
            Dispose(false);
        }

        public object Clone()
        {
            // Cloning is refused although ICloneable is implemented.
            throw new NotSupportedException();
        }

        private void Dispose(bool disposing)
        {
            // Failures from Close reach the caller wrapped in an AggregateException thrown by
            // Wait.
            if (disposing)
            {
                // Only the Dispose path waits for Close, on the thread pool so the wait does not
                // depend on the caller's context. With a programming run active, this blocks until
                // ProgramAsync has finished unwinding.
                Task.Run(() => Close()).Wait();
            }
        }
        #endregion
    }
}
