/*
 * Refreshes the connected device's license from the updater service, delegating the work to
 * Helper.UpdateDeviceLicense with the injected "Updater" and "CompositeDevice" objects. An expired
 * license is logged and treated as success. A not-logged-in user or a communication failure is
 * logged and rethrown with a clearer message, and any other error is logged and rethrown as is.
 * The action takes no options, so argument validation and pre-run checks always pass.
 */
using System;
using System.Composition;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.FirmwareUpgrader.WCF.IUpdater;
using CalreTec.FirmwareUpgrader.WCF.Types;
using Microsoft.Extensions.Logging;
using MvvmValidation;

namespace CalreTec.FirmwareUpgrader.Actions
{
    [Serializable]
    [Export(typeof(IArgumentsAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Type", typeof(UpdateLicenseInformationAction))]
    public class UpdateLicenseInformationAction : ArgumentsActionBase
    {
        private const string ActionName = "Update License Information";

        public override string Name => ActionName;

        #region Constructors and Destructors

        public UpdateLicenseInformationAction()
        {
            ArgumentsStruct = new LocalOptions();
            OnObjectCreated();
        }

        #endregion Constructors and Destructors

        /// <summary>
        /// Empty because the action takes no command-line options.
        /// </summary>
        protected class LocalOptions : Options
        {
        }

        protected override async Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            try
            {
                var updater = (IUpdaterModel)SequentiallyInjectedObjects["Updater"].Get();
                var compDevice = (CompositeDevice)SequentiallyInjectedObjects["CompositeDevice"].Get();

                await Helper.UpdateDeviceLicense(compDevice, updater, Logger);

                return Object;
            }
            catch (DeviceLicenseExpiredException e)
            {
                Logger.LogError(e, "{@ContextData}.",
                    NewContextData(new { ArgumentsStruct = ArgumentsStruct, Object, token.IsCancellationRequested },
                        logError: CalreTec.Logging.ContextData.LogHelper.GetLogError(e)));

                return Object;
            }
            catch (Exception e)
            {
                // Every other failure is logged with the options, the input and the cancellation
                // state before being classified below.
                Logger.LogError(e, "{@ContextData}.", NewContextData(new { ArgumentsStruct = ArgumentsStruct, Object, token.IsCancellationRequested }, logError: CalreTec.Logging.ContextData.LogHelper.GetLogError(e)));

                if (e is UserNotLoggedInException)
                {
                    throw new UserNotLoggedInException("Cannot retrieve device license from server when user is not logged-in", e);
                }

                // Both endpoint and general communication failures are wrapped in a new
                // CommunicationException that keeps the original as inner exception.
                if (e is EndpointNotFoundException || e is CommunicationException)
                {
                    throw new CommunicationException("Failed retrieve device license from server", e);
                }

                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Nothing to validate, so the result is always valid.
        /// </summary>
        protected override Task<RuleResult> ArgsValidationRule()
        {
            return Task.FromResult(RuleResult.Valid());
        }

        /// <summary>
        /// No pre-run checks. The completed task lets the caller continue at once.
        /// </summary>
        protected override Task ValidateBeforeRun()
        {
            return Task.FromResult(0);
        }
    }
}
