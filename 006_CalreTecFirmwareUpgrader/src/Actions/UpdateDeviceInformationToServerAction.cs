/*
 * Sends the composite device's current information to a server through the WCF updater, and is
 * exported as an IArgumentsAction. PerformAsyncInternal takes the updater and the CompositeDevice
 * from SequentiallyInjectedObjects under the keys "Updater" and "CompositeDevice", so both must be
 * supplied before it runs. It maps the device information to a concrete DeviceInformation and
 * calls RegisterOrUpdateDevice. Its options are empty, and argument and pre-run validation always
 * succeed.
 */
namespace CalreTec.FirmwareUpgrader.Actions
{
    using System;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using CalreTec.Actions;
    using CalreTec.Exceptions;
    using CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators;
    using CalreTec.FirmwareUpgrader.Configuration;
    using CalreTec.FirmwareUpgrader.Devices.Composite;
    using CalreTec.FirmwareUpgrader.Types;
    using CalreTec.FirmwareUpgrader.WCF;
    using CalreTec.Platforms.Device;

    using Microsoft.Extensions.Logging;

    using MvvmValidation;

    using GLog = Microsoft.Extensions.Logging;
    using IUpdater = CalreTec.FirmwareUpgrader.WCF.IUpdater;

    [Serializable]
    [System.Composition.Export(typeof(IArgumentsAction))]
    [System.Composition.ExportMetadata("Name", ActionName)]
    [System.Composition.ExportMetadata("Type", typeof(UpdateDeviceInformationToServerAction))]
    public class UpdateDeviceInformationToServerAction : ArgumentsActionBase
    {
        private const string ActionName = "Update Device Information To Server";

        public override string Name => ActionName;

        public UpdateDeviceInformationToServerAction()
        {
            this.ArgumentsStruct = new LocalOptions();
            this.OnObjectCreated();
        }

        protected override async Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            try
            {
                // The direct cast throws InvalidCastException if the "Updater" entry is not an
                // IUpdaterModel.
                IUpdater.IUpdaterModel updater = (IUpdater.IUpdaterModel)this.SequentiallyInjectedObjects["Updater"].Get();

                var compDevice = (CompositeDevice)this.SequentiallyInjectedObjects["CompositeDevice"].Get();
                // Converts the interface to the concrete DeviceInformation type that
                // RegisterOrUpdateDevice accepts.
                var deviceInfo = TypeMapper.Mapper.Map<IDeviceInformation, DeviceInformation>(compDevice.DeviceInformation);
                
                await updater.RegisterOrUpdateDevice(deviceInfo);

                // Passes the input object through unchanged.
                return Object;
            }
            catch (Exception e)
            {
                // Every failure is logged with the arguments, the input object and the
                // cancellation state before it is rethrown or wrapped.
                this.Logger.LogError(e, "{@ContextData}.", this.NewContextData(new { ArgumentsStruct, Object, Cancellation = token.IsCancellationRequested }, logError: CalreTec.Logging.ContextData.LogHelper.GetLogError(e)));
                // In WCF, EndpointNotFoundException derives from CommunicationException, so both
                // cases are wrapped in a CommunicationException that keeps the original as its
                // inner exception.
                if (e is EndpointNotFoundException || e is CommunicationException)
                {
                    throw new CommunicationException("Failed update device information to server", e);
                }
                // Any other exception is rethrown with "throw;", which preserves its stack trace.
                throw;
            }
        }

        /// <summary>
        /// Defines no options, so the verb takes no arguments of its own.
        /// </summary>
        protected class LocalOptions : Options
        {
        }

        /// <summary>
        /// Argument validation always passes, because there are no arguments to check.
        /// </summary>
        protected override Task<RuleResult> ArgsValidationRule()
        {
            return Task.FromResult(RuleResult.Valid());
        }

        /// <summary>
        /// Returns a completed task, so no pre-run check is done.
        /// </summary>
        protected override Task ValidateBeforeRun()
        {
            return Task.FromResult(0);
        }
    }
}
