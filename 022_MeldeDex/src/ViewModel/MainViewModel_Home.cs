/*
 * Home-edition main view model. Opening files requires a connected device, and once the user is
 * signed in it checks a device's firmware through the FirmwareUpdater. Connecting a device,
 * signing in and finishing a programming run all lead to CheckForUpdates, which runs the lookup on
 * a thread-pool task while a busy message is shown. Before each programming run, Program attaches
 * handlers to the first device: the end of its firmware-updater action calls Lock, and the start
 * of its package-deletion action calls Unlock. After loading, a configuration file passed by
 * double-click is opened only when a device is present; otherwise a message is shown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CalreTec.Collection.ObjectModel;
using CalreTec.Logging.ContextData;
using CalreTec.Reflection;
using CalreTec.Windows;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Manager;
using CalreTec.WPF.Localization;
using MeldeDex.Actions;
using MeldeDex.Properties;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.Platforms.Device;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Extensions.Logging;

namespace MeldeDex.ViewModel
{
    /// <summary>
    /// Represent the user interface Home ( The Original Version )
    /// </summary>
    public class MainViewModel_Home : MainViewModelBase
    {
        /// <summary>
        /// Plain auto-property override; no code in this class assigns it.
        /// </summary>
        public override bool IsDirty { get; set; }

        // Constructor
        public MainViewModel_Home(ILogger<MainViewModel_Home> logger, ICfuDeviceManagerViewModel<CfuDeviceManagerHome> cfuDeviceManager, ProgramConfigurationViewModel configuration, FirmwareUpdaterViewModel firmwareUpdater, IProgramConfigurationFactory configurationFactory) : base(logger, cfuDeviceManager, configuration, firmwareUpdater, configurationFactory)
        {
        }

        protected override bool CanExecuteOpen()
        {
            // Opening needs at least one connected device on top of whatever the base class
            // requires.
            return IsDevicesConnected && base.CanExecuteOpen();
        }

        protected override void OnPackageOpened(string fileName)
        {
            base.OnPackageOpened(fileName);
            // After the base handling, Lock is called and the string "Program" is sent on the
            // MainViewModelBase messenger token; the configuration path below does exactly the
            // same.
            Lock();
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send("Program", MessengerToken.MainViewModelBase);
        }

        protected override void OnConfigurationOpened(string fileName)
        {
            base.OnConfigurationOpened(fileName);
            Lock();
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send("Program", MessengerToken.MainViewModelBase);
        }

        protected override async Task OnSignedIn()
        {
            await base.OnSignedIn();

            // The lookup is skipped while the device manager is in process, so signing in during
            // programming does not start a firmware check for the first device.
            if (IsDevicesConnected && !CfuDeviceManager.Model.InProcess)
            {
                await CheckForUpdates();
            }
        }

        protected override async Task OnDeviceConnected(CompositeDevice device)
        {
            await base.OnDeviceConnected(device);

            // Each connection adds a handler that shows the busy state whenever the device's
            // CurrentAction changes: downloading text with a false second flag for a
            // FirmwareUpdaterAction, upgrading text with a true flag for any other action.
            device.Model.PropertyChanged += async (s1, e1) =>
            {
                if (e1.PropertyName == nameof(device.Model.CurrentAction))
                {
                    if (device.Model.CurrentAction is FirmwareUpdaterAction)
                    {
                        await SetIsBusy(true, false, ProcessDownloading);
                    }
                    else
                    {
                        await SetIsBusy(true, true, ProcessUpgradingDevice);
                    }
                }
            };

            if (IsSignedIn)
            {
                await CheckForUpdates(device.Model.DeviceInformation);
            }
            else
            {
                // Without sign-in no lookup is possible, so an earlier update-available flag is
                // cleared rather than left standing.
                FirmwareUpdater.IsUpdateAvailable = false;
            }
        }

        protected override async Task OnProgrammingDone()
        {
            // Runs the check again after programming so the update state reflects the device as it
            // is now.
            await CheckForUpdates();
        }

        protected async Task CheckForUpdates()
        {
            // Only the first device in the collection is checked; with no devices the method does
            // nothing.
            if (CfuDeviceManager.DevicesCollection.Count > 0)
                await CheckForUpdates(CfuDeviceManager.DevicesCollection[0].Model.DeviceInformation);
        }


        protected override async Task CheckForUpdates(IDeviceInformation deviceInfo)
        {
            // Returns at once when signed out. Otherwise the whole lookup runs on a thread-pool
            // task that this method awaits.
            if (!IsSignedIn) return;
            Task task = Task.Run(async () =>
            {
                // The busy text is the localized newer-version string with "..." appended.
                await SetIsBusy(true, false, WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => CalreTec.Dictionary.Resources.Strings.ThereIsNewerVersionForYourDevice)) + "...");

                try
                {
                    // Authentication and ApplicationInfo are copied into the updater before
                    // AssignDeviceInfoAsync, so the lookup uses the current session.
                    FirmwareUpdater.Authentication = Authentication;
                    FirmwareUpdater.ApplicationInfo = ApplicationInfo;
                    await FirmwareUpdater.AssignDeviceInfoAsync(deviceInfo);

                }
                catch (System.ServiceModel.FaultException e)
                {
                    // A service fault and any other exception are handled the same way: the
                    // message goes to an error dialog and execution continues.
                    DialogServices.ShowError(e.Message);
                }
                catch (Exception e)
                {
                    DialogServices.ShowError(e.Message);
                }

                // Reached after success and after either handled error, so a failed lookup does
                // not leave the busy indicator on.
                await SetIsBusy(false);
            });

            await task;
        }

        protected override void RegistrationForLockAndUnLock()
        {
            // Does nothing when no device is present. Otherwise, each time the first device's
            // InProcess turns true, it walks the device configuration's program elements and hooks
            // actions by exact element name.
            if (CfuDeviceManager.Model.Devices.Count > 0)
            {
                CfuDeviceManager.Model.Devices[0].PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == nameof(CompositeDevice.InProcess))
                    {
                        var d = (CompositeDevice) sender;
                        if (d.InProcess)
                        {
                            var elems = CfuDeviceManager.Model.Devices[0].Configuration.ProgramElements;
                            foreach (var pElem in elems)
                            {
                                if (pElem.Name == "Update Device's Firmware")
                                {
                                    var actions = pElem.Actions;
                                    foreach (var action in actions)
                                    {
                                        // Compared with GetType rather than "is", so only actions
                                        // whose runtime type is exactly FirmwareUpdaterAction are
                                        // hooked, not subclasses.
                                        if (action.GetType() == typeof(FirmwareUpdaterAction))
                                        {
                                            action.PropertyChanged += (sender1, changedEventArgs) =>
                                            {
                                                if (changedEventArgs.PropertyName == nameof(action.InProcess))
                                                {
                                                    if (action.InProcess == false)
                                                    {
                                                        // Lock runs when the firmware-updater action's
                                                        // InProcess drops to false, that is, once that
                                                        // action has finished.
                                                        Lock();
                                                    }
                                                }
                                            };
                                        }
                                    }
                                }
                                else if (pElem.Name == "Package Version")
                                {
                                    var actions = pElem.Actions;
                                    foreach (var action in actions)
                                    {
                                        // Same exact-type test for DeletePackage actions in the
                                        // "Package Version" element; these call Unlock as soon as
                                        // they start.
                                        if (action.GetType() == typeof(CalreTec.FirmwareUpgrader.Actions.DeletePackage))
                                        {
                                            // Setting Program in motion deletes actions. Need to register on 
                                            // DeletePackage Property change to restore the status.
                                            action.PropertyChanged += (sender1, args1) =>
                                            {
                                                var deletePackage = (CalreTec.FirmwareUpgrader.Actions.DeletePackage) action;
                                                if (args1.PropertyName == nameof(deletePackage.InProcess))
                                                {
                                                    if (deletePackage.InProcess == true)
                                                    {
                                                        Unlock();
                                                    }
                                                }
                                            };
                                        }

                                    }

                                }

                            }
                        }

                    }
                };
            }
        }

        protected override Task Program()
        {
            // Registration happens before the base run starts, so the device's InProcess
            // transition at the start of programming is seen.
            RegistrationForLockAndUnLock();
            return base.Program();
        }

        /// <summary>
        /// Empty override, so this hook runs no locking behaviour; locking here comes from the
        /// explicit Lock and Unlock calls above.
        /// </summary>
        protected override void ExecuteLockingBehaviour()
        {
        }

        protected override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();
            // UI and formatting culture of the current thread both come from the saved language;
            // false means user overrides of that culture's settings are ignored.
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Settings.Default.SelectedLanguage, false);
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(Settings.Default.SelectedLanguage, false);

            // open the program according to the double-click file
            if (!string.IsNullOrEmpty(ConfigurationFileOnDoubleClick) && CfuDeviceManager.Model.Devices.Count > 0)
            {
                await OpenConfigurationWithinRecentFile(ConfigurationFileOnDoubleClick);
            }
            else //there's a config and no device --> show msg window
            {
                // The else branch also covers the case with no double-click file, where nothing
                // happens; this test narrows it to a file with no device.
                if (CfuDeviceManager.Model.Devices.Count == 0 && !string.IsNullOrEmpty(ConfigurationFileOnDoubleClick))
                {
                    MsgForOpenCfgWithoutConnectedDevice();
                }
            }
        }

        public override void ShowLicenseMeasurementsErrorMessage(CompositeDevice compDev)
        {
            // The current busy state is saved and the indicator is hidden while the dialog is up,
            // then restored afterwards; both SetIsBusy calls block via Wait.
            bool isBusy = IsBusy;
            SetIsBusy(false).Wait();

            var currentMeasurements = compDev.DeviceStatus.CurrentMeasurementsCount;
            var measurementCount = compDev.ServerLicense==null 
                                    ? compDev.DeviceLicense.MeasurementCount 
                                    : ((CalreTec.FirmwareUpgrader.Types.Device.LicenseInfo)compDev.ServerLicense).MeasurementCount;
            //Device licence has expired
            string message = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => CalreTec.Dictionary.Resources.Strings.LicenseExpired)) + System.Environment.NewLine
                + WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => CalreTec.Dictionary.Resources.Strings.PleaseContactTechnicalSupport)) + ": " 
                + WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => CalreTec.Dictionary.Resources.Strings.Support));
             
            // The message is made of three localized strings: license expired, a line break, then
            // the contact-support text followed by ": " and the support entry.
            DialogServices.ShowMessage(message);
            SetIsBusy(isBusy).Wait();
        }
    }
}
