/*
 * Talks to a device in AiO mode over an ISPPort by request and response. Each query goes through
 * RequestAsync, which writes a message, waits for one reply of an expected type, and then maps
 * that reply with TypeMapper into the device's information, licence, status or capabilities. The
 * feature passed to the constructor is tied to this device and its port, and the Port setter moves
 * it along when the port changes. Measurement start and stop await the device's answer before
 * raising the status events. Listening only writes a message, and the results come back through
 * the feature to OnMeasurementArrived. Subclasses choose the information and capabilities
 * requests.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.FirmwareUpgrader.Types.Device;
using CalreTec.FirmwareUpgrader.Types.MeasurementResultsData;
using CalreTec.FirmwareUpgrader.Types.SDK_APIs;
using CalreTec.IO.Ports;
using CalreTec.Platforms.Device;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Requests;
using CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Responses;
using CalreTec.Serializers.AiOSerializer.Messages.Common;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Request;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Response;
using CalreTec.Serializers.AiOSerializer.Messages.MTX._108.Request;
using CalreTec.Serializers.AiOSerializer.Messages.MTX._108.Response;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Devices.AiODevices
{
    /// <summary>
    /// A device in AiO mode. Each request is written to the port and its response awaited; the
    /// device's feature turns the measurement results it receives into MeasurementArrived.
    /// </summary>
    public abstract class AiODeviceBase : CDeviceBase
    {
        /// <summary>
        /// In milliseconds: RequestAsync gives up after 10 seconds without the expected reply.
        /// </summary>
        private const int ResponseTimeout = 10000;

        /// <summary>
        /// Assigned once by the constructor, which dereferences it, so passing a null feature
        /// throws there.
        /// </summary>
        private readonly IDeviceFeature _feature;

        protected AiODeviceBase(ILogger<IDevice> logger, ISPPort port, IDeviceFeature feature) : base(logger, port)
        {
            _feature = feature;
            // Parent is set before FeaturePort registers the handlers, so a result arriving right
            // after registration already has a device to go to.
            _feature.Parent = this;
            _feature.FeaturePort = port;
        }

        /// <summary>
        /// The feature follows the device to a new port.
        /// </summary>
        public override ISPPort Port
        {
            get => base.Port;
            set
            {
                base.Port = value;
                // MeasurementResultsFeature's setter unregisters from the old port and registers
                // on the new one, so results keep arriving after a port change.
                if (_feature != null) _feature.FeaturePort = base.Port;
            }
        }

        /// <summary>
        /// Stays null until OpenInternal gets an answer. It stays null for good when the
        /// capabilities request is null or the serializer does not support it.
        /// </summary>
        public DeviceCapabilities DeviceCapabilities { get; protected set; }

        public event MeasurementsStatusChangedEventHandler MeasurementsStatusChanged;
        public event MeasurementsStatusEventHandler MeasurementStarted;
        public event MeasurementsStatusEventHandler MeasurementStopped;
        public event MeasurementArrivedEventHandler MeasurementArrived;

        public override async Task RefreshDeviceInformation(CancellationToken token)
        {
            // The request sent depends on the subclass, but the reply is always awaited as
            // DeviceInformationResponse.
            var response = await RequestAsync<DeviceInformationResponse>(CreateInformationRequest(), token);
            DeviceInformation = TypeMapper.Mapper.Map<DeviceInformation>(response);
            AddDeviceInformationIntoChache();
        }

        public override async Task GetDeviceLicense(CancellationToken token)
        {
            // Without licence support the call returns at once and DeviceLicense keeps its current
            // value.
            if (!IsDeviceSupportsLicense) return;
            DeviceLicense = TypeMapper.Mapper.Map<LicenseInfo>(await RequestAsync<DeviceLicenseResponse>(new GetDeviceLicenseMessage(), token));
        }

        public override async Task UpdateDeviceLicense(LicenseInfo licenseInfo, CancellationToken token)
        {
            if (!IsDeviceSupportsLicense) return;
            // The licence is mapped into a set message, and the device's reply, not the input,
            // becomes DeviceLicense.
            DeviceLicense = TypeMapper.Mapper.Map<LicenseInfo>(await RequestAsync<DeviceLicenseResponse>(TypeMapper.Mapper.Map<SetDeviceLicenseMessage>(licenseInfo), token));
        }

        public override async Task GetDeviceStatus(CancellationToken token)
        {
            // Without status support, DeviceStatus keeps its current value.
            if (!IsDeviceSupportsStatus) return;
            DeviceStatus = TypeMapper.Mapper.Map<DeviceStatusInfo>(await RequestAsync<DeviceStatsResponse>(new GetDeviceStatsMessage(), token));
        }

        /// <summary>
        /// In AiO mode the device shows no memory mapping table, so the default records stay.
        /// </summary>
        public override Task GetDeviceMemoryMappingTable(CancellationToken token)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The request for the device's information; its answer is a DeviceInformationResponse.
        /// </summary>
        protected virtual object CreateInformationRequest() => new GetDeviceInformationMessage();

        /// <summary>
        /// The request for the device's capabilities, or null for a device that has none to report.
        /// </summary>
        protected virtual object CreateCapabilitiesRequest() => new GetDeviceCapabilitiesAiOMessage();

        /// <summary>
        /// The capabilities are asked only where the port's message set holds the request (data
        /// dictionary 1.8).
        /// </summary>
        protected override async Task OpenInternal()
        {
            var request = CreateCapabilitiesRequest();
            // IsSupportedObject lets the request be skipped when the port's serializer cannot
            // handle that message. The awaited reply type is DeviceCapabilitiesAiOMessage itself.
            if (request != null && Port.Serializer.IsSupportedObject(request))
                DeviceCapabilities = TypeMapper.Mapper.Map<DeviceCapabilities>(await RequestAsync<DeviceCapabilitiesAiOMessage>(request, CancellationToken.None));
        }

        public async Task StartMeasurement()
        {
            await RequestAsync<StartMeasurementResponse>(new StartMeasurementMessage(), CancellationToken.None);
            // The status events are raised only after the device answers. A timeout or
            // cancellation throws before they fire.
            OnMeasurementsStatusChanged(MeasurementsStatus.Started);
        }

        public async Task StopMeasurement()
        {
            await RequestAsync<StopMeasurementResponse>(new StopMeasurementMessage(), CancellationToken.None);
            // Raises the stopped events only once the device has answered.
            OnMeasurementsStatusChanged(MeasurementsStatus.Stopped);
        }

        /// <summary>
        /// Asks the device to send its measurement results; they arrive through the feature.
        /// </summary>
        public Task StartMeasurementsListening() => Port.WriteAsync(new StartMTXMeasurementResultsWithPPWMessage());

        /// <summary>
        /// Only writes the message and awaits no reply, so the task completes when the write does.
        /// </summary>
        public Task StopMeasurementsListening() => Port.WriteAsync(new StopMTXMeasurementResultsWithPPWMessage());

        public async Task<ushort> GetBatteryStatus()
        {
            // Returns the reply's ChargeLevel unchanged.
            return (await RequestAsync<BatteryStatusMessage>(new GetBatteryStatusMessage(), CancellationToken.None)).ChargeLevel;
        }

        public async Task<ushort> GetArmCuffSize()
        {
            // The reply's arm cuff value is cast to ushort, and SetArmCuffSize casts a ushort back
            // to BleArmCuff, so both methods use the same numbering.
            return (ushort)(await RequestAsync<GetVirtualArmCuffResponseMessage>(new GetVirtualArmCuffMessage(), CancellationToken.None)).virtualArmCuff;
        }

        public Task SetArmCuffSize(ushort size)
        {
            // The reply is awaited but its content is discarded. The task faults with
            // TimeoutException after 10 seconds without an answer.
            return RequestAsync<SetVirtualArmCuffResponseMessage>(new SetVirtualArmCuffMessage { VirtualArmCuff = (BleArmCuff)size }, CancellationToken.None);
        }

        /// <summary>
        /// Sends the request and blocks until its response arrives.
        /// </summary>
        public object ExecuteRequest(object request, Type responseType)
        {
            // GetAwaiter().GetResult() blocks the calling thread until the reply arrives. It
            // rethrows the original exception, such as TimeoutException, rather than an
            // AggregateException.
            return RequestAsync(request, responseType, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// The device restarts into its DFU application and comes back as a CFU device.
        /// </summary>
        public Task SwitchToDfu()
        {
            // Only writes the mode switch and awaits no response.
            return Port.WriteAsync(new SwitchModeOfOperationRequestMessage { StartupApplication = StartupApplicationType.DFU });
        }

        internal void OnMeasurementArrived(MeasurementsResults results)
        {
            // Handlers run synchronously inside the feature's port callback that calls this
            // method.
            MeasurementArrived?.Invoke(this, results);
        }

        private void OnMeasurementsStatusChanged(MeasurementsStatus status)
        {
            // MeasurementsStatusChanged fires first, then either MeasurementStarted or
            // MeasurementStopped. Any status other than Started is treated as stopped.
            MeasurementsStatusChanged?.Invoke(this, status);
            if (status == MeasurementsStatus.Started) MeasurementStarted?.Invoke(this);
            else MeasurementStopped?.Invoke(this);
        }

        private async Task<T> RequestAsync<T>(object request, CancellationToken token)
        {
            // The cast assumes the port delivered an object of type T for the registered type.
            // Anything else throws InvalidCastException.
            return (T)await RequestAsync(request, typeof(T), token);
        }

        private async Task<object> RequestAsync(object request, Type responseType, CancellationToken token)
        {
            // RunContinuationsAsynchronously keeps the awaiting code from running inside the port
            // callback that calls TrySetResult.
            var response = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The handler is registered before the request is written, so even a very fast reply
            // is caught.
            Port.Register(this, responseType, o => response.TrySetResult(o), true);
            try
            {
                // Cancelling the token cancels the completion source, and awaiting response.Task
                // then throws TaskCanceledException.
                using (token.Register(() => response.TrySetCanceled()))
                {
                    await Port.WriteAsync(request);
                    // If the 10-second delay finishes first, TimeoutException is thrown. A reply
                    // arriving after that finds no handler, because finally has already
                    // unregistered it.
                    if (await Task.WhenAny(response.Task, Task.Delay(ResponseTimeout)) != response.Task)
                        throw new TimeoutException("The operation has timed out");
                    return await response.Task;
                }
            }
            finally
            {
                // Runs after a reply, a timeout, a cancellation or a failed write, so no handler
                // of this request stays on the port.
                Port.Unregister(this, responseType);
            }
        }
    }
}
