/*
 * Ends a package download begun by FirmwareUpdaterAction. It reads the download identifier left in
 * the shared ReferenceVariable<int> and passes it, with the device info, to the updater model's
 * FirmwareVersionPackageEndRead. It returns the input object as an already completed task, and all
 * of its work happens synchronously before that task is returned.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.Types.General;
using MeldeDex.ViewModel;
using MvvmValidation;
using System.Composition;
using Microsoft.Extensions.Logging;


namespace MeldeDex.Actions
{
    /// <summary>
    /// firmware action
    /// </summary>
    [Serializable]
    [Export(typeof(IArgumentsAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Type", typeof(UpdateCurrentVersionToServerAction))]
    public class UpdateCurrentVersionToServerAction : ArgumentsActionBase
    {
        /// <summary>
        /// name if action
        /// </summary>
        private const string ActionName = "Firmware Updater";

        private readonly ILogger<UpdateCurrentVersionToServerAction> _logger;

        public override string Name => ActionName;

        public UpdateCurrentVersionToServerAction() : base()
        {
            ArgumentsStruct = new LocalOptions();
            OnObjectCreated();
        }

        protected override Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            var contextData = NewContextData();

            FirmwareUpdaterViewModel firmware = ParallelyInjectedObjects["FirmwareUpdaterViewModel"] as FirmwareUpdaterViewModel;
            CalreTec.FirmwareUpgrader.WCF.IUpdater.IUpdaterModel updater = firmware.Model;

            var uniqueDownloadPackageIdentifier = ParallelyInjectedObjects["UniqueDownloadPackageIdentifier"] as ReferenceVariable<int>;
            // The identifier must already have been stored by FirmwareUpdaterAction; the call's
            // return value is discarded.
            updater.FirmwareVersionPackageEndRead(firmware.DeviceInfo, uniqueDownloadPackageIdentifier.Value);

            // A TaskCompletionSource with its result already set gives the same completed task as
            // Task.FromResult(Object).
            var tcs = new TaskCompletionSource<object>();
            tcs.SetResult(Object);
            return tcs.Task;
        }


        /// <summary>
        /// There are no arguments to check, so validation always passes.
        /// </summary>
        protected override Task<RuleResult> ArgsValidationRule()
        {
            return Task.FromResult(RuleResult.Valid());
        }

        protected class LocalOptions : Options
        {
        }
    }
}
