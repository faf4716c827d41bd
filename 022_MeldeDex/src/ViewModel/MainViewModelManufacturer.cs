/*
 * Adjusts the professional main view model for manufacturer use. Programming is refused while
 * offline, the configuration is hidden after a file is opened, and a configuration file given by
 * double-click is opened once loading finishes. Each override awaits the base behaviour first and
 * only then applies its own change.
 */
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Manager;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;

namespace MeldeDex.ViewModel
{
    public class MainViewModelManufacturer : MainViewModel_Professional
    {

        public MainViewModelManufacturer(ILogger<MainViewModelManufacturer> logger,
                                            ICfuDeviceManagerViewModel<CfuDeviceManagerManufacturer> cfuDeviceManager,
                                            ProgramConfigurationViewModel configuration,
                                            FirmwareUpdaterViewModel firmwareUpdater,
                                            IProgramConfigurationFactory configurationFactory) :
            base(logger, cfuDeviceManager, configuration, firmwareUpdater, configurationFactory)
        {

        }

        protected override async Task<bool> CanExecuteProgramOrCancel()
        {
            var result = await base.CanExecuteProgramOrCancel();
            // Only tightens the base result: a false from the base stays false.
            if (result)
            {
                if (!IsOnline)
                {
                    // While offline and the button text is exactly "Program", programming is
                    // disabled; with any other text the base result is kept even when offline.
                    if (ProgramButtonText == "Program")
                        result = false;
                }
            }

            return result;
        }

        #region Open
        protected override async Task OnFileOpening(string fileName)
        {
            await base.OnFileOpening(fileName);
            //The configuration is hidden from the manufacturer after opening a file.

            IsConfigurationVisible = false;
        }
        #endregion Open

        #region OnLoaded
        protected override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();


            //Checks if Manufactor opends configuration by doubleclick , and open it again.
            if (!string.IsNullOrEmpty(ConfigurationFileOnDoubleClick))
            {
                // Runs only after base.OnLoadedAsync has finished, and only when a file path was
                // recorded; a null or empty path skips it.
                await OpenConfigurationWithinRecentFile(ConfigurationFileOnDoubleClick);
            }

        }
        #endregion

    }
}
