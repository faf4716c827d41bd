/*
 * Checks with the updater model whether newer firmware exists for a device and, on request, builds
 * a program configuration that downloads and applies it. AssignDeviceInfoAsync fetches the latest
 * version and sets LatestVersion and IsUpdateAvailable. Setting IsUpdateAvailable refreshes the
 * availability text and the command's CanExecute state. The UpdateFirmware command awaits
 * BuildProgramConfigurationWithDownload, which puts a download element in front of the server's
 * program elements, and then sends the result through the Messenger to the main view model. A
 * "Program done." message on this view model's token resets the state to up to date, and culture
 * changes re-render the displayed strings.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Security;
using System.ServiceModel;
using System.Threading.Tasks;
using MeldeDex.Actions;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.WCF.IUpdater;
using CalreTec.Platforms.Device;
using CalreTec.Types.Application;
using CalreTec.Types.Authentication;
using CalreTec.Types.General;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using WPFLocalizeExtension.Engine;
using MeldeDex;
using MeldeDex.Properties;
using MeldeDex.Types;
using CalreTec.Dictionary.Resources;
using CalreTec.Extensions;
using CalreTec.FirmwareUpgrader;
using CalreTec.FirmwareUpgrader.Types.Firmware;
using CalreTec.Logging;
using CalreTec.Reflection;
using CalreTec.WPF;
using CalreTec.WPF.Localization;
using MvvmValidation;
using System.Windows;
using Microsoft.Extensions.Logging;

namespace MeldeDex.ViewModel
{
    public class FirmwareUpdaterViewModel : ViewModelBase
    {

        /// <summary>
        /// Names passed to RaisePropertyChanged; each must match its property's name exactly or
        /// bindings will not refresh.
        /// </summary>
        public const string IsBusyPropertyName = "IsBusy";
        public const string LatestVersionPropertyName = "LatestVersion";
        public const string UpdateAvailabilityStringPropertyName = "UpdateAvailabilityString";
        public const string UpdateButtonStringPropertyName = "UpdateButtonString";
        public const string FirmwarePackageLocationPropertyName = "FirmwarePackageLocation";
        public const string IsUpdateAvailablePropertyName = "IsUpdateAvailable";
        /// <summary>
        /// The text is looked up again on every read, so a read after a culture change returns text
        /// in the new language; each property appends its own punctuation suffix.
        /// </summary>
        public string BtnUpdateFirmwareStrUpdate
        {
            // GetPropertyName turns the resource property expression into its name, and that name
            // is passed to GetUiString to get the displayed text.
            get { return ReflectionHelper.GetPropertyName(() => Strings.UpdateFirmware).GetUiString() + ""; }
        }
        public string BtnUpdateFirmwareStrUpdating
        {
            get { return ReflectionHelper.GetPropertyName(() => Strings.Updating).GetUiString() + "..."; }
        }
        public string TheDeviceIsUpTodate
        {
            get { return ReflectionHelper.GetPropertyName(() => Strings.TheDeviceIsUpToDate).GetUiString() + "."; }
        }
        public string CheckingForUpdate
        {
            get { return ReflectionHelper.GetPropertyName(() => Strings.CheckingForUpdate).GetUiString() + "..."; }
        }
        public string ThereIsNewerVersion
        {
            get { return ReflectionHelper.GetPropertyName(() => Strings.ThereIsNewerVersionForYourDevice).GetUiString() + "."; }
        }
        /// <summary>
        /// Written and read by the injected actions through the ReferenceVariable built in
        /// BuildProgramConfigurationWithDownload, so both actions share one value.
        /// </summary>
        public int UniqueDownloadPackageIdentifier { get; private set; }



        /// <summary>
        /// Sets and gets the IsBusy property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            
            set
            {
                // The equality guard keeps PropertyChanged from firing when the value does not
                // change.
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                RaisePropertyChanged(IsBusyPropertyName);
            }
        }


        /// <summary>
        /// Sets and gets the Model property.
        /// </summary>
        public IUpdaterModel Model
        {
            get
            {
                return _model;
            }

            // Raises no change notification and is assigned only in the constructor, so bindings
            // see the model passed at construction.
            private set 
            {
                if (_model == value)
                {
                    return;
                }

                _model = value;
            }
        }



        /// <summary>
        /// Sets and gets the Authentication property.
        /// </summary>
        public RequestAuthentication Authentication
        {
            // The UpdateFirmware CanExecute predicate reads Authentication.UserName, so this must
            // be assigned before that predicate is evaluated.
            get;
            set;
        }

        /// <summary>
        /// Sets and gets the DeviceInfo property.
        /// </summary>
        public IDeviceInformation DeviceInfo
        {
            // Also overwritten by AssignDeviceInfoAsync and BuildProgramConfigurationWithDownload,
            // so it holds the last device handed to either method.
            get;
            set;
        }


        /// <summary>
        /// Sets and gets the ApplicationInfo property.
        /// </summary>
        public IApplicationInformation ApplicationInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Sets and gets the DialogServices property.
        /// </summary>
        public IDialogService DialogServices
        {
            get;
            set;
        }
        
        /// <summary>
        /// Sets and gets the LatestVersion property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public FirmwareVersionInfo LatestVersion
        {
            get
            {
                return _latestVersion;
            }

            set
            {
                if (_latestVersion == value)
                {
                    return;
                }

                _latestVersion = value;
                RaisePropertyChanged(LatestVersionPropertyName);
            }
        }



        /// <summary>
        /// Sets and gets the UpdateAvailabilityString property.
        /// Change to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string UpdateAvailabilityString
        {
            get
            {
                return _updateAvailabilityString;
            }

            set
            {
                if (_updateAvailabilityString == value)
                {
                    return;
                }

                _updateAvailabilityString = value;
                RaisePropertyChanged(UpdateAvailabilityStringPropertyName);
            }
        }


        /// <summary>
        /// Sets and gets the UpdateButtonString property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string UpdateButtonString
        {
            get
            {
                return _updateButtonString;
            }

            set
            {
                if (_updateButtonString == value)
                {
                    return;
                }

                _updateButtonString = value;
                RaisePropertyChanged(UpdateButtonStringPropertyName);
            }
        }
        public IFirmwarePackageLocation FirmwarePackageLocation
        {
            get
            {
                return _firmwarePackageLocation;
            }

            set
            {
                if (_firmwarePackageLocation == value)
                {
                    return;
                }

                _firmwarePackageLocation = value;
                RaisePropertyChanged(FirmwarePackageLocationPropertyName);
            }
        }


        /// <summary>
        /// Sets and gets the IsUpdateAvailable property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsUpdateAvailable
        {
            get { return _isUpdateAvailable; }
            // There is no equality guard, so every assignment raises PropertyChanged, rewrites the
            // availability text and re-queries the command, even when the value is unchanged.
            set
            {
                // The thread cultures are taken from the saved language before the localized
                // strings below are read, so the text follows that saved choice.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Settings.Default.SelectedLanguage, false);
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(Settings.Default.SelectedLanguage, false);

                _isUpdateAvailable = value;
                RaisePropertyChanged(IsUpdateAvailablePropertyName);

                // For example, true shows the "newer version" text and false shows the "up to
                // date" text.
                UpdateAvailabilityString = _isUpdateAvailable ?
                                            ThereIsNewerVersion : TheDeviceIsUpTodate;

                // Reading UpdateFirmware creates the command lazily, so the first assignment, made
                // in the constructor, also builds the command.
                UpdateFirmware.RaiseCanExecuteChanged();
            }
        }

        public RelayCommand UpdateFirmware
        {            
            get
            {
                // The command is built once and cached. It can execute only while an update is
                // available, the authenticated user name is non-empty, and DeviceInfo and
                // ApplicationInfo are set.
                return _updateFirmware
                       ?? (_updateFirmware = new RelayCommand(
                                                  async () =>
                                                  {
                                                      try
                                                      {
                                                          // IsBusy is raised before the await so the UI shows
                                                          // busy while the configuration is downloaded.
                                                          IsBusy = true;

                                                          var tsk = BuildProgramConfigurationWithDownload(
                                                              LatestVersion, DeviceInfo);
                                                          var cfg = await tsk;
                                                          IsBusy = false;
                                                          // The built configuration is handed off under the
                                                          // MainViewModelBase token; running it is left to the
                                                          // receiver registered there.
                                                          Messenger.Default.Send(cfg,
                                                              MessengerToken.MainViewModelBase);
                                                      }
                                                      catch (Exception err)
                                                      {
                                                          // Only an exact EndpointNotFoundException, and not a
                                                          // subclass, adds the "you need to be online"
                                                          // sentence. Any other failure gives "failed to
                                                          // update" followed by "please try again later".
                                                          var msg = err.GetType() ==
                                                                    typeof(EndpointNotFoundException)
                                                              ? $"{ReflectionHelper.GetPropertyName(() => Strings.FailedToUpdateTheDevice).GetUiString()}.  {ReflectionHelper.GetPropertyName(() => Strings.YouNeedToBeOnline).GetUiString()}.{Environment.NewLine}{ReflectionHelper.GetPropertyName(() => Strings.PleaseTryAgainLater).GetUiString()}"
                                                              : ReflectionHelper
                                                                    .GetPropertyName(() =>
                                                                        Strings.FailedToUpdateTheDevice).GetUiString() +
                                                                $".  {ReflectionHelper.GetPropertyName(() => Strings.PleaseTryAgainLater).GetUiString()}.";
                                                          DialogServices.ShowError(msg);
                                                      }
                                                      finally
                                                      {
                                                          // Clears the busy flag on the failure path as well,
                                                          // where the earlier reset after the await is
                                                          // skipped.
                                                          IsBusy = false;
                                                      }
                                                  },
                                                  () => IsUpdateAvailable &&
                                                        !string.IsNullOrEmpty(Authentication.UserName)
                                                        && DeviceInfo != null && ApplicationInfo != null));
            }
        }


        /// <summary>
        /// The logger is optional; every log call uses the null-conditional operator.
        /// </summary>
        public FirmwareUpdaterViewModel(IUpdaterModel updater, IFirmwarePackageLocation firmwarePackageLocation, IApplicationInformation applicationInfo, IProgramConfigurationFactory configurationFactory, ILogger<FirmwareUpdaterAction> logger = null)
        {
            _logger = logger;
            ApplicationInfo = applicationInfo;
            
            // Notifies bindings of the initial busy value, false.
            RaisePropertyChanged(IsBusyPropertyName);
            IsUpdateAvailable = false;
            IsUpdateAvailable = false;

            Model = updater;
            FirmwarePackageLocation = firmwarePackageLocation;
            ConfigurationFactory = configurationFactory;

            // Sets the initial text in the language that is active now.
            UpdateAvailabilityString = TheDeviceIsUpTodate;
            // An empty version object replaces null, so design-mode code can set its fields and
            // bindings can read them.
            LatestVersion = new FirmwareVersionInfo();
            UpdateButtonString = BtnUpdateFirmwareStrUpdate;
            // Only "Culture" changes are handled: the availability and button texts are read again
            // so they appear in the new language.
            LocalizeDictionary.Instance.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName != "Culture") return;
                UpdateAvailabilityString = IsUpdateAvailable ? ThereIsNewerVersion : TheDeviceIsUpTodate;
                UpdateButtonString = IsBusy ? BtnUpdateFirmwareStrUpdating : BtnUpdateFirmwareStrUpdate;
            };

            Messenger.Default.Register<string>(this,
                MessengerToken.FirmwareUpdaterViewModel,
                p =>
                {
                    // Only this exact string is handled; it marks the update as finished and
                    // disables the command through IsUpdateAvailable.
                    if (p == "Program done.")
                    {
                        UpdateAvailabilityString = TheDeviceIsUpTodate;
                        IsUpdateAvailable = false;
                        UpdateButtonString = BtnUpdateFirmwareStrUpdate;
                    }
                    else
                    {
                      // Any other string on this token is logged and then raises
                      // NotImplementedException inside the messenger callback.
                      _logger?.LogError("Not Implemented Exception.");
                        throw new NotImplementedException();
                    }
                });

            // Sample data lets the designer show an available update.
            if (IsInDesignMode)
            {
                IsUpdateAvailable = true;
                LatestVersion.ProductName = "VSM";
                LatestVersion.Version = new Version(1, 1, 1, 1);
            }
        }


        /// <summary>
        /// Returns a new configuration. Its first element downloads the firmware, and the server's
        /// elements follow in their original order. A null server configuration is logged and
        /// turned into an exception, which the command's error dialog reports.
        /// </summary>
        public async Task<IProgramConfiguration> BuildProgramConfigurationWithDownload(FirmwareVersionInfo version,
            IDeviceInformation deviceInfo)
        {
            // Records the device so DeviceInfo matches the configuration being built.
            DeviceInfo = deviceInfo;
            var tsk = Model.GetFirmwareVersionConfigurationAsync(version, deviceInfo);


            var cfg = await tsk;
            if (cfg == null)
            {
               _logger?.LogError("Failed downloading configuration from the server. {@ContextData}",tsk);
                throw new Exception("Failed downloading configuration from the server.");
            }
            // Build the package download program element.
            var updatePrgElement = new ProgramElement
            {
                Name = "Update Device's Firmware",
                InputObject = version,
                Actions = new ObservableCollection<ArgumentsActionBase>()
            };
            // The view model, the save location and the identifier reference are injected under
            // string keys that the action looks up by name.
            var updateActionElement = new FirmwareUpdaterAction();
            updateActionElement.ParallelyInjectedObjects.Add("FirmwareUpdaterViewModel",this);
            updateActionElement.ParallelyInjectedObjects.Add("PackageSaveLocation", FirmwarePackageLocation.Location);

            // The getter and setter of UniqueDownloadPackageIdentifier are wrapped in one object
            // that is given to both actions, so a value one action writes can be read by the
            // other.
            var uniqueDownPackIdAsRef = new ReferenceVariable<int>(() => UniqueDownloadPackageIdentifier,
                i => UniqueDownloadPackageIdentifier = i);
            updateActionElement.ParallelyInjectedObjects.Add("UniqueDownloadPackageIdentifier",
                uniqueDownPackIdAsRef);


            updatePrgElement.Actions.Add(updateActionElement);

            var updateCurrentVersionToServerAction = new UpdateCurrentVersionToServerAction();
            updateCurrentVersionToServerAction.ParallelyInjectedObjects.Add("FirmwareUpdaterViewModel", this);
            updateCurrentVersionToServerAction.ParallelyInjectedObjects.Add("UniqueDownloadPackageIdentifier",
                uniqueDownPackIdAsRef);

            var cfgToPerform = new ProgramConfiguration();
            cfgToPerform.ProgramElements.Add(updatePrgElement);
            foreach (var prgElement in cfg.ProgramElements)
            {
                cfgToPerform.ProgramElements.Add(prgElement);
                // Contains is ordinal and case-sensitive: "Write package version" matches, but
                // "Package Version" does not. The same action instance is appended to every
                // matching element.
                if (prgElement.Name.Contains("package") && prgElement.Name.Contains("version"))
                {
                    prgElement.Actions.Add( updateCurrentVersionToServerAction);
                }
            }
            return cfgToPerform;
        }

        public IProgramConfigurationFactory ConfigurationFactory { get; set; }
        /// <summary>
        /// Asks the model for the latest firmware for the device. A non-null result makes an update
        /// available, and null resets LatestVersion and clears availability. On an exception,
        /// availability is cleared and the error is rethrown to the caller. IsBusy is cleared in
        /// every case.
        /// </summary>
        public async Task AssignDeviceInfoAsync(IDeviceInformation deviceInfo)
        {
            try
            {

                DeviceInfo = deviceInfo;
                IsBusy = true;
                // This is shown only while waiting; the IsUpdateAvailable assignment below
                // replaces it with the final text.
                UpdateAvailabilityString = CheckingForUpdate;
                var tsk = Model.GetLatestFirmwareVersionInfoAsync(deviceInfo);
                var info = await tsk;
                if (info != null)
                {
                    LatestVersion = info;
                    IsUpdateAvailable = true;
                }
                else
                {
                    LatestVersion = new FirmwareVersionInfo();
                    IsUpdateAvailable = false;
                }

            }
            catch (Exception err)
            {
                // Clearing availability also disables the update command before the exception
                // propagates.
                IsUpdateAvailable = false;
                _logger?.LogError("Get firmware versions started.", err);
                throw;
            }
            finally
            { 
                IsBusy = false;
            }
        }

        #region Properties
        /// <summary>
        /// Null when no logger is injected.
        /// </summary>
        private readonly ILogger<FirmwareUpdaterAction> _logger;

        private IFirmwarePackageLocation _firmwarePackageLocation;
        private bool _isBusy;
        private bool _isUpdateAvailable;
        private FirmwareVersionInfo _latestVersion;
        private IUpdaterModel _model;
        private string _updateAvailabilityString;
        private string _updateButtonString;
        private RelayCommand _updateFirmware;
        #endregion Properties
    }
}
