/*
 * Downloads a firmware package for a given version and unpacks it to disk as one step of an action
 * run. Apart from the version, PerformAsyncInternal takes everything from
 * ParallelyInjectedObjects: the updater view model, the save folder and a ReferenceVariable<int>.
 * It asks the view model's updater model to begin reading the package. It then extracts the
 * returned stream with CfuPackageCreator while reporting progress, and stores the download
 * identifier in that shared variable for the end-read action to pick up. The input object is
 * returned unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader;
using CalreTec.Logging.ContextData;
using CalreTec.Types.General;
using MeldeDex.ViewModel;
using MvvmValidation;
using System.Composition;
using CalreTec.FirmwareUpgrader.Types.Firmware;
using Microsoft.Extensions.Logging;


namespace MeldeDex.Actions
{
    /// <summary>
    /// firmware action
    /// </summary>
    [Serializable]
    [Export(typeof(IArgumentsAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Type", typeof(FirmwareUpdaterAction))]
    public class FirmwareUpdaterAction : ArgumentsActionBase
    {
        /// <summary>
        /// name if action
        /// </summary>
        private const string ActionName = "Firmware Updater";

        private readonly ILogger<FirmwareUpdaterAction> _logger;

        public override string Name => ActionName;

        /// <summary>
        /// Save firmware as offline so Length need to be 0. if its doesn't equal 0
        /// than the program will try to read it form the stream. 
        /// </summary>
        long _length = 0L;

        public FirmwareUpdaterAction() : base()
        {
            // LocalOptions adds nothing, so the action has no arguments of its own and its
            // validation rule always passes.
            ArgumentsStruct = new LocalOptions();
            OnObjectCreated();
        }

        protected override async Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            // The cast yields null when the input is not a FirmwareVersionInfo, and that value is
            // passed on to the context data and the begin-read call as is.
            var versionInfo = Object as FirmwareVersionInfo;
            SerialNumberContextData contextData = NewContextData(versionInfo);
            FirmwareUpdaterViewModel firmware = ParallelyInjectedObjects["FirmwareUpdaterViewModel"] as FirmwareUpdaterViewModel;
            CalreTec.FirmwareUpgrader.WCF.IUpdater.IUpdaterModel updater = firmware.Model;
            string packageSaveLocation = ParallelyInjectedObjects["PackageSaveLocation"] as String;
            contextData = contextData.ChangeContextData(info: updater);
            firmware.UpdateButtonString = firmware.BtnUpdateFirmwareStrUpdating;

            // Logs and stops the action when there is no updater model.
            if (updater == null)
            {
                Logger.LogError("Updating couldn't happen, model updating is Null. {@contextData}", contextData);
                throw new InvalidOperationException("Updating couldn't happen, model updating is Null.");
            }
            // .Result blocks the calling thread until the begin-read task finishes. Its package
            // stream, package name and download identifier feed the extraction below.
            var fresult = updater.FirmwareVersionPackageBeginRead(versionInfo, firmware.DeviceInfo).Result;

            // Equal to serial while its folder
            var s = fresult.PackageStream;

            var idResult = fresult.UniqueDownloadIdentifier;

            // this is the package name
            var fileName = fresult.PackageName;

            var creator = new CfuPackageCreator(firmware.ConfigurationFactory);

            // Progress<int> posts each report to the context captured when it was created, and
            // each report becomes the action's Progress value.
            await creator.Extract(fileName, packageSaveLocation, s, _length, new Progress<int>((progress) =>
            {
                Progress = progress;
            }));

            var uniqueDownloadPackageIdentifier = ParallelyInjectedObjects["UniqueDownloadPackageIdentifier"] as ReferenceVariable<int>;
            // The identifier must land in the same ReferenceVariable instance that
            // UpdateCurrentVersionToServerAction reads from this key, so this action has to finish
            // before that one runs.
            uniqueDownloadPackageIdentifier.Value = idResult;

            return Object;
        }


        protected override Task<RuleResult> ArgsValidationRule()
        {
            return Task.FromResult(RuleResult.Valid());
        }

        protected class LocalOptions : Options
        {
        }
    }
}
