/*
 * Professional-edition main view model. It keeps the program button caption in step with the
 * device manager's processing state, lets the open dialog accept configuration files as well as
 * packages, and opens a double-clicked configuration on load without needing a connected device.
 * Opening a package records it as the current configuration file, and opening any file makes the
 * configuration panel visible.
 */
using System.Threading.Tasks;
using CalreTec.Collection.ObjectModel;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.WPF.Localization;
using CalreTec.FirmwareUpgrader.Manager;
using MeldeDex.Properties;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using Microsoft.Extensions.Logging;

namespace MeldeDex.ViewModel
{
    /// <summary>
    /// Represent the user interface Professional version
    /// </summary>
    public class MainViewModel_Professional : MainViewModelBase
    {
        public override ICfuDeviceManagerViewModel CfuDeviceManager
        {
            get => base.CfuDeviceManager;
            set
            {
                base.CfuDeviceManager = value;
                // Every assignment subscribes to the new manager's model; the caption reads
                // "Cancel" while InProcess is true and "Program" otherwise.
                CfuDeviceManager.Model.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(CfuDeviceManager.Model.InProcess))
                    {
                        ProgramButtonText = (CfuDeviceManager.Model.InProcess)
                            ? "Cancel"
                            : "Program";
                    }
                };

            }
        }

        public MainViewModel_Professional(ILogger<MainViewModel_Professional> logger, ICfuDeviceManagerViewModel<CfuDeviceManagerProfessional> cfuDeviceManager, ProgramConfigurationViewModel configuration, FirmwareUpdaterViewModel firmwareUpdater, IProgramConfigurationFactory configurationFactory) : base(logger, cfuDeviceManager, configuration, firmwareUpdater, configurationFactory)
        {
            // Initial caption before any InProcess change has been seen.
            ProgramButtonText = "Program";
        }

        protected override void OnPackageOpened(string fileName)
        {
            base.OnPackageOpened(fileName);
            CurrentConfigurationFile = fileName;
        }

        protected override string GetSupportedFilesFilter()
        {
            string filter = base.GetSupportedFilesFilter();
            // Expects a base filter of the form "Desc (patterns)|patterns". Part 0 is the text
            // before ")" and part 2 the pattern list, so "Packages (*.pkg)|*.pkg" with ".cfg"
            // becomes "Packages (*.pkg ,*.cfg)|*.pkg;*.cfg".
            var filterParts = filter.Split(')','|');
            filter = $"{filterParts[0]} ,*{ConfigFileExt})|{filterParts[2]};*{ConfigFileExt}";
            return filter;
        }

        protected override async Task OnFileOpening(string fileName)
        {
             await base.OnFileOpening(fileName);
            IsConfigurationVisible = true;
        }

        protected override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();

            // open the program according to the double-click file
            if (!string.IsNullOrEmpty(ConfigurationFileOnDoubleClick))
            {
                // Unlike Home, no connected device is required to open the double-clicked
                // configuration.
                await OpenConfigurationWithinRecentFile(ConfigurationFileOnDoubleClick);
            }
        }

        /// <summary>
        /// Empty override, so the Professional edition shows no license message.
        /// </summary>
        public override void ShowLicenseMeasurementsErrorMessage(CompositeDevice device)
        {
        }
    }
}
