/*
 * Abstract WPF view model for a firmware-update application: it tracks the connection to an update
 * service, the user's sign-in, the connected devices and the opened configuration or package file,
 * and it runs the programming of devices. A timer pings the service every five seconds, and every
 * change of IsOnline flows through ChangeOnline into OnOnline or OnOffline. OnOnline registers the
 * application instance and signs in, either with credentials from an encrypted file beside the
 * executable or with the registration stored in settings. Sign-in, device arrival and device
 * removal each push device registration, status or license data to the service. Busy state goes
 * through one SetIsBusy chain that also refreshes command availability, while files are opened,
 * validated, saved and held open during programming, after which result logs may be written.
 */
using System.IO;

namespace MeldeDex.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Configuration;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.ServiceModel;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Xml.Linq;
    using CalreTec.Actions;
    using CalreTec.ApplicationInfo;
    using CalreTec.Cryptography;
    using CalreTec.Dictionary.Resources;
    using CalreTec.Exceptions;
    using CalreTec.Extensions;
    using CalreTec.FirmwareUpgrader;
    using CalreTec.FirmwareUpgrader.Configuration.Configuration;
    using CalreTec.FirmwareUpgrader.Devices.Composite;
    using CalreTec.FirmwareUpgrader.Types;
    using CalreTec.FirmwareUpgrader.Types.Device;
    using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;
    using CalreTec.FirmwareUpgrader.WCF.IUpdater;
    using CalreTec.Logging.ContextData;
    using CalreTec.Mvvm.Messenger;
    using CalreTec.Platforms.Device;
    using CalreTec.Reflection;
    using CalreTec.Serialization;
    using CalreTec.WPF;
    using CalreTec.WPF.Localization;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using Microsoft.Extensions.Logging;
    using MeldeDex.InjectedObjects;

    /// <summary>
    /// The firmware upgrader main view model.
    /// this View Model is used only in derived classes !!!!
    /// </summary>
    public abstract class MainViewModelBase : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Raised only from SetIsSignedIn in this class, just before IsSignedIn changes, so a
        /// listener can still read the old sign-in state.
        /// </summary>
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        // MvvmLight's ViewModelBase raises no PropertyChanging, so this class does.
        protected void RaisePropertyChanging(string propertyName) => PropertyChanging?.Invoke(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));

        #region Fields

        /// <summary>
        /// Also receives the caller member, file and line from OnError as template arguments for
        /// its message.
        /// </summary>
        private readonly ILogger<MainViewModelBase> _logger;
        private readonly IProgramConfigurationFactory _configurationFactory;
        /// <summary>
        /// One-slot semaphore that serializes the online-check handler, so the first call started
        /// by InitializeOnlineTimer and later timer ticks never ping the service at the same time.
        /// </summary>
        private readonly SemaphoreSlim _timerLocker = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Created by InitializeOnlineTimer only outside design mode, and stopped by the Closing
        /// command once the window may close.
        /// </summary>
        private System.Timers.Timer _onlineCheckerTimer;
        /// <summary>
        /// Gate on the Title setter: while it is false, every write to Title is dropped. Its
        /// default is false, so titles set by ProductName or CurrentConfigurationFile are ignored
        /// until the first BuildConfiguration reaches its finally block. During each later build it
        /// is false again, so IsDirty changes made by the build cannot add or strip the asterisk.
        /// </summary>
        private bool _isUpdateTitle;
        private string _productName;

        /// <summary>
        /// Extension strings are compared against file names to decide between package and
        /// configuration handling. ConfigFileExtDisp followed by ConfigFileExt also forms the name
        /// of the configuration file inside an extracted package folder, and SaveFileAs drops the
        /// first character of ConfigFileExt to get the default extension for the save dialog.
        /// </summary>
        protected readonly string ConfigFileExt;
        protected readonly string ConfigFileExtDisp;
        protected readonly string PackageFileExt;
        protected readonly string PackageFileExtDisp;

        /// <summary>
        /// Fixed folder under the roaming application data folder. Lock combines it with a
        /// package's file name (without extension) to find that package's extracted folder.
        /// </summary>
        public static string FirmwareRelativePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CALRETEC Medical\\CALRETEC Firmware Updater\\Firmware");

        /// <summary>
        /// Backing fields for commands that their properties create lazily on first read, so each
        /// command object, and any can-execute state it keeps, lives as long as this view model.
        /// </summary>
        private RelayCommand _signIn;
        private RelayCommand _signOut;
        private RelayCommand _registration;
        private RelayCommand _updateUserDetails;
        private RelayCommand _forgetPassword;
        private RelayCommand _open;
        private RelayCommand<RecentFileList.MenuClickEventArgs> _openFileWithinResentFiles;
        private RelayCommand _save;
        private RelayCommand _saveAs;
        private RelayCommand _exit;
        private RelayCommand _help;
        private RelayCommand _about;
        private RelayCommand<System.ComponentModel.CancelEventArgs> _closing;
        private RelayCommand _programOrCancel;
        private RelayCommand _goCalreTecProductsPage;
        private RelayCommand _supportFaQs;
        private RelayCommand _sendSupportRequest;
        private RelayCommand _optionsConfiguration;
        private RelayCommand _changeLanguage;
        private RelayCommand _checkForUpdate;
        private RelayCommand _loaded;

        /// <summary>
        /// Gets the files locked during the programming.
        /// </summary>
        protected Queue<KeyValuePair<string, FileStream>> LockedFiles { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MainViewModelBase" /> class.
        /// </summary>
        public MainViewModelBase(ILogger<MainViewModelBase> logger, ICfuDeviceManagerViewModel cfuDeviceManager, ProgramConfigurationViewModel configuration, FirmwareUpdaterViewModel firmwareUpdater, IProgramConfigurationFactory configurationFactory)
        {
            _logger = logger;
            _configurationFactory = configurationFactory;
            // Both extension pairs come from the shared extension provider: the JSON entry is used
            // for configuration files and the ZIP entry for package files.
            ConfigFileExt = CalreTecFileExtensionProvider.Instance[CalreTecFileExtension.Json].Extension;
            ConfigFileExtDisp = CalreTecFileExtensionProvider.Instance[CalreTecFileExtension.Json].DisplayString;
            PackageFileExt = CalreTecFileExtensionProvider.Instance[CalreTecFileExtension.Zip].Extension;
            PackageFileExtDisp = CalreTecFileExtensionProvider.Instance[CalreTecFileExtension.Zip].DisplayString;
            // Starts with the localized idle text; the first SetIsBusy call replaces it, possibly
            // with an empty string.
            CurrentProcessName = ProcessIdle;
            ConfigurationFileOnDoubleClick = String.Empty;
            CurrentWebAddress = Properties.Settings.Default.CalreTecProductsHomePage;
            IsDevicesConnected = false;
            IsOnline = false;
            IsSignedIn = false;

            // In the designer, DialogServices, RecentFileList and LockedFiles stay null, so code
            // that uses them must not run at design time.
            if (!IsInDesignModeStatic)
            {
                DialogServices = new DialogService();
                // The recent-file list is stored in a file beside the entry assembly, with the
                // count and size limits taken from settings; if the assembly location has no
                // directory, construction fails with InvalidOperationException.
                RecentFileList = new RecentFileList(Properties.Settings.Default.RecentFilesMaximunNumber, Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) ?? throw new InvalidOperationException(), Properties.Settings.Default.RecentFilesCollectionXmlFileName), Properties.Settings.Default.RecentFilesCollectionXmlFileMaxSize);
                LockedFiles = new Queue<KeyValuePair<string, FileStream>>();
            }
            // Culture changes arrive as localization property messages and are forwarded to
            // OnLocalizationPropertyChanged, which ignores every other property name.
            Messenger.Default.Register<PropertyChangedMessage<LocalizationProvider>>(this, message => OnLocalizationPropertyChanged(message.Sender, new System.ComponentModel.PropertyChangedEventArgs(message.PropertyName)));

            // A configuration sent with this token replaces the current one and then triggers
            // programming; see OnProgramConfigurationReceived.
            Messenger.Default.Register<CalreTec.FirmwareUpgrader.IProgramConfiguration>(this, MessengerToken.MainViewModelBase, OnProgramConfigurationReceived);
            // Strings sent with this token are commands: "Program" or "Cancel", handled by
            // OnMessageReceived.
            Messenger.Default.Register<string>(this, MessengerToken.MainViewModelBase, OnMessageReceived);
            // The updater comes first: assigning the user or the device manager reaches its service.
            FirmwareUpdater = firmwareUpdater;
            // The setter subscribes to the configuration's IsDirty notifications, so from here on
            // its dirty state is mirrored into this view model.
            ProgramConfiguration = configuration;
            // The setter hooks InProcess and device-collection events, then starts
            // OnDeviceConnected for devices that are already present, so this assignment has to
            // come after FirmwareUpdater.
            CfuDeviceManager = cfuDeviceManager;
        }

        /// <summary>
        /// Notifies the culture is changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.
        /// </param>
        private void OnLocalizationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // The three menu headers are getters that compute localized text on each read, so
            // raising their names makes bindings fetch the text again in the new culture.
            if (args.PropertyName != "Culture") return;
            RaisePropertyChanged(SignInMenuHeaderPropertyName);
            RaisePropertyChanged(UpdateUserDetailsHeaderPropertyName);
            RaisePropertyChanged(SignOutHeaderPropertyName);
        }

        /// <summary>
        /// Programs the configuration.
        /// </summary>
        /// <param name="cfg">
        /// The new configuration.
        /// </param>
        private void OnProgramConfigurationReceived(CalreTec.FirmwareUpgrader.IProgramConfiguration cfg)
        {
            // The received configuration is copied into the existing model, so bindings to
            // ProgramConfiguration keep the same instance. CurrentConfigurationFile is then set to
            // the shared configuration path, and its setter writes a path derived from it back
            // into that shared path and updates the title.
            ProgramConfiguration.Model.ReplaceThisLite(cfg);
            CurrentConfigurationFile = CalreTec.FirmwareUpgrader.ProgramConfiguration.ConfigurationFilePath;
            Thread.Sleep(1000);
            IsDirty = false;
            // The message comes back to this instance through the token registered in the
            // constructor and reaches OnMessageReceived, which programs only when ProgramOrCancel
            // can execute at that moment.
            Messenger.Default.Send("Program", MessengerToken.MainViewModelBase);
        }

        /// <summary>
        /// Programs or cancels the actions controlled by the main view model.
        /// </summary>
        /// <param name="s">
        /// The s.
        /// </param>
        /// <exception cref="NotImplementedException">
        /// </exception>
        private async void OnMessageReceived(string s)
        {
            // Comparison ignores case and culture. "Program" arriving when the command cannot run
            // is not programmed. Any other string falls to the final branch and throws.
            if (s.Equals("Program", StringComparison.InvariantCultureIgnoreCase) && ProgramOrCancel.CanExecute(null))
            {
                // Program catches its own exceptions and reports them in dialogs, so nothing is
                // expected to escape from this async void handler through this branch.
                await Program();
            }
            else if (s.Equals("Program", StringComparison.InvariantCultureIgnoreCase))
            {
                // A "Program" request with devices connected but no program elements does nothing,
                // because CanExecute failed on the element count and not on the devices.
                if (!IsDevicesConnected) MsgForOpenCfgWithoutConnectedDevice();
            }
            else if (s.Equals("Cancel", StringComparison.InvariantCultureIgnoreCase) && _cfuDeviceManager.Model.InProcess)
            {
                Cancel();
            }
            else
            {
                // A "Cancel" that arrives while no programming process is running also ends here.
                _logger.LogDebug("Failed on receiving message of type: string s: " + s);
                throw new NotImplementedException("Failed on receiving message of type: string.");
            }
        }

        /// <summary>
        /// Initializes the online timer.
        /// </summary>
        private void InitializeOnlineTimer()
        {
            // In design mode the timer is never created, so no pings run in the designer.
            if (IsInDesignMode) return;

            // The timer is never started explicitly. The first run of the handler, launched below
            // through Task.Factory.StartNew, sets Enabled to true after its ping, and that starts
            // the periodic checks.
            _onlineCheckerTimer = new System.Timers.Timer
            {
                Interval = 5000 // in milliseconds
            };

            // Each run disables the timer, pings and then re-enables it. Re-enabling restarts the
            // five-second countdown from the end of the ping, so a slow ping of 3 seconds gives
            // about 8 seconds between the starts of two pings rather than overlapping calls.
            System.Timers.ElapsedEventHandler onlineCheckerTimerOnElapsed = async (sender, args) =>
            {
                await _timerLocker.WaitAsync();
                _onlineCheckerTimer.Enabled = false;
                await PingUpdaterSerivceSilently();
                _onlineCheckerTimer.Enabled = true;
                _timerLocker.Release();
            };

            _onlineCheckerTimer.Elapsed += onlineCheckerTimerOnElapsed;
            // Runs the first check at once on a pool thread instead of waiting five seconds; the
            // handler ignores its arguments, so passing null is enough.
            Task.Factory.StartNew(() => onlineCheckerTimerOnElapsed(this, null));
        }
        #endregion

        #region Members
        /// <summary>
        /// Notifies the devices connection is changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.
        /// </param>
        private void OnDevicesConnectedPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Mirrors IsDevicesConnected into Visibility whenever a change of that property is
            // reported to this handler.
            if (args.PropertyName == DevicesConnectedPropertyName)
            {
                Visibility = IsDevicesConnected;
            }
        }

        /// <summary>
        /// Creates the logging context data.
        /// </summary>
        private ContextDataWithProgress NewContextData(object request = null, object response = null, object status = null, Error errorInfo = null, object info = null)
        {
            // The progress value is always left null; the other fields are passed in the same
            // order as the parameters.
            return new ContextDataWithProgress(request, response, status, errorInfo, info, default(double?));
        }

        #endregion

        #region SignInAndSignOut Properties
        /// <summary>
        /// Occures when signIn button is clicked
        /// </summary>
        public RelayCommand SignIn => _signIn ?? (_signIn = new RelayCommand(async () =>
        {
            // A second click while already signed in does nothing; the can-execute check also
            // needs IsOnline and not busy.
            if (IsSignedIn) return;
                try
                {
                    // PingUpdaterSerivce shows its own offline message and returns false, so this
                    // command just stops.
                    if (!await PingUpdaterSerivce()) return;
                    IEnumerable<SignInDetails> signIns = null;
                    if (Properties.Settings.Default.SignIns != null)
                    {
                        // Saved sign-ins are kept in settings as XML that was ASCII-encoded and
                        // then protected with DPAPI for the current user, so only that Windows
                        // user can read them back here.
                        var signInsAsByteArray = ProtectedData.Unprotect(Properties.Settings.Default.SignIns, null, DataProtectionScope.CurrentUser);
                        var signInsAsString = Encoding.ASCII.GetString(signInsAsByteArray);
                        signIns = signInsAsString.XmlDeserialize<SignInDetails[]>();
                    }
                    var signInViewModel = new SignInViewModel(UpdaterService, signIns)
                    {
                        CanCreateNewUser = ViewModelLocator.Edition != ApplicationEdition.Production // Do not allow in production site by default.
                };

                    // The dialog is opened by whatever listens for "OpenWindow" notifications; the
                    // callback passed along signs in with the model the dialog returns.
                    var msg = new NotificationMessageActionWithObject<SignInViewModel>(this, "OpenWindow", signInViewModel, async (r) =>
                    {
                        try
                        {
                            await SignInMethod(r.Model);
                        }
                        catch (Exception e)
                        {
                            // Errors caused by an unreachable endpoint have already shown the "you
                            // need to be online" message inside checkForNotOnlineExceptionHandler,
                            // so only other errors get the failure text with the support address.
                            var isOnlineError = checkForNotOnlineExceptionHandler(e);
                            if (isOnlineError)
                                return;

                            var errorMsg = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.RegistrationFailed)) + " " + Properties.Settings.Default.TechnicalSupportEmail;
                            DialogServices.ShowError(errorMsg);
                        }
                    });

                    Messenger.Default.Send(msg);
                }
                catch (Exception e)
                {
                    // Same split as in the callback: an unreachable service gets the online
                    // message, anything else the failure text.
                    var isOnlineError = checkForNotOnlineExceptionHandler(e);
                    if (isOnlineError)
                        return;

                    var errorMsg = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.RegistrationFailed)) + " " + Properties.Settings.Default.TechnicalSupportEmail;
                    DialogServices.ShowError(errorMsg);
                }
            }, () => !IsBusy && IsOnline));


        /// <summary>
        /// Occures when signOut button is clicked
        /// </summary>
        public RelayCommand SignOut => _signOut ?? (_signOut = new RelayCommand(async () =>
        {
            // Signs out only when signed in; the e-mail is passed but SignOutMethod clears the
            // registration on its own.
            if (!IsSignedIn) return;
            await SignOutMethod(UserRegistrationInfo.Email);
        }, () => !IsBusy));

        #endregion

        #region Online Properties
        #region IsOnline
        /// <summary>
        /// The <see cref="IsOnline" /> property's name.
        /// </summary>
        public const string IsOnlinePropertyName = "IsOnline";

        /// <summary>
        /// Gets a value indicating whether the application had succeeded to connect to the Update server.
        /// </summary>
        public bool IsOnline { get; private set; }

        /// <summary>
        /// Changes the model's connection status.
        /// </summary>
        /// <param name="value">if set to <c>true</c> the application is online otherwise it is offline.</param>
        /// <remarks>
        /// This method is for internal use only.
        /// </remarks>
        protected async Task ChangeOnline(bool value)
        {
            // Returns without any hook when the value does not change, so the timer's ping every
            // five seconds runs OnOnline or OnOffline only on an actual transition.
            if (IsOnline == value)
            {
                return;
            }

            // Order: pre-change hook, store the value, notify bindings, then the async post-change
            // hook.
            OnOnlineChanging();
            IsOnline = value;
            RaisePropertyChanged(IsOnlinePropertyName);
            await OnOnlineChanged();
        }

        /// <summary>
        /// Called before the model's connection status is changed.
        /// </summary>
        protected virtual void OnOnlineChanging()
        {
        }

        /// <summary>
        /// Called after the model's connection status is changed.
        /// </summary>
        protected virtual async Task OnOnlineChanged()
        {
            // IsOnline is part of several can-execute checks; this refreshes SignIn and
            // ProgramOrCancel directly.
            RaiseCanExecuteChangedForAll();
            if (IsOnline)
            {
                await OnOnline();
            }
            else
            {
                await OnOffline();
            }
        }

        /// <summary>
        /// Called when the application has become online.
        /// </summary>
        protected virtual async Task OnOnline()
        {
            // Takes a snapshot of the busy flag so that only a call which set busy itself clears
            // it. Example: PingUpdaterSerivce sets busy, then ChangeOnline(true) reaches here with
            // isBusy true, so OnOnline neither sets nor clears busy and the ping's finally block
            // clears it.
            bool isBusy = IsBusy;
            try
            {
                if (!isBusy) await SetIsBusy(true, ProcessConnecting);

                // The application instance is registered with the service once; the returned id
                // and the registered flag are stored in settings and saved at once, so later
                // starts skip this step when the service reports the instance as registered.
                var isAppInstRegistered = await UpdaterService.IsApplicationInstanceRegistered();
                if (isAppInstRegistered == false)
                {
                    var appInstId = await UpdaterService.RegisterApplicationInstance();
                    Properties.Settings.Default.ApplicationInfo.ApplicationInstanceId = appInstId;
                    Properties.Settings.Default.IsApplicationRegistered = true;
                    Properties.Settings.Default.Save();
                }

                // Credentials from the encrypted configuration file win over the stored
                // registration. Reading that file may show a reinstall message and shut the
                // application down when it cannot be read or decrypted.
                var isSignInFromConfigFile = GetCredentialsFromConfigFile(out var signIn);
                if (isSignInFromConfigFile)
                {
                    // Passing true makes a failed sign-in shut the application down with exit code
                    // -1 instead of leaving it signed out.
                    await SignInMethod(signIn, true);
                    // Setting this flag hides the sign-in menu entry through SignInVisibility.
                    IsSignInFromConfigFile = true;
                }
                else if (Properties.Settings.Default.IsUserSignedIn)
                {
                    // The stored registration is decrypted with DPAPI for the current user and
                    // deserialized. Its user name and password are then used to sign in again;
                    // SignInMethod stored that password there at the last sign-in.
                    var usrInfoEncByteArray = ProtectedData.Unprotect(Properties.Settings.Default.UserRegistrationInfo, null, DataProtectionScope.CurrentUser);
                    var usrInfoXml = Encoding.ASCII.GetString(usrInfoEncByteArray);
                    UserRegistrationInfo = usrInfoXml.XmlDeserialize<RegistrationForm>();

                    await SignInMethod(new SignInDetails(UserRegistrationInfo.Username, UserRegistrationInfo.Password));
                }

            }
            catch (Exception)
            {
                // Only the user name is put into the log context. SignInMethod catches its own
                // errors, so this block mostly sees failures from instance registration or from
                // decrypting the stored registration.
                var contextData = NewContextData(info: new { UserRegistrationInfo?.Username });
                _logger.LogError("Registraion failed. {@ContaxtData}", contextData);
                var errorMsg = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.RegistrationFailed)) + " " + Properties.Settings.Default.TechnicalSupportEmail;
                DialogServices.ShowError(errorMsg);
            }
            finally
            {
                if (!isBusy) await SetIsBusy(false);
            }
        }

        /// <summary>
        /// Called when the application has become offline.
        /// </summary>
        protected virtual async Task OnOffline()
        {
            // Dropping the sign-in here changes only the in-memory state: the IsUserSignedIn
            // setting stays true, so the next OnOnline signs the user in again from the stored
            // registration.
            FirmwareUpdater.IsUpdateAvailable = false;
            await SetIsSignedIn(false);
        }

        /// <summary>
        /// Pings (checks) if the service is exists.
        /// </summary>
        /// <returns>True- if service exists else False</returns>
        protected async Task<bool> PingUpdaterSerivce()
        {
            // IsOnline becomes true whenever Ping returns without throwing, while the method
            // returns Ping's own value; a thrown exception makes both false.
            var isOnline = default(bool);
            try
            {
                // Busy with the "Connecting" text, so OnOnline, reached through ChangeOnline, sees
                // busy already set and leaves it to the finally block below.
                await SetIsBusy(true, ProcessConnecting);
                try
                {
                    isOnline = await UpdaterService.Ping();
                    await ChangeOnline(true);
                }
                catch (Exception)
                {
                    await ChangeOnline(false);
                    isOnline = false;
                    _logger.LogInformation("Can't perform UpdateService in offline mode");
                    // The user is told here, so callers only need to stop when false comes back.
                    DialogServices.ShowMessage(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.YouNeedToBeOnlineToPerformThisOperation)));
                }

            }
            finally
            {
                await SetIsBusy(false);
            }

            return isOnline;
        }

        /// <summary>
        /// Pings (checks) if the service is exists.
        /// </summary>
        protected async Task PingUpdaterSerivceSilently()
        {
            // Version used by the timer: it shows no dialog and only logs through OnError, so a
            // service that stays offline does not open a message every five seconds.
            try
            {
                await UpdaterService.Ping();
                await ChangeOnline(true);
            }
            catch (Exception x)
            {
                await ChangeOnline(false);
                await OnError(x);
            }
        }

        /// <summary>
        /// Checks whether the exception was caused by not being online and notifies the user.
        /// </summary>
        /// <param name="e">The exception.</param>
        /// <returns>True if the error is caused by not being online else False.</returns>
        protected bool checkForNotOnlineExceptionHandler(Exception e)
        {
            // Walks the exception and its inner exceptions. It stops at the first
            // EndpointNotFoundException: if that one's message has the "no endpoint listening"
            // text it shows the online message and returns true, otherwise it returns false
            // without looking deeper. Example: an AggregateException wrapping such an endpoint
            // error returns true.
            var exception = e;
            do
            {
                if (exception is EndpointNotFoundException)
                {
                    if (exception.Message.Contains("There was no endpoint listening at"))
                    {
                        DialogServices.ShowMessage(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.YouNeedToBeOnlineToPerformThisOperation)));
                        return true;
                    }
                    break;
                }
                exception = exception.InnerException;
            } while (exception != null);

            return false;
        }
        #endregion
        #endregion

        #region SignIn Properties

        /// <summary>
        /// The <see cref="IsSignedIn" /> property's name.
        /// </summary>
        public const string IsSignedInPropertyName = "IsSignedIn";

        /// <summary>
        /// Gets a value indicating whether the user is signed in to the Update server.
        /// </summary>
        public bool IsSignedIn { get; private set; }

        /// <summary>
        /// Set true by OnOnline after a sign-in that used the configuration file's credentials;
        /// SignInMethod reads it to decide whether to add the credentials to the saved sign-in
        /// list.
        /// </summary>
        private bool _isSignInFromConfigFile = false;

        /// <summary>
        /// Gets a value indicating whether the user was signed in with the credentials of the configuration file.
        /// </summary>
        public bool IsSignInFromConfigFile
        {
            get => _isSignInFromConfigFile;
            // No equality check: every assignment recomputes SignInVisibility as its inverse and
            // raises that property.
            set
            {
                _isSignInFromConfigFile = value;
                OnSignInFromConfigFileChanged(value);
            }
        }

        /// <summary>
        /// The <see cref="SignInVisibility" /> property's name.
        /// </summary>
        public const string SignInVisibilityPropertyName = "SignInVisibility";
        // Shown until a session from the configuration file hides it.
        private bool _signInVisibility = true;

        public bool SignInVisibility
        {
            // Raises PropertyChanged on every assignment, even when the value does not change.
            get => _signInVisibility;

            set
            {
                _signInVisibility = value;
                RaisePropertyChanged(SignInVisibilityPropertyName);
            }
        }

        private void OnSignInFromConfigFileChanged(bool value)
        {
            // Credentials from the configuration file hide the sign-in menu entry; signing in any
            // other way leaves it shown.
            SignInVisibility = !value;
        }

        /// <summary>
        /// Changes the model's sign in status.
        /// </summary>
        /// <param name="value">if set to <c>true</c> the user is signed in otherwise the user is signed out.</param>
        /// <remarks>
        /// This method is for internal use only.
        /// </remarks>
        private async Task SetIsSignedIn(bool value)
        {
            // No-op on an unchanged value, so OnSignedIn or OnSignedOut runs once per real
            // transition. SignInMenuHeader is raised too because it shows the e-mail when signed
            // in and the localized "sign in" text otherwise.
            if (IsSignedIn == value)
            {
                return;
            }

            RaisePropertyChanging(IsSignedInPropertyName);
            IsSignedIn = value;
            RaisePropertyChanged(IsSignedInPropertyName);
            RaisePropertyChanged(SignInMenuHeaderPropertyName);
            await OnSignInChanged();
        }

        /// <summary>
        /// Called after the model's sign in status is changed.
        /// </summary>
        protected virtual async Task OnSignInChanged()
        {
            // Dispatch to the signed-in or signed-out hook after the state has changed.
            if (IsSignedIn)
            {
                await OnSignedIn();
            }
            else
            {
                await OnSignedOut();
            }

        }

        /// <summary>
        /// Called when the user has been signed in.
        /// </summary>
        protected virtual async Task OnSignedIn()
        {
            // Devices that were connected before sign-in are sent to the service now; devices
            // connected later are handled by OnDeviceConnected while signed in.
            if (IsDevicesConnected)
            {
                // Gives the updater the application information from settings before the device
                // updates start.
                FirmwareUpdater.ApplicationInfo = ApplicationInfo;
                await Task.Run(() =>
                {
                    // Parallel.ForEach with an async lambda runs each body as async void. Task.Run
                    // completes once the device updates have started, not when they finish, and
                    // their exceptions are logged inside each body. ToArray takes a copy so the
                    // loop does not see later collection changes.
                    Parallel.ForEach(CfuDeviceManager.DevicesCollection.ToArray(), async (deviceViewModel) =>
                    {
                        try
                        {
                            await UpdateDevice(deviceViewModel.Model);
                        }
                        catch (Exception x)
                        {
                            await OnError(x);
                        }
                    });
                });
            }

        }

        /// <summary>
        /// Called when the user has been signed out.
        /// </summary>
        protected virtual Task OnSignedOut()
        {
            // Without a signed-in user no update is shown as available.
            FirmwareUpdater.IsUpdateAvailable = false;
            return Task.FromResult(true);
        }

        /// <summary>
        /// This is the method that logins the user in its own program context
        /// </summary>
        protected async Task SignInMethod(SignInDetails signInData, bool isSignInFromConfigFile = false)
        {
            try
            {
                // The busy state is left alone while devices are being programmed, so the
                // programming progress display is not overwritten; the finally block applies the
                // same check.
                if (!CfuDeviceManager.Model.InProcess) await SetIsBusy(true, ProcessSigningIn);

                // The service's answer does not carry the password used, so it is copied from the
                // request; the stored registration can then sign in again on the next start.
                var userInfo = await UpdaterService.SignIn(signInData);
                userInfo.Password = signInData.Password;

                // The UserRegistrationInfo setter builds the request authentication from user name
                // and password and passes it to the service.
                UserRegistrationInfo = new RegistrationForm(userInfo);

                var usrInfoXml = UserRegistrationInfo.XmlSerialize();
                var usrInfoByteArray = Encoding.ASCII.GetBytes(usrInfoXml);
                // The registration is stored as XML, ASCII-encoded and protected with DPAPI for
                // the current user, together with the flag that OnOnline checks at the next
                // connection.
                Properties.Settings.Default.UserRegistrationInfo = ProtectedData.Protect(usrInfoByteArray, null, DataProtectionScope.CurrentUser);
                Properties.Settings.Default.IsUserSignedIn = true;

                // Only manual sign-ins go into the saved list, which is keyed by exact,
                // case-sensitive user name. Example: saved [a, b], signing in as b with a new
                // password gives [a, b with the new password]; signing in as c gives [a, b, c].
                if (!IsSignInFromConfigFile)
                {
                    List<SignInDetails> signInsList;
                    //Add to signed in list
                    if (Properties.Settings.Default.SignIns != null)
                    {
                        var signInsAsByteArray = ProtectedData.Unprotect(Properties.Settings.Default.SignIns, null, DataProtectionScope.CurrentUser);
                        var signInsAsString = Encoding.ASCII.GetString(signInsAsByteArray);
                        var signIns = signInsAsString.XmlDeserialize<SignInDetails[]>();
                        signInsList = signIns.ToList();
                        var signIn = signIns.FirstOrDefault(p => p.UserName == signInData.UserName);
                        if (signIn == null)
                            signInsList.Add(signInData);
                        else
                            signIn.Password = signInData.Password;
                    }
                    else
                        signInsList = new List<SignInDetails> { signInData };

                    //Save to Settings

                    var signInsXml = signInsList.ToArray().XmlSerialize();
                    var signInsXmlByteArray = Encoding.ASCII.GetBytes(signInsXml);
                    Properties.Settings.Default.SignIns = ProtectedData.Protect(signInsXmlByteArray, null, DataProtectionScope.CurrentUser);
                }

                // Settings are saved before the signed-in state changes, so the stored
                // registration exists before OnSignedIn starts the device updates.
                SaveSettings();

                await SetIsSignedIn(true);
                Properties.Settings.Default.userMail = UserRegistrationInfo.Email;
            }
            catch (Exception)
            {
                // Any failure in service sign-in, serialization or saving ends here with the
                // support address in the message. For credentials from the configuration file the
                // application is shut down with exit code -1, run through the dispatcher.
                var errorMsg = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.SignInFailed)) + " " + Properties.Settings.Default.TechnicalSupportEmail;
                DialogServices.ShowError(errorMsg);
                if (isSignInFromConfigFile)
                    Application.Current.Dispatcher.Invoke(() => Application.Current.Shutdown(-1));
            }
            finally
            {
                if (!CfuDeviceManager.Model.InProcess) await SetIsBusy(false);
            }
        }

        /// <summary>
        /// This is the method that logs out the user in its own program context
        /// </summary>
        /// <param name="userName">The method doesn't do anything with this, maybe a bug</param>
        protected async Task SignOutMethod(string userName)
        {
            try
            {
                // Clearing the registration also clears the service's authentication. The saved
                // sign-in list is kept, so the sign-in dialog still offers the earlier accounts.
                await SetIsBusy(true, ProcessSigningOut);
                UserRegistrationInfo = null;
                Properties.Settings.Default.IsUserSignedIn = false;
                await SetIsSignedIn(false);
                SaveSettings();
            }
            catch (Exception)
            {
                var errorMsg = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.SignOutFailed)) + " " + Properties.Settings.Default.TechnicalSupportEmail;
                DialogServices.ShowError(errorMsg);
            }
            finally
            {
                await SetIsBusy(false);
            }
        }
        #endregion

        #region Registration And Sign In Properties

        /// <summary>
        /// Occures when Registration button is clicked
        /// </summary>
        public RelayCommand Registration => _registration ?? (_registration = new RelayCommand(async () =>
        {
            // Both registration commands check the service first; PingUpdaterSerivce shows the
            // offline message when it fails.
            if (!await PingUpdaterSerivce()) return;

            RegisterOrUpdateUserDetails(ProcessRegistaring, "RegistrationFailed", true);
        }, () => !IsBusy && IsOnline));


        /// <summary>
        /// Occures when UpdateDetails button is clicked
        /// </summary>
        public RelayCommand UpdateUserDetails => _updateUserDetails ?? (_updateUserDetails = new RelayCommand(async () =>
        {
            if (!await PingUpdaterSerivce()) return;

            // Only enabled while signed in, because the update form starts from a copy of the
            // current registration.
            RegisterOrUpdateUserDetails(ProcessRegistaring, "UpdateDetailsFailed", false);
        }, () => !IsBusy && IsSignedIn));

        /// <summary>
        /// Registers a new application user details
        /// </summary>
        protected void RegisterOrUpdateUserDetails(string processString, string failString, bool register)
        {
            // A new registration starts from an empty person-details form; an update starts from a
            // copy of the current registration in the update-form subclass. Both get the service
            // and the application settings.
            try
            {
                RegistrationFormViewModel registrationViewModel;
                if (register)
                    registrationViewModel = new RegistrationFormViewModel(new RegistrationForm(new SimplePersonDetails()), UpdaterService, Properties.Settings.Default);
                else
                    registrationViewModel = new RegistrationUpdateFormViewModel(new RegistrationForm(UserRegistrationInfo), UpdaterService, Properties.Settings.Default);

                // The callback runs once the registration window returns its model. It stores the
                // model as the current registration and signs in with its e-mail and password
                // through OnRegistrated or OnUpdateUserDetailsRegistrated.
                var msg = new NotificationMessageActionWithObject<RegistrationFormViewModel>(this, "OpenRegistrationWindow", registrationViewModel, async (r) =>
                {
                    await SetIsBusy(true, processString);
                    try
                    {
                        UserRegistrationInfo = new RegistrationForm(r.Model);
                        if (register)
                            await OnRegistrated(UserRegistrationInfo);
                        else
                            await OnUpdateUserDetailsRegistrated(UserRegistrationInfo);

                        SaveSettings();
                    }
                    catch (Exception e)
                    {
                        var isOnlineError = checkForNotOnlineExceptionHandler(e);
                        if (isOnlineError)
                            return;

                        // failString is used directly as the key of the localized string, for
                        // example "RegistrationFailed" or "UpdateDetailsFailed".
                        var errorMsg = WpfLocExtHelper.GetUiString(failString) + " " + Properties.Settings.Default.TechnicalSupportEmail;
                        DialogServices.ShowError(errorMsg);
                    }
                    finally
                    {
                        await SetIsBusy(false);
                    }
                });
                Messenger.Default.Send(msg);
            }
            catch (Exception x)
            {
                // Only errors from creating the form view model or sending the message reach this
                // block; they are shown as the raw exception.
                DialogServices.ShowError(x);
            }
        }

        /// <summary>
        /// Some stuff should be done after the registration process was ended
        /// </summary>
        /// <param name="userInfo">the added user info</param>
        protected virtual async Task OnRegistrated(SimplePersonDetails userInfo)
        {
            // The e-mail is used as the user name, so the service has to accept an e-mail for
            // sign-in.
            await SignInMethod(new SignInDetails(userInfo.Email, userInfo.Password));
        }

        /// <summary>
        /// After an update of the details the user signs in again, so the stored registration and
        /// the authentication hold the new password.
        /// </summary>
        protected virtual async Task OnUpdateUserDetailsRegistrated(SimplePersonDetails userInfo)
        {
            await SignInMethod(new SignInDetails(userInfo.Email, userInfo.Password));
        }

        /// <summary>
        /// Occures when ForgetPassword button is clicked
        /// </summary>
        public RelayCommand ForgetPassword => _forgetPassword ?? (_forgetPassword = new RelayCommand(async () =>
        {
            // The forgotten-password view model receives the service and the dialog service and
            // does its own work; the callback passed here does nothing.
            try
            {
                if (!await PingUpdaterSerivce()) return;

                var forgetPassword = new ForgetPasswordViewModel(UpdaterService, DialogServices);

                var msg = new NotificationMessageActionWithObject<ForgetPasswordViewModel>(this, "OpenWindow", forgetPassword, r => { });
                Messenger.Default.Send(msg);
            }
            catch (Exception e)
            {
                var isOnlineError = checkForNotOnlineExceptionHandler(e);
                if (isOnlineError)
                    return;

                var errorMsg = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.RegistrationFailed)) + " " + Properties.Settings.Default.TechnicalSupportEmail;
                DialogServices.ShowError(errorMsg);
            }
        }, () => !IsBusy && IsOnline));
        #endregion

        #region File Handling Properties

        /// <summary>
        /// The <see cref="IsDirty" /> property's name.
        /// </summary>
        public const string IsDirtyPropertyName = "IsDirty";
        private bool _isDirty;

        /// <summary>
        /// Sets and gets the IsDirty property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public virtual bool IsDirty
        {
            // Setting true appends "*" to the title; setting false removes every "*" from the
            // title and clears the configuration's own dirty flag. Example: "App - a.json" becomes
            // "App - a.json*" and back. Clearing the child raises its IsDirty change, which sets
            // this property to false again, and the equality check below ends that loop.
            get => _isDirty;

            set
            {
                if (_isDirty == value)
                {
                    return;
                }
                _isDirty = value;
                if (_isDirty)
                    Title += "*";
                else
                {
                    Title = Title.Replace("*", "");
                    ProgramConfiguration.IsDirty = false;
                }
                RaisePropertyChanged(IsDirtyPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="Title" /> property's name.
        /// </summary>
        public const string TitlePropertyName = "Title";
        protected string _title;

        /// <summary>
        /// Sets and gets the Title property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public virtual string Title
        {
            get => _title;

            set
            {
                // Writes are dropped while the gate is closed, and IsDirty's asterisk handling is
                // dropped with them.
                if (_isUpdateTitle == false) return;
                if (_title == value)
                {
                    return;
                }

                _title = value;
                RaisePropertyChanged(TitlePropertyName);
            }
        }

        /// <summary>
        /// The <see cref="IsConfigurationVisible" /> property's name.
        /// </summary>
        public const string IsConfigurationVisiblePropertyName = "IsConfigurationVisible";
        /// <summary>
        /// Part of the Save command's can-execute check, together with _isSaveCanExecute.
        /// </summary>
        private bool _isConfigurationVisible;

        /// <summary>
        /// Sets and gets the IsConfigurationVisible property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsConfigurationVisible
        {
            get => _isConfigurationVisible;

            set
            {
                if (_isConfigurationVisible == value)
                {
                    return;
                }
                _isConfigurationVisible = value;
                RaisePropertyChanged(IsConfigurationVisiblePropertyName);
            }
        }

        private string _currentConfigurationFile;

        /// <summary>
        /// Setting a file rewrites the title and also the configuration path shared with the
        /// configuration library.
        /// </summary>
        public string CurrentConfigurationFile
        {
            get => _currentConfigurationFile;

            set
            {
                if (_currentConfigurationFile == value) return;
                _currentConfigurationFile = value;
                // Subject to the title gate: before the first configuration is built this title is
                // not shown.
                Title = $"{ProductName} - {_currentConfigurationFile}";
                String configurationPath = null;
                // Empty or whitespace paths leave the shared path null. A package maps to its
                // extracted configuration: settings folder + package name without extension + "\"
                // + ConfigFileExtDisp + ConfigFileExt, with environment variables expanded. A
                // configuration file maps to itself. Other extensions throw, after the field and
                // the title have already changed.
                if (!String.IsNullOrWhiteSpace(_currentConfigurationFile))
                {
                    if (_currentConfigurationFile.EndsWith(PackageFileExt, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The settings folder is joined by plain string concatenation, so it must
                        // end with a path separator.
                        configurationPath = Properties.Settings.Default.FIRMWARE_PACKAGES_LOCATION + Path.GetFileNameWithoutExtension(_currentConfigurationFile) + @"\" + this.ConfigFileExtDisp + this.ConfigFileExt;
                        configurationPath = Environment.ExpandEnvironmentVariables(configurationPath);
                    }
                    else if (_currentConfigurationFile.EndsWith(ConfigFileExt, StringComparison.InvariantCultureIgnoreCase))
                    {
                        configurationPath = _currentConfigurationFile;
                    }
                    else
                    {
                        _logger.LogDebug("Not supported file type: " + Path.GetExtension(_currentConfigurationFile));
                        throw new NotSupportedException("Not supported file type: " + Path.GetExtension(_currentConfigurationFile));
                    }
                }
                // Shared static path that BuildConfiguration also sets before loading; this keeps
                // it pointing at the configuration file that belongs to the current file.
                CalreTec.FirmwareUpgrader.ProgramConfiguration.ConfigurationFilePath = configurationPath;
            }
        }

        /// <summary>
        /// Sets and gets the RecentFileList.
        /// </summary>
        public RecentFileList RecentFileList { get; set; }

        /// <summary>
        /// Sets and gets the DialogServices.
        /// </summary>
        public IDialogService DialogServices { get; set; }

        /// <summary>
        /// Sets and gets the ConfigutationFileOnDoubleClick.
        /// </summary>
        public String ConfigurationFileOnDoubleClick { get; set; }

        #endregion

        #region Platform Properties

        /// <summary>
        /// The <see cref="ProgramButtonText" /> property's name.
        /// </summary>
        public const string ProgramButtonTextPropertyName = "ProgramButtonText";
        private string _programButtonText;

        /// <summary>
        /// Sets and gets the ProgramButtonText property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string ProgramButtonText
        {
            // Plain notifying property; nothing in this class assigns it.
            get => _programButtonText;

            set
            {
                if (_programButtonText == value)
                {
                    return;
                }
                _programButtonText = value;
                RaisePropertyChanged(ProgramButtonTextPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the ProgramConfiguration property.
        /// </summary>
        private ProgramConfigurationViewModel _programConfiguration;

        public ProgramConfigurationViewModel ProgramConfiguration
        {
            get => _programConfiguration;

            set
            {
                if (_programConfiguration == value)
                {
                    return;
                }

                _programConfiguration = value;
                // Mirrors the child's dirty flag into IsDirty. The IsDirty setter in turn clears
                // the child when it becomes false, and both equality checks keep this from
                // looping.
                _programConfiguration.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == IsDirtyPropertyName) IsDirty = _programConfiguration.IsDirty;
                };
            }
        }

        /// <summary>
        /// The <see cref="CfuDeviceManager" /> property's backing field.
        /// </summary>
        private ICfuDeviceManagerViewModel _cfuDeviceManager;

        /// <summary>
        /// Sets and gets the CfuDeviceManager property.
        /// </summary>
        public virtual ICfuDeviceManagerViewModel CfuDeviceManager
        {
            get => _cfuDeviceManager;

            set
            {
                if (_cfuDeviceManager == value)
                {
                    return;
                }

                _cfuDeviceManager = value;
                // While programming, busy follows InProcess with a percentage display; the start
                // of a process also forces Visibility true.
                _cfuDeviceManager.Model.PropertyChanged += async (s, e) =>
                {
                    if (e.PropertyName == "InProcess")
                    {
                        // _cfuDeviceManager is the same as: CfuDeviceManager 
                        // bUt it is not recommended to call an overridden property inside the class constructor
                        // (thus the big indentation)
                        await SetIsBusy(_cfuDeviceManager.Model.InProcess, true);
                        if (_cfuDeviceManager.Model.InProcess) Visibility = true;
                    }
                };

                // Devices added or removed after this assignment reach OnDeviceConnected or
                // OnDeviceDisconnected one item at a time, and their failures are logged through
                // OnError.
                _cfuDeviceManager.DevicesCollection.CollectionChanged += async (s, e) =>
                {
                    try
                    {
                        switch (e.Action)
                        {
                            case NotifyCollectionChangedAction.Add:
                                foreach (var item in e.NewItems)
                                {
                                    // Items are cast to CompositeDeviceViewModel. Any other item type
                                    // added to the collection throws and is logged by the catch below.
                                    // Reset and Replace actions are ignored.
                                    await OnDeviceConnected(((CompositeDeviceViewModel)item).Model);
                                }
                                break;
                            case NotifyCollectionChangedAction.Remove:
                                foreach (var item in e.OldItems)
                                {
                                    await OnDeviceDisconnected(((CompositeDeviceViewModel)item).Model);
                                }
                                break;
                        }
                    }
                    catch (Exception x)
                    {
                        await OnError(x);
                    }
                };

                // Devices already in the collection raise no Add event, so they are passed to
                // OnDeviceConnected here on a pool thread. The task is not awaited, so the setter
                // returns before they are handled.
                Task.Run(async () =>
                {
                    foreach (var item in _cfuDeviceManager.DevicesCollection)
                    {
                        await OnDeviceConnected(item.Model);
                    }

                });

            }
        }
        #endregion

        #region FirmwareUpdater Properties

        /// <summary>
        /// The <see cref="FirmwareUpdater" /> property's backing field.
        /// </summary>
        private FirmwareUpdaterViewModel _firmwareUpdater;

        /// <summary>
        /// Sets and gets the Updater property.
        /// </summary>
        public FirmwareUpdaterViewModel FirmwareUpdater
        {
            get => _firmwareUpdater;

            set
            {
                if (_firmwareUpdater == value)
                {
                    return;
                }

                _firmwareUpdater = value;
                if (_firmwareUpdater != null)
                {
                    // Busy follows the updater's IsBusy. Going idle calls SetIsBusy(false, true),
                    // which clears busy but leaves the percentage flag set; going busy shows no
                    // percentage and an empty process name.
                    _firmwareUpdater.PropertyChanged += async (sender, args) =>
                    {
                        if (args.PropertyName == IsBusyPropertyName)
                        {
                            var isBusy = ((FirmwareUpdaterViewModel)sender).IsBusy;
                            if (!isBusy) await SetIsBusy(false, true);
                            else await SetIsBusy(true);
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Reads through FirmwareUpdater, so it works only once the constructor has assigned it.
        /// </summary>
        public IUpdaterModel UpdaterService => FirmwareUpdater.Model;

        #endregion

        #region Registration Properties

        /// <summary>
        /// The <see cref="UserRegistrationInfo" /> property's backing field.
        /// </summary>
        private RegistrationForm _userRegistrationInfo;

        /// <summary>
        /// Sets and gets the UserRegistrationInfo property.
        /// </summary>
        public RegistrationForm UserRegistrationInfo
        {
            get => _userRegistrationInfo;
            protected set
            {
                // No equality check: every assignment rebuilds Authentication from the user name
                // and password, and null clears it. Either way the result is passed on to the
                // service.
                _userRegistrationInfo = value;

                if (_userRegistrationInfo != null)
                {
                    Authentication = new CalreTec.Types.Authentication.RequestAuthentication()
                    {
                        UserName = UserRegistrationInfo.Username,
                        Password = UserRegistrationInfo.Password
                    };
                }
                else
                {
                    Authentication = null;
                }
            }
        }

        private CalreTec.Types.Authentication.RequestAuthentication _authentication;

        public CalreTec.Types.Authentication.RequestAuthentication Authentication
        {
            get => _authentication;
            private set
            {
                // Every assignment, null included, is passed to the service, which then sends
                // requests with this authentication.
                _authentication = value;
                UpdaterService.SetAuthentication(_authentication);
            }
        }

        /// <summary>
        /// Gets and sets the information about the application.
        /// </summary>
        public CalreTec.Types.Application.ApplicationInformation ApplicationInfo
        {
            // Stored in settings; the setter saves the settings at once.
            get => Properties.Settings.Default.ApplicationInfo;
            protected set
            {
                Properties.Settings.Default.ApplicationInfo = value;
                Properties.Settings.Default.Save();
            }
        }

        public string SignInMenuHeader
        {
            get
            {
                // Shows the e-mail while signed in and the localized sign-in text otherwise. It
                // relies on UserRegistrationInfo being set whenever IsSignedIn is true; OnOffline
                // signs out but keeps the registration.
                return IsSignedIn ? UserRegistrationInfo.Email : WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.SignIn));
            }
        }

        public string UpdateUserDetailsHeader
        {
            get
            {
                // Localized text is read again on each get, so a culture change takes effect after
                // OnLocalizationPropertyChanged raises this name.
                return WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.UpdateUserDetails));
            }
        }

        public string SignOutHeader
        {
            get
            {
                return WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.SignOut));
            }
        }
        #endregion

        #region Visibility

        /// <summary>
        /// The <see cref="Visibility" /> property's name.
        /// </summary>
        public const string VisibilityPropertyName = "Visibility";
        private bool _visibility;

        /// <summary>
        /// Sets and gets the Visibility property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool Visibility
        {
            get => _visibility;

            // Shown as true once a programming process starts; OnDevicesConnectedPropertyChanged
            // copies IsDevicesConnected into it.
            set
            {
                if (_visibility == value)
                {
                    return;
                }

                _visibility = value;
                RaisePropertyChanged(VisibilityPropertyName);
            }
        }

        #endregion

        #region ProcessNames Properties

        /// <summary>
        /// The <see cref="CurrentProcessName" /> property's name.
        /// </summary>
        public const string CurrentProcessNamePropertyName = "CurrentProcessName";

        /// <summary>
        /// Gets the CurrentProcessName property.
        /// </summary>
        public string CurrentProcessName { get; private set; }

        public string ProductName
        {
            get => _productName;
            // Replaces the whole title with the product name, dropping any file part, and only
            // when the title gate is open.
            protected set
            {
                if (_productName == value) return;
                _productName = value;
                Title = ProductName;
            }
        }

        /// <summary>
        /// Each process-name property looks up its localized text on each read; all of them except
        /// this idle text add "..." at the end.
        /// </summary>
        public string ProcessIdle
        {
            get
            {
                return WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Idle));
            }
        }

        public string ProcessLoading
        {
            get
            {
                return WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Loading)) + "...";
            }
        }

        public string ProcessDownloading
        {
            get
            {
                return WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Downloading)) + "...";
            }
        }

        public string ProcessUpgradingDevice
        {
            get
            {
                return WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.UpdatingDevice)) + "...";
            }
        }
        public string ProcessUpdatingApplication
        {
            get
            {
                return WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.UpdatingApplication)) + "...";
            }
        }

        public string ProcessCanceling
        {
            get
            {
                return WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Canceling)) + "...";
            }
        }

        public string ProcessRegistaring
        {
            get
            {
                return WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Registaring)) + "...";
            }
        }

        public string ProcessSending
        {
            get
            {
                return WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Sending)) + "...";
            }
        }

        public string ProcessConnecting
        {
            get
            {
                return WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Connecting)) + "...";
            }
        }

        public string ProcessSigningIn
        {
            get
            {
                return WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.SigningIn)) + "...";
            }
        }

        public string ProcessSigningOut
        {
            get
            {
                return WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.SigningOut)) + "...";
            }
        }

        /// <summary>
        /// Shown while UpdateDevice registers a device and updates its status and license.
        /// </summary>
        public string ProcessUpdatingLicense
        {
            get { return WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.UpdatingLicense)) + "..."; }
        }

        #endregion

        #region DevicesConnected

        /// <summary>
        /// The <see cref="IsDevicesConnected" /> property's name.
        /// </summary>
        public const string DevicesConnectedPropertyName = "IsDevicesConnected";
        private bool _isDevicesConnected;

        /// <summary>
        /// Sets and gets the IsDevicesConnected property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsDevicesConnected
        {
            get => _isDevicesConnected;
            set
            {
                // No-op on an unchanged value, so repeated connections raise PropertyChanged once.
                if (_isDevicesConnected == value)
                {
                    return;
                }

                _isDevicesConnected = value;
                RaisePropertyChanged(DevicesConnectedPropertyName);
            }
        }

        /// <summary>
        /// Notifies the device is connected.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        protected virtual async Task OnDeviceConnected(CompositeDevice device)
        {
            // Any connected device sets the flag. While signed in, the new device is registered,
            // its status sent and its license checked through UpdateDevice.
            IsDevicesConnected = true;
            RaiseCanExecuteChangedForAll();

            if (IsSignedIn)
            {
                await UpdateDevice(device);
            }
        }

        /// <summary>
        /// Notify the device is disconnected.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        protected virtual async Task OnDeviceDisconnected(CompositeDevice device)
        {
            // The flag is cleared only when the removal leaves the collection empty; the same
            // happens to update availability.
            if (CfuDeviceManager.DevicesCollection.Count == 0)
            {
                IsDevicesConnected = false;
                FirmwareUpdater.IsUpdateAvailable = false;
                RaiseCanExecuteChangedForAll();
            }

            if (IsSignedIn)
            {
                // While signed in, the removed device's registration is updated with its last
                // known information, or it is skipped for firmware types the service does not
                // support.
                await RegisterOrUpdateDevice(device.DeviceInformation);
            }

        }
        #endregion

        #region IsBusy Properties

        /// <summary>
        /// The <see cref="IsBusy" /> property's name.
        /// </summary>
        public const string IsBusyPropertyName = "IsBusy";

        /// <summary>
        /// Gets a value indicating whether the view model is busy.
        /// </summary>
        public bool IsBusy { get; private set; }


        /// <summary>
        /// Changes the model's busy status.
        /// </summary>
        /// <param name="isBusy">if set to <c>true</c> the model is busy otherwise the model is idle.</param>
        /// <remarks>
        /// This method is for internal use only.
        /// </remarks>
        internal virtual async Task SetIsBusy(bool isBusy)
        {
            // All overloads end in the three-argument one with defaults of no percentage and an
            // empty process name, so SetIsBusy(false) sets CurrentProcessName to "" rather than
            // the idle text.
            await SetIsBusy(isBusy, false);
        }

        /// <summary>
        /// Sets the busy status and whether a percentage is shown.
        /// </summary>
        /// <param name="isBusy">if set to <c>true</c> the model is busy otherwise the model is idle.</param>
        /// <param name="isShowPersentage">if set to <c>true</c> a percentage is shown.</param>
        protected virtual async Task SetIsBusy(bool isBusy, bool isShowPersentage)
        {
            await SetIsBusy(isBusy, isShowPersentage, "");
        }

        protected virtual async Task SetIsBusy(bool isBusy, string processName)
        {
            await SetIsBusy(isBusy, false, processName);
        }
        protected virtual async Task SetIsBusy(bool isBusy, bool isShowPersentage, string processName)
        {
            // No equality check: every call raises all three properties and refreshes commands.
            // Busy is a single flag, not a count, so any SetIsBusy(false) makes the model idle
            // whatever other operation set it. Percentage and process name are raised before
            // IsBusy, so the UI has the new text when the busy flag changes.
            IsShowPersentage = isShowPersentage;
            RaisePropertyChanged(IsShowPersentagePropertyName);
            CurrentProcessName = processName;
            RaisePropertyChanged(CurrentProcessNamePropertyName);
            IsBusy = isBusy;


            RaisePropertyChanged(IsBusyPropertyName);
            await OnIsBusyChanged();
        }

        /// <summary>
        /// Called after the model's IsBusy is changed.
        /// </summary>
        protected virtual async Task OnIsBusyChanged()
        {
            // Busy is part of most can-execute checks, so commands are refreshed before the busy
            // or idle hook runs.
            RaiseCanExecuteChangedForAll();
            if (IsBusy)
            {
                await OnIsBusy();
            }
            else
            {
                await OnIsIdle();
            }
        }

        /// <summary>
        /// Called after the model enters the busy state.
        /// </summary>
        protected virtual Task OnIsBusy()
        {
            // Extension point for derived classes; the base does nothing.
            return Task.FromResult(true);
        }

        /// <summary>
        /// Called after the model exits the busy state.
        /// </summary>
        protected virtual Task OnIsIdle()
        {
            return Task.FromResult(true);
        }

        #endregion

        #region Cancellation

        /// <summary>
        /// Gets the cancellation source.
        /// </summary>
        /// <value>
        /// The cancellation source.
        /// </value>
        public CancellationTokenSource CancellationSource { get; private set; }

        /// <summary>
        /// Raise CanExecuteChanged 
        /// </summary>
        protected void RaiseCanExecuteChangedForAll()
        {
            // Callers include timer and pool threads, so off the UI thread the call queues itself
            // on the dispatcher and returns at once. Only SignIn and ProgramOrCancel are refreshed
            // here.
            if (Application.Current.CheckAccess())
            {
                SignIn.RaiseCanExecuteChanged();
                ProgramOrCancel.RaiseCanExecuteChanged();
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(RaiseCanExecuteChangedForAll));
            }
        }

        /// <summary>
        /// Cancels the actions controlled by the main view model.
        /// </summary>
        private void Cancel()
        {
            // The source is created by Program, so before the first programming run this does
            // nothing.
            CancellationSource?.Cancel();
        }
        #endregion

        #region Commands

        /// <summary>
        /// Gets the OpenCommand.
        /// </summary>
        public RelayCommand Open => _open ?? (_open = new RelayCommand(async () =>
        {
            // Unsaved changes are offered for saving first, and Cancel there aborts the open. The
            // dialog starts in the current file's folder; with no current file the directory is
            // null.
            if (await IfDataChangedAskAndSave() == MessageBoxResult.Cancel) return;
            var filter = GetSupportedFilesFilter();
            var initialDirectory = Path.GetDirectoryName(CurrentConfigurationFile);
            var fileName = DialogServices.OpenFileDialog(filter, initialDirectory);
            if (fileName != null)
            {
                try
                {
                    // Package and configuration open errors are handled inside OpenPackage and
                    // OpenConfiguration, so this catch mostly receives the IOException that
                    // OnFileOpening throws for other extensions.
                    await OnFileOpening(fileName);
                }
                catch (Exception)
                {
                    DialogServices.ShowError(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.CantOpenFileBadFormatOrCorrupted)) + Environment.NewLine + fileName);
                }
            }
        }, CanExecuteOpen));

        public RelayCommand<RecentFileList.MenuClickEventArgs> OpenFileWithinResentFiles => _openFileWithinResentFiles ?? (_openFileWithinResentFiles = new RelayCommand<RecentFileList.MenuClickEventArgs>(
                async e =>
                {
                    // An empty path from the menu is ignored; otherwise it goes through the same
                    // ask-to-save and open path as the Open command.
                    if (!string.IsNullOrEmpty(e.Filepath))
                    {
                        if (await IfDataChangedAskAndSave() == MessageBoxResult.Cancel) return;
                        await OnFileOpening(e.Filepath);
                    }
                }, e => CanExecuteOpen()));

        /// <summary>
        /// True after a plain configuration was opened and false after a package, so Save works
        /// only for configuration files and packages go through Save As.
        /// </summary>
        private bool _isSaveCanExecute;

        /// <summary>
        /// Gets the SaveCommand.
        /// </summary>
        public RelayCommand Save => _save ?? (_save = new RelayCommand(() => SaveConfiguration(), () => _isSaveCanExecute && IsConfigurationVisible));

        /// <summary>
        /// Gets the SaveAsCommand.
        /// </summary>
        public RelayCommand SaveAs => _saveAs ?? (_saveAs = new RelayCommand(async () => await SaveFileAs()));

        /// <summary>
        /// Gets the ExitCommand.
        /// </summary>
        public RelayCommand Exit => _exit ?? (_exit = new RelayCommand(() => Application.Current.Shutdown(), () => !CfuDeviceManager.Model.InProcess));

        /// <summary>
        /// Gets the HelpCommand.
        /// </summary>
        public RelayCommand Help => _help ?? (_help = new RelayCommand(() =>
        {
            // Sets the embedded browser address and also sends an "OpenWebSite" notification with
            // the localized title and the help page address.
            CurrentWebAddress = Properties.Settings.Default.CfuHelpPage;
            Messenger.Default.Send(new NotificationMessage<KeyValuePair<string, string>>(this, new KeyValuePair<string, string>(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Help)), Properties.Settings.Default.CfuHelpPage), "OpenWebSite"));
        }));

        /// <summary>
        /// Gets the AboutCommand.
        /// </summary>
        public RelayCommand About => _about ?? (_about = new RelayCommand(() => new AboutBox().ShowDialog()));

        /// <summary>
        /// Gets the ClosingCommand.
        /// </summary>
        public RelayCommand<System.ComponentModel.CancelEventArgs> Closing =>
          _closing ?? (_closing = new RelayCommand<System.ComponentModel.CancelEventArgs>(async e =>
          {
              try
              {
                  // Get the real current status of the devices!
                  if (CfuDeviceManager.Model.InProcess)
                  {
                      // While devices are programming the window close is refused with a message.
                      DialogServices.ShowMessage($"{WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.CantCloseDuringTheUpgrade))}.", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                      e.Cancel = true;
                      return;
                  }

                  if (await IfDataChangedAskAndSave() == MessageBoxResult.Cancel)
                  {
                      e.Cancel = true;
                      return;
                  }

                  // Order at shutdown: release file locks, persist settings, then stop the online
                  // timer.
                  Unlock();
                  SaveSettings();
                  _onlineCheckerTimer.Stop();
              }
              catch (Exception x)
              {
                  DialogServices.ShowError(x);
              }
          }));

        /// <summary>
        /// Gets the ProgramCommand.
        /// </summary>
        public RelayCommand ProgramOrCancel =>
          _programOrCancel ?? (_programOrCancel = new RelayCommand(async () =>
          {
              // One command both starts and cancels: while the device manager is in a process it
              // cancels; otherwise it programs.
              if (_cfuDeviceManager.Model.InProcess)
              {
                  Cancel();
              }
              else
              {
                  if (IsDirty)
                  {
                      // With unsaved changes the configuration must first validate and then be
                      // saved or the save declined; Cancel in the save prompt stops programming.
                      if (!Validate()) return;
                      if (await IfDataChangedAskAndSave() == MessageBoxResult.Cancel) return;
                  }
                  // Asks the main window to show the device manager tab before programming starts.
                  Messenger.Default.Send("Select device manager tab page", MessengerToken.MainWindow);
                  await Program();
              }
          }, () => CanExecuteProgramOrCancel().Result));


        /// <summary>
        /// Determines if ProgramOrCancel command can be executed
        /// </summary>
        protected virtual Task<bool> CanExecuteProgramOrCancel()
        {
            // Completes at once, so reading Result in the command's can-execute does not block.
            // Example: one device with no program elements gives false, and so does an empty
            // device list with elements.
            var turnTaskResult = new TaskCompletionSource<bool>();
            if (
              _cfuDeviceManager.DevicesCollection.Count > 0 &&
              ProgramConfiguration.Model.ProgramElements.Count > 0)
            {
                turnTaskResult.SetResult(true);
            }
            else
            {
                turnTaskResult.SetResult(false);
            }

            return turnTaskResult.Task;
        }

        /// <summary>
        /// Gets the GoCalretecProductsPageCommand.
        /// </summary>
        public RelayCommand GoCalreTecProductsPage => _goCalreTecProductsPage ?? (_goCalreTecProductsPage = new RelayCommand(() =>
        {
            // Only changes CurrentWebAddress; unlike Help and FAQs it sends no "OpenWebSite"
            // message.
            CurrentWebAddress = Properties.Settings.Default.CalreTecProductsHomePage;
        }, () => !IsBusy));

        /// <summary>
        /// Gets the SupportFAQsCommand.
        /// </summary>
        public RelayCommand SupportFaQs => _supportFaQs ?? (_supportFaQs = new RelayCommand(() =>
        {
            // Same pattern as Help: the address is set and a notification with the localized FAQ
            // title is sent.
            CurrentWebAddress = Properties.Settings.Default.CfuFAQs;
            Messenger.Default.Send(new NotificationMessage<KeyValuePair<string, string>>(this, new KeyValuePair<string, string>(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.FAQs)), Properties.Settings.Default.CfuFAQs), "OpenWebSite"));
        }, () => !IsBusy));

        /// <summary>
        /// Gets the SendSupportRequestCommand.
        /// </summary>
        public RelayCommand SendSupportRequest =>
          _sendSupportRequest ?? (_sendSupportRequest = new RelayCommand(async () =>
          {
              try
              {
                  // The service is checked first, and the offline case has already been reported
                  // to the user when it fails.
                  if (!await PingUpdaterSerivce()) return;

                  // The request is prefilled with the current registration, the first device's
                  // information, the application information and a fresh system snapshot; the
                  // can-execute check requires a connected device, so index 0 exists when it runs.
                  var supportRequest = new SupportRequestForm(UserRegistrationInfo, CfuDeviceManager.DevicesCollection[0].Model.DeviceInformation, ApplicationInfo, new CalreTec.Types.System.SystemInformation(), null);
                  var supportRequestViewModel = new SupportRequestViewModel(supportRequest);
                  var msg = new NotificationMessageActionWithObject<SupportRequestViewModel>(this, "OpenSupportWindow", supportRequestViewModel, async (r) =>
                  {
                      try
                      {
                          await SetIsBusy(true, ProcessSending);
                          // The window's callback sends the edited form with the "Sending" busy
                          // text; the finally block clears busy even after a failure.
                          await UpdaterService.SendSupportRequest((SupportRequestForm)r.Model);

                      }
                      catch (Exception e)
                      {
                          var isOnlineError = checkForNotOnlineExceptionHandler(e);
                          if (isOnlineError)
                              return;

                          // The log context includes the whole support request as well as the
                          // support address.
                          var contextData = NewContextData(new { supportRequest, Properties.Settings.Default.TechnicalSupportEmail });
                          _logger.LogError("Failed to send Support request. {@contextData}", contextData);
                          var errorMsg = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.FailedToSendSupportRequest)) + " " + Properties.Settings.Default.TechnicalSupportEmail;
                          DialogServices.ShowError(errorMsg);
                      }
                      finally
                      {
                          await SetIsBusy(false);
                      }
                  });

                  Messenger.Default.Send(msg);
              }
              catch (Exception e)
              {
                  var isOnlineError = checkForNotOnlineExceptionHandler(e);
                  if (isOnlineError)
                      return;

                  var contextData = NewContextData(new { Properties.Settings.Default.TechnicalSupportEmail });
                  _logger.LogError("Failed to send Support request. {@contextData}", contextData);
                  var errorMsg = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.FailedToSendSupportRequest)) + " " + Properties.Settings.Default.TechnicalSupportEmail;
                  DialogServices.ShowError(errorMsg);
              }
          }, () => IsDevicesConnected && !IsBusy && IsSignedIn));

        /// <summary>
        /// Gets the OptionsConfigurationCommand.
        /// </summary>
        public RelayCommand OptionsConfiguration => _optionsConfiguration ?? (_optionsConfiguration = new RelayCommand(() =>
        {

        }, () => !IsBusy));

        /// <summary>
        /// Gets the ChangeLanguageCommand.
        /// </summary>
        public RelayCommand ChangeLanguage => _changeLanguage ?? (_changeLanguage = new RelayCommand(() =>
        {
        },
                                                             () => !_cfuDeviceManager.Model.InProcess));

        /// <summary>
        /// Gets the CheckForUpdateCommand.
        /// </summary>
        public RelayCommand CheckForUpdate => _checkForUpdate ?? (_checkForUpdate = new RelayCommand(
                 () =>
                 {
                     // Runs updater.exe from the entry assembly's folder with /justcheck and waits
                     // for it to exit. A non-zero exit code is shown as "up to date"; zero starts
                     // /checknow and waits again. CheckForSoftwareUpdates reads exit code 0 the
                     // same way, as updates being available.
                     var updater = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) ?? throw new InvalidOperationException(), "updater.exe");
                     var proc = Process.Start(updater, "/justcheck");
                     while (!proc.HasExited)
                     { }

                     if (proc.ExitCode != 0)
                     {
                         DialogServices.ShowMessage(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.TheSoftwareIsUpToDate)));
                     }
                     else
                     {
                         proc = Process.Start(updater, "/checknow");
                         while (proc != null && !proc.HasExited)
                         { }
                     }
                 }, () => !IsBusy && (ViewModelLocator.Edition != ApplicationEdition.Standard || IsSignedIn)));


        /// <summary>
        /// Gets the LoadCommand.
        /// </summary>
        public virtual RelayCommand Loaded => _loaded ?? (_loaded = new RelayCommand(async () => await OnLoadedAsync()));

        /// <summary>
        /// The culture from settings is applied to the thread that runs this. The encrypted
        /// configuration file is then checked first, which may shut the application down before the
        /// timer starts.
        /// </summary>
        protected virtual Task OnLoadedAsync()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Properties.Settings.Default.SelectedLanguage, false);
            Thread.CurrentThread.CurrentCulture = new CultureInfo(Properties.Settings.Default.SelectedLanguage, false);

            // This check runs again in GetCredentialsFromConfigFile on every transition to online,
            // so the file is read and decrypted each time.
            ShutDownIfSignInConfigNotExist();
            InitializeOnlineTimer();


            // Without a stored sign-in the user is told to sign in; otherwise the external updater
            // is asked whether a newer version exists.
            if (!Properties.Settings.Default.IsUserSignedIn)
            {
                DialogServices.ShowMessage(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.ForReceivingOnlineUpdatesAndEasySupportYouNeedToSignIn)), MessageBoxButton.OK);
            }
            else
            {
                CheckForSoftwareUpdates();
            }

            return Task.CompletedTask;
        }
        #endregion

        #region Commands Impl.
        /// <summary>
        /// Asks to save the data if data changed.
        /// </summary>
        /// <returns>Cancel if the user wants to cancel the operation.</returns>
        private async Task<MessageBoxResult> IfDataChangedAskAndSave()
        {
            // Nothing to save returns No, which callers treat as "go on". For a package the prompt
            // adds that it can only be saved through Save As.
            if (!IsDirty) return MessageBoxResult.No;
            var isPackageFile = PackageFileExt.Equals(Path.GetExtension(CurrentConfigurationFile), StringComparison.InvariantCultureIgnoreCase);
            var displayMessage = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.DoYouWantToSaveTheChanges));
            if (isPackageFile)
            {
                displayMessage += Environment.NewLine + WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.YouCanOnlySaveAsThePackageFile));
            }

            var result = DialogServices.ShowMessage(displayMessage, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            switch (result)
            {
                case MessageBoxResult.Yes:
                    if (!Validate()) return MessageBoxResult.Cancel;
                    // Yes validates first and then saves. The save returns Yes when written, and
                    // Cancel when validation fails or the save dialog is dismissed, so the
                    // caller's action is aborted in that case.
                    return isPackageFile ? await SavePackage() : await SaveConfiguration();
                default:
                    var contextData = NewContextData(new { Extension = Path.GetExtension(CurrentConfigurationFile) });
                    _logger.LogError("Not supported file type. Can not save file. {@contextData}", contextData);
                    throw new NotSupportedException("Not supported file type: " + Path.GetExtension(CurrentConfigurationFile));
                case MessageBoxResult.None:
                case MessageBoxResult.OK:
                case MessageBoxResult.Cancel:
                case MessageBoxResult.No:
                    return result;
            }

        }

        public async Task OpenConfigurationWithinRecentFile(string fileName)
        {
            // Opening from the recent list is ignored while devices are programming.
            if (!CfuDeviceManager.Model.InProcess)
            {
                if (await IfDataChangedAskAndSave() == MessageBoxResult.Cancel) return;
                await OnFileOpening(fileName);
            }
        }

        /// <summary>
        /// Opens the specific package.
        /// </summary>
        /// <param name="packageName">
        /// Name of the package.
        /// </param>
        private async Task OpenPackage(string packageName)
        {
            var contextData = NewContextData(new { packageName });
            try
            {
                // Held file handles are released before extraction, so earlier locks do not block
                // the package folder.
                Unlock();
                if (packageName != null)
                {
                    using (var s = File.OpenRead(packageName))
                    {
                        var creator = new CfuPackageCreator(_configurationFactory);
                        // The package is extracted under the packages folder from settings, using
                        // its own file name, from an open read stream of the package file.
                        await creator.Extract(Path.GetFileName(packageName), Properties.Settings.Default.FIRMWARE_PACKAGES_LOCATION, s, s.Length);
                    }

                    // The same path rule as in the CurrentConfigurationFile setter: packages
                    // folder, package name without extension, then ConfigFileExtDisp and
                    // ConfigFileExt, with environment variables expanded.
                    var cfgFileName = Properties.Settings.Default.FIRMWARE_PACKAGES_LOCATION + Path.GetFileNameWithoutExtension(packageName) + @"\" + this.ConfigFileExtDisp + this.ConfigFileExt;
                    cfgFileName = Environment.ExpandEnvironmentVariables(cfgFileName);
                    contextData.Info = cfgFileName;
                    if (BuildConfiguration(cfgFileName))
                    {
                        // The recent list is updated first; OnPackageOpened then sets
                        // CurrentConfigurationFile to the package path, and its setter points the
                        // shared path back at the extracted configuration.
                        OnFileOpened(packageName);
                        OnPackageOpened(packageName);
                    }
                    else
                    {
                        _logger.LogError("Package didn't pass the validation. {@ContextData}", contextData);
                        throw new BadPackageFileException("Package didn't pass the validation");
                    }

                }
            }
            catch (Exception err)
            {
                // Extraction, build and validation errors all end here; OnFileOpenError removes
                // the file from the recent list and shows a message.
                _logger.LogError("File did not match. {@ContextData}", contextData);
                OnFileOpenError(packageName, err);
            }

        }

        /// <summary>
        /// Opens the configuration file
        /// </summary>
        /// <param name="fileName">the file which we want to open</param>
        public void OpenConfiguration(string fileName)
        {
            var contextData = NewContextData(info: new { fileName });
            try
            {
                Unlock();
                // BuildConfiguration throws on failure rather than returning false, so its result
                // is not checked here.
                BuildConfiguration(fileName);
                OnFileOpened(fileName);
                OnConfigurationOpened(fileName);
            }
            catch (Exception err)
            {
                _logger.LogError("The configuration  did not pass validation. {@ContaxtData}", contextData);
                OnFileOpenError(fileName, err);
            }
        }


        /// <summary>
        /// Builds the configuration.
        /// </summary>
        /// <param name="fileName">
        /// Name of the file.
        /// </param>
        public bool BuildConfiguration(string fileName)
        {
            // The title gate is closed and the elements are cleared before loading, so a failed
            // load leaves an empty configuration and ProgramOrCancel disabled.
            _isUpdateTitle = false;
            ProgramConfiguration.Model.ProgramElements.Clear();
            IsDirty = false;
            try
            {
                // The shared path is set before Load, so the load runs with it already pointing at
                // this file.
                CalreTec.FirmwareUpgrader.ProgramConfiguration.ConfigurationFilePath = fileName;
                var newConfiguration = _configurationFactory.Load(fileName);
                _logger.LogDebug($"In MainVieModel after Load: returned value: {newConfiguration}");
                // Elements are added one by one into the existing collection, so bindings to the
                // model's collection stay valid.
                foreach (var pe in newConfiguration.ProgramElements) ProgramConfiguration.Model.ProgramElements.Add(pe);
                return true;
            }
            catch (Exception x)
            {
                // On failure the shared path is reset to null and the error is rethrown to the
                // open method's catch.
                CalreTec.FirmwareUpgrader.ProgramConfiguration.ConfigurationFilePath = null;
                _logger.LogDebug(x.Message, x);
                throw;
            }
            finally
            {
                // Reopens the title gate and clears the dirty flag raised by adding elements, so a
                // freshly opened file is shown as unchanged.
                _isUpdateTitle = true;
                IsDirty = false;
            }

        }

        protected virtual void OnPackageOpened(string fileName)
        {
            _isSaveCanExecute = false;
            // CurrentConfigurationFile holds the package path, not the extracted configuration's
            // path.
            CurrentConfigurationFile = fileName;
        }

        protected virtual void OnConfigurationOpened(string fileName)
        {
            _isSaveCanExecute = true;
            CurrentConfigurationFile = fileName;
        }

        /// <summary>
        /// Called after a file was opened.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        protected virtual void OnFileOpened(string fileName)
        {
            // Called only after a successful build, so the recent list holds only files that
            // opened.
            RecentFileList.InsertFile(fileName);
        }

        /// <summary>
        /// Called after an attempt to open a file failes.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="error">The error occured.</param>
        protected virtual void OnFileOpenError(string fileName, Exception error)
        {
            // Types are compared exactly, so subclasses of these exceptions fall to the last
            // branch with their raw message.
            if (error.GetType() == typeof(FileNotFoundException)) //Because C++/CLR bug with ex.FileNotFund on OpenFileDialog
            {
                var ex = (FileNotFoundException)error;
                var message = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.CouldNotFindFile)) + Environment.NewLine + ex.FileName + "." + Environment.NewLine + WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.CheckFileNameAndTryAgain)) + ".";
                OnFileOpenError(fileName, message);
            }
            else if (error.GetType() == typeof(BadConfigFileException) || error.GetType() == typeof(BadPackageFileException))
            {
                // Bad configuration and bad package files get one generic localized message, with
                // an empty string when no text is found.
                var message = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.ErrorFileOpening)) ?? "";
                OnFileOpenError(fileName, message);
            }
            else
            {
                OnFileOpenError(fileName, error.Message);
                _logger.LogError(error, error.Message);
            }
        }

        /// <summary>
        /// Called after an attempt to open a file failes.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="error">The error message.</param>
        protected virtual void OnFileOpenError(string fileName, string error)
        {
            // A file that failed to open is removed from the recent list, so a stale entry does
            // not stay in the menu.
            RecentFileList.RemoveFile(fileName);
            DialogServices.ShowError(error);
            _logger.LogError(error, fileName);
        }

        /// <summary>
        /// Determines whether this instance can execute open.
        /// </summary>
        /// <returns>
        /// True if this instance can execute open; otherwise, False.
        /// </returns>
        protected virtual bool CanExecuteOpen()
        {
            // Both Open and the recent-file command are disabled only while busy.
            return !IsBusy;
        }

        /// <summary>
        /// Gets the supported files filter (in Open Dialog and Save Dialog).
        /// </summary>
        /// <returns>
        /// The filter.
        /// </returns>
        protected virtual string GetSupportedFilesFilter()
        {
            // The open dialog filter lists only the package extension; configuration files are
            // opened from the recent list, Save As or a configuration message.
            return $"{WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.AllSupportedFiles))} (*{PackageFileExt})|*{PackageFileExt}";
        }

        /// <summary>
        /// Called when a file is opening.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        protected virtual async Task OnFileOpening(string fileName)
        {
            var contextData = NewContextData(info: new { CurrentConfigurationFile });
            // Extensions are compared without case and culture; any other extension throws
            // IOException to the caller.
            if (Path.GetExtension(fileName).Equals(PackageFileExt, StringComparison.InvariantCultureIgnoreCase))
            {
                await OpenPackage(fileName);
            }
            else if (Path.GetExtension(fileName).Equals(ConfigFileExt, StringComparison.InvariantCultureIgnoreCase))
            {
                OpenConfiguration(fileName);
            }
            else
            {
                _logger.LogError("Can't open file. Bad file format or file is corrupted. {@ContaxtData}", contextData);
                throw new IOException("Bad file format or file is corrupted.");
            }

        }

        /// <summary>
        /// Determines if Save can be completed.
        /// </summary>
        private bool Validate()
        {
            // Validation runs synchronously; on failure the user is asked to correct the errors
            // and the current file name is logged.
            if (ProgramConfiguration.ValidateSync().IsValid == false)
            {
                var fileNameForDebug = CurrentConfigurationFile;
                var contextData = NewContextData(info: fileNameForDebug);
                DialogServices.ShowMessage(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.PleaseCorrectAllErrorsInConfigurationBeforeProceeding)), MessageBoxButton.OK, MessageBoxImage.Hand);
                _logger.LogError("Configuration file has errors. Please check the correctness of the file's details. {@contextData}", contextData);
                return false;
            }
            return true;
        }

        /// <summary>
        /// save the configuration file to disk
        /// </summary>
        private Task<MessageBoxResult> SaveConfiguration()
        {
            if (!Validate()) return Task.FromResult(MessageBoxResult.Cancel);
            // With a current file the configuration is written to it directly; without one the
            // user picks a name through Save As.
            if (!string.IsNullOrEmpty(CurrentConfigurationFile))
            {
                SaveConfiguration(CurrentConfigurationFile);

                return Task.FromResult(MessageBoxResult.Yes);

            }
            else
                return SaveFileAs();

        }

        private Task<MessageBoxResult> SavePackage()
        {
            if (!Validate()) return Task.FromResult(MessageBoxResult.Cancel);
            // A package can only be saved under a new name through Save As; with no current file
            // this returns Cancel.
            if (string.IsNullOrEmpty(CurrentConfigurationFile))
                return Task.FromResult(MessageBoxResult.Cancel);
            return SaveFileAs();
        }

        /// <summary>
        /// save the configuration file to disk after interacting with the user about file name
        /// </summary>
        private async Task<MessageBoxResult> SaveFileAs()
        {
            if (!Validate()) return MessageBoxResult.Cancel;
            string initialDirectory = null;
            // The filter lists configuration files first, or package files first when the current
            // file is a package, so the dialog starts on the current type.
            var filter = $"Configuration files (*{ConfigFileExt})|*{ConfigFileExt}|Package Files (*{PackageFileExt})|*{PackageFileExt}";
            if (!string.IsNullOrWhiteSpace(CurrentConfigurationFile))
            {
                initialDirectory = Path.GetDirectoryName(CurrentConfigurationFile);
                var fileExtension = Path.GetExtension(CurrentConfigurationFile);
                if (PackageFileExt.Equals(fileExtension))
                {
                    filter = $"Package files (*{PackageFileExt})|*{PackageFileExt}|Configuration Files (*{ConfigFileExt})|*{ConfigFileExt}";
                }
            }

            if (string.IsNullOrEmpty(initialDirectory)) initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // The dialog reopens after any failed save, so the loop ends only on a successful save
            // (Yes) or a dismissed dialog (Cancel).
            while (true)
            {
                var fileName = DialogServices.SaveFileDialog(filter, initialDirectory, ConfigFileExt.Remove(0, 1));
                if (fileName != null)
                {
                    try
                    {
                        var fileExtension = Path.GetExtension(fileName);
                        if (ConfigFileExt.Equals(fileExtension, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // After saving, the new file is opened again, so the current file, the
                            // recent list and Save's availability follow it.
                            SaveConfiguration(fileName);
                            OpenConfiguration(fileName);
                        }
                        else if (PackageFileExt.Equals(fileExtension))
                        {
                            SavePackage(fileName);
                            await OpenPackage(fileName);
                        }
                        else
                        {
                            var contextData = NewContextData(new { fileExtension });
                            _logger.LogError("Not supported file type on SaveAs. the file type is {@ContextData}", contextData);
                            throw new NotSupportedException("Not supported file type: " + fileExtension);
                        }
                        return MessageBoxResult.Yes;
                    }
                    catch (Exception err)
                    {
                        DialogServices.ShowError(err);
                    }
                }
                else
                {
                    return MessageBoxResult.Cancel;
                }
            }
        }


        /// <summary>
        /// Called when the configuration should be saved.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        private void SaveConfiguration(string fileName)
        {
            // A deep copy is saved, so the path rewriting in MatchingPath never changes the loaded
            // model.
            var cfg = MatchingPath();
            cfg.Save(fileName);
            IsDirty = false;
        }

        /// <summary>
        /// Called when the package should be saved.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        private void SavePackage(string fileName)
        {
            // SmartBuild gets the package's file name and full path as well as the configuration.
            var creator = new CfuPackageCreator(_configurationFactory);
            var pkgFileName = Path.GetFileName(fileName);
            var pkgPath = Path.GetFullPath(fileName);

            // With a current configuration or package file the package is built straight from the
            // model; any other current extension throws.
            if (!string.IsNullOrWhiteSpace(CurrentConfigurationFile))
            {
                var fileExtension = Path.GetExtension(CurrentConfigurationFile);
                var contextData = NewContextData(new { fileExtension });
                if (fileExtension.Equals(ConfigFileExt, StringComparison.InvariantCultureIgnoreCase) || fileExtension.Equals(PackageFileExt, StringComparison.InvariantCultureIgnoreCase))
                {
                    var memoryStream = creator.SmartBuild(ProgramConfiguration.Model, pkgFileName, pkgPath);

                    using (var fileStream = File.Create(Path.GetFullPath(fileName)))
                    {
                        memoryStream.CopyTo(fileStream);
                    }
                }
                else
                {
                    _logger.LogError("Not supported file type on configuration saving. the file type is {@ContextData}", contextData);
                    throw new NotSupportedException("Not supported file type");
                }
            }
            else
            {
                // With no current file the model is saved to a temporary file and loaded back
                // before packing, then the temporary file is deleted in the finally block. The
                // shared configuration path is left pointing at that temporary path.
                var tempPath = Path.GetTempFileName();
                CalreTec.FirmwareUpgrader.ProgramConfiguration.ConfigurationFilePath = tempPath;
                ProgramConfiguration.Model.Save(tempPath);
                var newCfg = _configurationFactory.Load(tempPath); //to account for references to real file names
                try
                {
                    var memoryStream = creator.SmartBuild(newCfg, pkgFileName, pkgPath);
                    using (var fileStream = File.Create(fileName))
                    {
                        memoryStream.CopyTo(fileStream);
                    }
                }
                finally
                {
                    File.Delete(tempPath);
                }
            }
            // Runs only after the package has been written; any exception above leaves the dirty
            // flag as it was.
            IsDirty = false;
        }

        private CalreTec.FirmwareUpgrader.IProgramConfiguration MatchingPath()
        {
            // For each element with a file path whose input has no path root, the input is
            // replaced by the file path. Example: "fw\a.bin" with file path "C:\cfg\fw\a.bin" is
            // saved as "C:\cfg\fw\a.bin", while "D:\b.bin" stays as it is.
            var newProgramConfiguration = _configurationFactory.DeepClone(ProgramConfiguration.Model);
            var index = 0;
            foreach (var programElement in newProgramConfiguration.ProgramElements)
            {
                if (!string.IsNullOrWhiteSpace(programElement.InputObjectAsFilePath))
                {
                    var pathRoot = Path.GetPathRoot((string)programElement.InputObject); // programElement.InputObject may be null
                    if (string.IsNullOrWhiteSpace(pathRoot))
                    {
                        newProgramConfiguration.ProgramElements[index].InputObject = programElement.InputObjectAsFilePath;
                    }
                }
                index++;
            }

            return newProgramConfiguration;
        }

        /// <summary>
        /// Locks the program configuration and program elements input objects.
        /// </summary>
        protected void Lock()
        {
            // Opens read streams that stay open until Unlock. For a package its extracted
            // configuration file is opened first, then the current file, keyed by its upper-cased
            // extension, then every element with a file path, keyed by element name. A missing
            // file throws; streams opened before that stay queued until the next Unlock.
            var programElements = ProgramConfiguration.Model.ProgramElements;
            var cfg = Path.GetExtension(CurrentConfigurationFile);
            if (CurrentConfigurationFile.EndsWith(PackageFileExt, StringComparison.InvariantCultureIgnoreCase))
            {
                var path = Path.Combine(FirmwareRelativePath, Path.GetFileNameWithoutExtension(CurrentConfigurationFile));
                var extractedCur = Path.Combine(path, "cfu.cfu");
                var fileStream = File.OpenRead(extractedCur);
                var value = new KeyValuePair<string, FileStream>(extractedCur, fileStream);
                LockedFiles.Enqueue(value);
            }

            var fs = File.OpenRead(CurrentConfigurationFile);
            var kvp = new KeyValuePair<string, FileStream>(cfg.ToUpper(), fs);
            LockedFiles.Enqueue(kvp);
            foreach (var programElement in programElements)
            {
                if (!string.IsNullOrWhiteSpace(programElement.InputObjectAsFilePath))
                {
                    fs = File.OpenRead(programElement.InputObjectAsFilePath);
                    kvp = new KeyValuePair<string, FileStream>(programElement.Name, fs);
                    LockedFiles.Enqueue(kvp);
                }
            }
        }

        /// <summary>
        /// add values to LockedFiles
        /// </summary>
        protected virtual void RegistrationForLockAndUnLock()
        {

        }

        /// <summary>
        /// Unlocks the program configuration and program elements input objects.
        /// </summary>
        protected void Unlock()
        {
            // Closes every held stream and empties the queue. Unlock runs before any file is
            // opened, after every programming run and when the window closes.
            while (LockedFiles.Count > 0)
            {
                LockedFiles.Dequeue().Value.Close();
            }
        }

        /// <summary>
        /// Programs this instance.
        /// </summary>
        /// <returns>
        /// Awaiting task.
        /// </returns>
        protected virtual async Task Program()
        {
            try
            {
                // Files are held open before busy is set, so a missing file stops programming
                // through the general catch below.
                ExecuteLockingBehaviour();
                // Program sets busy but never clears it; afterwards busy follows the device
                // manager's InProcess notifications hooked in the CfuDeviceManager setter.
                await SetIsBusy(true, true);
                // A new source per run, so a Cancel from an earlier run does not affect this one.
                CancellationSource = new CancellationTokenSource();
                var sequentiallyInjectedObjects = _cfuDeviceManager.Model.Configuration.SequentiallyInjectedObjects;
                // The updater and AES objects are added only when missing from the device
                // manager's dictionary, so they are created once and reused on later runs.
                if (!sequentiallyInjectedObjects.ContainsKey("Updater"))
                {
                    var updaterInjectedObject = new UpdaterInjectedObject(UpdaterService);
                    sequentiallyInjectedObjects.Add("Updater", updaterInjectedObject);
                }

                if (!sequentiallyInjectedObjects.ContainsKey("AES"))
                {
                    AddAesInjectedObject(sequentiallyInjectedObjects);
                }

                ProgramResult result;
                try
                {
                    result = await _cfuDeviceManager.Model.ProgramAsync(CancellationSource.Token);
                }
                finally
                {
                    // File locks are released whether programming finished, failed or was
                    // canceled.
                    Unlock();
                }

                Messenger.Default.Send("Program done.", MessengerToken.FirmwareUpdaterViewModel);
                // The result log configuration is looked up beside the executing assembly; result
                // log files are written only when that file exists.
                var configuration = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? throw new InvalidOperationException(), Properties.Settings.Default.EvlatixConfigFileName);
                if (File.Exists(configuration))
                {
                    CreateEvlatixLogs(configuration, result);
                }

                // Success shows one message. A failure shows either the online message, when its
                // first error is an unreachable endpoint, or "try later"; a failure without
                // recorded errors shows nothing.
                if (result.Result)
                {
                    DialogServices.ShowMessage(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.UpdateWasSuccessful)), MessageBoxButton.OK, MessageBoxImage.None);
                }
                else
                {
                    if (result.LastError.Values.Count > 0)
                    {
                        if (result.LastError.Values.First() is EndpointNotFoundException)
                        {
                            var contextData = NewContextData(status: "Not connected", info: Properties.Settings.Default.userMail);
                            _logger.LogError("Updated did not succeed since the user was not connected. {@contextData}", contextData);
                            DialogServices.ShowError(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.UpdateWasNotSuccessful)) + Environment.NewLine + WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.YouNeedToBeOnlineToPerformThisOperation)));
                        }
                        else
                        {
                            DialogServices.ShowError(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.UpdateWasNotSuccessful)) + Environment.NewLine + WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.PleaseTryAgainLater)));
                        }
                    }
                }
                await OnProgrammingDone();
            }
            catch (OperationCanceledException)
            {
                // Cancellation raised from ProgramAsync is reported as a canceled update, not as
                // an error.
                DialogServices.ShowMessage(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.UpdateWasCanceled)), MessageBoxButton.OK, MessageBoxImage.None);
                _logger.LogInformation("Update was canceled");
            }
            catch (Exception x)
            {
                DialogServices.ShowError(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.UpdateWasNotSuccessful)) + Environment.NewLine + WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.PleaseTryAgainLater)));
                await OnError(x);
            }
        }



        protected virtual void ExecuteLockingBehaviour()
        {
            // Derived classes can override ExecuteLockingBehaviour to lock differently or not at
            // all.
            Lock();
        }

        private static void AddAesInjectedObject(IDictionary<string, IInjectedObject> sequentiallyInjectedObjects)
        {
            // The key resource bytes are read as UTF-8 text and turned into a hex 256-bit key by
            // AesEncryptor, then paired with the IV resource.
            var aesKeyBytes = Properties.Resources.Key;
            var aesKeyString = Encoding.UTF8.GetString(aesKeyBytes);
            var aesInitializationVector = Properties.Resources.IV;
            var hexRepresented256BitKey = AesEncryptor.GetHexRepresented256BitKey(aesKeyString);
            var aesInjectedObject = new AesInjectedObject(hexRepresented256BitKey, aesInitializationVector);
            sequentiallyInjectedObjects.Add("AES", aesInjectedObject);
        }

        protected virtual Task OnProgrammingDone()
        {
            // Completed task; derived classes override OnProgrammingDone for post-programming
            // work.
            var turnTaskResult = new TaskCompletionSource<int>();
            turnTaskResult.SetResult(0);
            return turnTaskResult.Task;
        }

        /// <summary>
        /// Ons the error occured.
        /// </summary>
        /// <param name="exp">
        /// The exp.
        /// </param>
        /// <param name="message">
        /// The message to log instead of the exception message.
        /// </param>
        /// <param name="callerMemberName">
        /// Name of the caller member.
        /// </param>
        /// <param name="callerFilePath">
        /// The caller file path.
        /// </param>
        /// <param name="callerLineNumber">
        /// The caller line number.
        /// </param>
        /// <returns>
        /// The <see cref="Task" />.
        /// </returns>
        protected virtual Task OnError(Exception exp, string message = null, [CallerMemberName]string callerMemberName = null, [CallerFilePath]string callerFilePath = null, [CallerLineNumber]int callerLineNumber = 0)
        {

            // The message text is used as the log template, with the caller name, file and line as
            // its arguments; it always returns a completed task.
            _logger.LogError(exp, string.IsNullOrWhiteSpace(message) ? exp.Message : message, callerMemberName, callerFilePath, callerLineNumber);
            return Task.FromResult(0);
        }

        /// <summary>
        /// Updates the device license.
        /// </summary>
        /// <param name="device">The device.</param>
        private async Task UpdateDeviceLicense(CompositeDevice device)
        {
            try
            {
                // Only devices that support licenses and report a missing license are updated; a
                // null license object skips the update.
                if (device.Model.IsDeviceSupportsLicense)
                {
                    if (device.DeviceLicense?.LicenseSupportStatus == (int)LicenseSupportStatus.MissingLicense)
                    {
                        await CalreTec.FirmwareUpgrader.Types.Helper.UpdateDeviceLicense(device, UpdaterService, _logger);
                    }
                }
            }
            catch (DeviceLicenseExpiredException)
            {
                // An expired license goes to the derived class's handler; a failed update shows a
                // dialog; any other error is only logged.
                ShowLicenseMeasurementsErrorMessage(device);
            }
            catch (DeviceLicenseUpdateFailedException x)
            {
                _logger.LogError(x.Message);
                DialogServices.ShowMessage(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.DeviceLicenseUpdateFailed)), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            catch (Exception x)
            {
                _logger.LogError(x.Message);
            }
        }

        /// <summary>
        /// Each derived class decides how to report an expired device license.
        /// </summary>
        public abstract void ShowLicenseMeasurementsErrorMessage(CompositeDevice device);

        /// <summary>
        /// Update selected device status
        /// </summary>
        /// <param name="device"></param>
        private async Task UpdateDeviceStatus(CompositeDevice device)
        {
            // Devices without status support are skipped; otherwise the serial number and current
            // status are sent to the service.
            if (device.Model.IsDeviceSupportsStatus)
            {
                var serialNumber = device.DeviceInformation.SerialNumber;
                var deviceStatus = device.DeviceStatus;
                await UpdaterService.UpdateDeviceStatus(serialNumber, deviceStatus);
            }
        }

        /// <summary>
        /// Notifies the user that a configuration was opened without a connected device.
        /// </summary>
        protected void MsgForOpenCfgWithoutConnectedDevice()
        {
            _logger.LogError("Configuration opened without connected device");
            DialogServices.ShowMessage(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Cannotupdatewithoutdevice)), MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Verifies for software updates.
        /// </summary>
        protected void CheckForSoftwareUpdates()
        {
            // Runs only when updater.exe exists beside the entry assembly. Exit code 0 from
            // /justcheck means updates are available, as in the CheckForUpdate command, and leads
            // to the update message.
            var updater = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) ?? throw new InvalidOperationException(), "updater.exe");

            if (File.Exists(updater))
            {
                var proc = Process.Start(updater, "/justcheck");
                while (!proc.HasExited)
                { }

                if (proc.ExitCode == 0)
                {
                    CheckForUpdatesMessage();
                }
            }
        }

        /// <summary>
        /// Checks for updates.
        /// </summary>
        /// <param name="deviceInfo">Information about the device.</param>
        protected virtual Task CheckForUpdates(IDeviceInformation deviceInfo)
        {
            _logger.LogDebug("Not Implemented Exception");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Registers the device at the updater service if needed and updates its registration.
        /// </summary>
        /// <param name="deviceInfo">Information about the device.</param>
        protected async Task RegisterOrUpdateDevice(IDeviceInformation deviceInfo)
        {
            // Unsupported firmware types are skipped. A device is registered when the service does
            // not know it yet, and its registration is always updated afterwards.
            if (!IsSupportedModelForUpdaterService(deviceInfo)) return;
            if (!await UpdaterService.IsDeviceRegistered(deviceInfo)) await UpdaterService.RegisterDevice(deviceInfo);
            await UpdaterService.UpdateRegisteredDevice(deviceInfo);
        }



        /// <summary>
        /// Two firmware types are never sent to the service; every other type is.
        /// </summary>
        protected bool IsSupportedModelForUpdaterService(IDeviceInformation deviceInfo)
        {
            // Raspberry is for Local use and not for remote UpdaterService
            if ((deviceInfo.FirmwareType == R_FirmwareTypes.RASPBERRY) || (deviceInfo.FirmwareType == R_FirmwareTypes.NULL))
                return false;
            return true;
        }

        /// <summary>
        /// A method that creates xml and csv files with all devices update results.
        /// </summary>
        /// <param name="configuration">The configuration file path</param>
        /// <param name="result">The upgrade result</param>
        protected void CreateEvlatixLogs(string configuration, ProgramResult result)
        {
            // Merges connected devices and errors by serial number: every device gets an entry,
            // null meaning success, and errors for serials no longer connected are added. Example:
            // devices A and B with errors {B, C} give {A: success, B: error, C: error}. Two
            // devices with one serial number make Add throw.
            var resultWithValue = new Dictionary<string, Exception>();
            foreach (var device in _cfuDeviceManager.DevicesCollection)
            {
                if (result.LastError.ContainsKey(device.SerialNumber))
                    resultWithValue.Add(device.SerialNumber, result.LastError[device.SerialNumber]);
                else
                    resultWithValue.Add(device.SerialNumber, null);
            }

            foreach (var res in result.LastError)
            {
                if (!resultWithValue.ContainsKey(res.Key))
                    resultWithValue.Add(res.Key, res.Value);
            }

            //create xml for Evlatix
            var exeMap = new ExeConfigurationFileMap { ExeConfigFilename = configuration };
            // Station code and PC number are read from the mapped configuration's appSettings,
            // with "Not Found" when a key is missing.
            var config = ConfigurationManager.OpenMappedExeConfiguration(exeMap, ConfigurationUserLevel.None);
            var mySettings = config.AppSettings.Settings;
            var stationCode = mySettings["station_code"]?.Value ?? "Not Found";
            var pcNumber = mySettings["pc"]?.Value ?? "Not Found";
            foreach (var dv in resultWithValue)
            {
                var logResult = new MeldeDex.Types.EvlatixResult
                {
                    StationCode = stationCode,
                    Pc = pcNumber,
                    SerialNumber = dv.Key,
                    Result = dv.Value == null,
                };
                // A failed device records the error message and its stack trace, or one space when
                // there is none; a success records empty strings.
                if (dv.Value != null)
                {
                    logResult.Symptom = dv.Value.Message;
                    logResult.Remark = dv.Value.StackTrace ?? " ";
                }
                else
                {
                    logResult.Symptom = "";
                    logResult.Remark = "";
                }
                logResult.Length = null;
                // One XML record per serial number, named after the serial number, in the folder
                // from settings, which is created when missing.
                var path = Path.Combine(Properties.Settings.Default.EvlatixLogPathForXml, dv.Key + ".log");
                if (!Directory.Exists(Properties.Settings.Default.EvlatixLogPathForXml))
                    Directory.CreateDirectory(Properties.Settings.Default.EvlatixLogPathForXml);
                SerializerHelper.XmlSave(path, logResult);
                // Each XML record is also converted to CSV; the XML file is deleted afterwards
                // unless settings say to keep it.
                XmlToCsvForEvlatix(path);
                if (!Properties.Settings.Default.UseXmlForEvlatix)
                    File.Delete(path);
            }

        }

        /// <summary>
        /// A method that convert xml file to csv file with the same details.
        /// </summary>
        /// <param name="xmlFile">The xml file path.</param>
        protected void XmlToCsvForEvlatix(string xmlFile)
        {
            // Values are read back from the XML record just written. A Result of "True", in any
            // case, becomes "Pass"; anything else, a missing element included, becomes "Fail".
            var xmlElement = XElement.Load(xmlFile);
            var serialNumber = xmlElement.Element("SerialNumber")?.Value;
            var stationCode = xmlElement.Element("StationCode")?.Value;
            var pcNumber = xmlElement.Element("Pc")?.Value;
            var strResult = xmlElement.Element("Result")?.Value;
            var result = strResult != null && strResult.Equals(true.ToString(), StringComparison.InvariantCultureIgnoreCase) ? "Pass" : "Fail";
            var symptom = xmlElement.Element("Symptom")?.Value.Trim(',');
            // One line of fields: serial, PC, station, result, symptom, then an empty field padded
            // with a space and a trailing comma; commas are trimmed only from the ends of the
            // symptom.
            var textForCsv = serialNumber + "," + pcNumber + "," + stationCode + "," + result + "," + symptom + ", ,";
            var time = DateTime.Now;
            var year = time.Year;
            var month = time.Month.ToString().PadLeft(2, '0');
            var day = time.Day.ToString().PadLeft(2, '0');
            var hour = time.Hour.ToString().PadLeft(2, '0');
            var min = time.Minute.ToString().PadLeft(2, '0');
            var sec = time.Second.ToString().PadLeft(2, '0');
            // Only the first two digits of the zero-padded milliseconds are kept. Example: 42 ms
            // becomes "042", then "04"; 7 ms becomes "007", then "00".
            var milliSec = time.Millisecond.ToString().PadLeft(3, '0').Substring(0, 2);
            var name = serialNumber;
            // The file name is the serial number, an underscore, then the local time as year,
            // month, day, hour, minute, second and two millisecond digits, so repeated results for
            // one device get separate files.
            var fileName = name + "_" + year + month + day + hour + min + sec + milliSec + ".csv";
            var csvPath = Path.Combine(Properties.Settings.Default.EvlatixLogPathForCsv, fileName);
            if (!Directory.Exists(Properties.Settings.Default.EvlatixLogPathForCsv))
                Directory.CreateDirectory(Properties.Settings.Default.EvlatixLogPathForCsv);
            File.WriteAllText(csvPath, textForCsv);
        }


        private bool GetCredentialsFromConfigFile(out SignInDetails signInDetails)
        {
            var signInDetailsConfigFile = ShutDownIfSignInConfigNotExist();
            // A null result, after a failed read, or UseConfigFile not true means no credentials
            // from the file.
            if (signInDetailsConfigFile?.UseConfigFile != true)
            {
                signInDetails = null;
                return false;
            }

            // The plain password from the file is encrypted through a SecureString before it is
            // put into the sign-in details.
            var secureString = signInDetailsConfigFile.Password.ConvertToSecureString();
            var encryptedPassword = MeldeDex.Helper.EncryptPassword(secureString);

            signInDetails = new SignInDetails(signInDetailsConfigFile.UserName, encryptedPassword);
            return signInDetailsConfigFile.UseConfigFile;
        }

        private SignInDetailsConfigFile ShutDownIfSignInConfigNotExist()
        {
            var signInDetailsConfigFile = default(SignInDetailsConfigFile);
            try
            {
                var fileLocation = FileExtensions.GetExecutablePath();
                // The encrypted credential file has a fixed name in the executable's folder.
                var encryptedFilePath = Path.Combine(fileLocation, "mscrollib.dll");

                var cipherFileBytes = File.ReadAllBytes(encryptedFilePath);

                var key = Properties.Resources.SignInAesKey;
                var keyAsHex = AesEncryptor.GetHexRepresented256BitKey(Encoding.UTF8.GetString(key));
                var iv = Properties.Resources.SignInAesIV;

                // Decrypted with AES in CBC mode using the key and IV from resources; the key text
                // is turned into a hex 256-bit key the same way as for programming.
                var decryptedBytes = AesEncryptor.Decrypt(cipherFileBytes, keyAsHex, iv, CipherMode.CBC);
                var decryptedPassword = Encoding.UTF8.GetString(decryptedBytes);
                signInDetailsConfigFile = decryptedPassword.XmlDeserialize<SignInDetailsConfigFile>();
            }
            catch (Exception)
            {
                // Any failure in reading, decrypting or deserializing shows the reinstall message,
                // shuts the application down when one is running, and returns null.
                var msg = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.ReinstallMessage));
                DialogServices.ShowMessage(msg);
                if (Application.Current != null)
                    ShutDown();

                return null;
            }

            return signInDetailsConfigFile;
        }

        private static void ShutDown()
        {
            // On the UI thread the exit code is the default 0; from another thread shutdown is
            // invoked on the dispatcher with exit code -1.
            if (Application.Current.CheckAccess())
            {
                Application.Current.Shutdown();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => Application.Current.Shutdown(-1));
            }
        }

        /// <summary>
        /// Asynchronous update device 
        /// </summary>
        /// <param name="compositeDevice"></param>
        /// <returns></returns>
        private async Task UpdateDevice(CompositeDevice compositeDevice)
        {
            // Order: register or update the device, then send its status, then check its license.
            // Errors from the first two steps reach the caller; busy is cleared in every case.
            await SetIsBusy(true, ProcessUpdatingLicense);
            try
            {
                await RegisterOrUpdateDevice(compositeDevice.DeviceInformation);
                await UpdateDeviceStatus(compositeDevice);
                await UpdateDeviceLicense(compositeDevice);
            }
            finally
            {
                await SetIsBusy(false);
            }
        }

        private void EncryptSettings(string sectionName, string protectionType)
        {
            // Protects the section made of sectionName plus the settings class path in the
            // per-user configuration, with the given protection provider, and forces a full save.
            System.Configuration.Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            ConfigurationSection section = configuration.GetSection(sectionName + "/MeldeDex.Properties.Settings");
            section.SectionInformation.ProtectSection(protectionType);
            section.SectionInformation.ForceSave = true;
            configuration.Save(ConfigurationSaveMode.Full);
        }


        /// <summary>
        /// Saves the settings.
        /// </summary>
        protected void SaveSettings()
        {
            // Writes all application settings at once, including the protected registration and
            // sign-in data.
            Properties.Settings.Default.Save();
            _logger.LogDebug("Setting has been saved");
        }


        #endregion

        #region Messeges
        /// <summary>
        /// Announce of new update was found.
        /// </summary>
        private void CheckForUpdatesMessage()
        {
            // Sets ProductName first, which replaces the title while the title gate is open, then
            // tells the user to update from the Help menu.
            ProductName = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => MeldeDex.Resources.Strings.CalreTecFirmwareUpdater));
            DialogServices.ShowMessage(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.ThereIsNewUpdates)) + Environment.NewLine + WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.UpdateFromTheHelpMenu)));
        }
        #endregion
        public const string IsShowPersentagePropertyName = "IsShowPersentage";

        /// <summary>
        /// Gets a value indicating whether the progress percentage is shown.
        /// </summary>
        public bool IsShowPersentage { get; private set; }

        public const string SupportedLanguagesPropertyName = "SupportedLanguages";

        private ObservableCollection<LanguageItemViewModel> _supportedLanguages;

        /// <summary>
        /// Raises PropertyChanged only when a different collection is assigned, not when items
        /// change inside it.
        /// </summary>
        public ObservableCollection<LanguageItemViewModel> SupportedLanguages
        {
            get => _supportedLanguages;
            set
            {
                if (_supportedLanguages == value)
                {
                    return;
                }

                _supportedLanguages = value;
                RaisePropertyChanged(SupportedLanguagesPropertyName);
            }
        }

        /// <summary>
        /// Set to the products page at construction; the Help, FAQ and products-page commands
        /// replace it.
        /// </summary>
        public string CurrentWebAddress
        {
            get => _currentWebAddress;
            set
            {
                if (_currentWebAddress == value)
                {
                    return;
                }

                _currentWebAddress = value;
                RaisePropertyChanged(CurrentWebAddressPropertyName);
            }
        }

        public const string CurrentWebAddressPropertyName = "CurrentWebAddress";

        private string _currentWebAddress;

        /// <summary>
        /// Raised after a culture change and, for the sign-in header, after every sign-in
        /// transition, so the menu text follows both.
        /// </summary>
        public const string SignInMenuHeaderPropertyName = "SignInMenuHeader";

        public const string UpdateUserDetailsHeaderPropertyName = "UpdateUserDetailsHeader";
        public const string SignOutHeaderPropertyName = "SignOutHeader";
    }
}
