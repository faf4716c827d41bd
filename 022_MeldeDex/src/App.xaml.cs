/*
 * Starts the program as the only running instance, runs the startup sequence, and serves as the
 * program's dialog service for messages and file and folder pickers. Main first claims the
 * single-instance slot, prepares settings and registers resource assemblies for localization, then
 * checks prerequisites and runs the WPF app. Application_Startup then sets up the view-model
 * locator, gets the logger and picks the main window by edition. Later launches pass their
 * arguments to the running instance through SignalExternalCommandLineArgs. Errors are logged and
 * shown to the user in MessageBoxWindow dialogs.
 */
using System;
using MeldeDex.Properties;
using MeldeDex.View;
using MeldeDex.ViewModel;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CalreTec.ApplicationInfo;
using CalreTec.Logging.ContextData;
using CalreTec.Reflection;
using CalreTec.Types.Application;
using System.Reflection;
using System.Windows.Interop;
using Microsoft.Extensions.DependencyInjection;
using CalreTec.WPF;
using CalreTec.WPF.Controls;
using CalreTec.WPF.Localization;
using CalreTec.Dictionary.Resources;
using CalreTec.Windows;
using Microsoft.WindowsAPICodePack.Dialogs;
using CalreTec.WPF.Shell;
using MoreLinq;
using Strings = MeldeDex.Resources.Strings;
using System.Windows.Markup;

namespace MeldeDex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App: IDialogService, ISingleInstanceApp
    {
        // Mandatory string as per 'ISingleInstanceApp' interface
        private const string UniqueForSignleAppInstance = "9418fc51-407f-482d-a14e-34997694e889";

        /// <summary>
        /// Set in Application_Startup from the "Locator" resource. SignalExternalCommandLineArgs
        /// and the dialog service both depend on it being set.
        /// </summary>
        private ViewModelLocator _vm;
        /// <summary>
        /// Stays null until Application_Startup gets it from the service provider. Errors raised
        /// before that are logged through Logger?., so they are skipped silently.
        /// </summary>
        internal static ILogger<App> Logger;

        /// <summary>
        /// Builds a ContextData for structured logging. Callers use named arguments, so each call
        /// fills only the slots it needs and leaves the rest null.
        /// </summary>
        private static ContextData _NewContextData(object request=null, object response=null, object status=null, Error errorInfo=null, object error=null) => new ContextData(request, response, status, errorInfo, error);
        /// <summary>
        /// Filled in Main from the saved settings before the app runs. It is then copied to
        /// ViewModelLocator again in Application_Startup.
        /// </summary>
        public static ApplicationInformation ApplicationInfo { get; private set; }

        /// <summary>
        /// The handlers are attached when the app is created, so failures during Startup are caught
        /// too.
        /// </summary>
        public App()
        {
            // Handler for unhandled exceptions         
            Dispatcher.UnhandledException += Dispatcher_UnhandledException;
            Exit += App_Exit;
        }
        private void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // The whole DispatcherUnhandledExceptionEventArgs is logged under applicationStatus,
            // so the exception travels inside it.
            var contextData = _NewContextData(error: new {applicationStatus = e});
            
            Logger?.LogError("Unexcepted error occured. {@contextData}", contextData);
            
            // The body is the localized ErrorOccurred text, a newline, then the exception message.
            // The title is looked up by the key name that GetPropertyName takes from the lambda.
            // Here Strings means MeldeDex.Resources.Strings, so only the key name
            // "CalreTecFirmwareUpdater" is passed to WpfLocExtHelper.
            var messageBox = new MessageBoxWindow(
                    String.Join(Environment.NewLine, new[]
                    {
                        WpfLocExtHelper.GetUiString(
                            ReflectionHelper.GetPropertyName(() => CalreTec.Dictionary.Resources.Strings.ErrorOccurred)),
                        e.Exception.Message
                    }),
                    WpfLocExtHelper.GetUiString(
                        ReflectionHelper.GetPropertyName(() => Strings.CalreTecFirmwareUpdater)), MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            // e.Handled is left false, so WPF's normal handling of the exception continues after
            // the dialog closes.
            messageBox.ShowDialog();
        }
       
        // This function will be called when there is an attempt to launch a new appication instance
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            // A minimized main window is brought back and set Topmost so the user sees the
            // instance that got the new launch.
            if (MainWindow.WindowState == WindowState.Minimized)
            {
                MainWindow.WindowState = WindowState.Normal;
                Current.MainWindow.Topmost = true;
            }

            // Here the file path is read from index 1, while Startup reads e.Args[0]. Nothing is
            // opened while the main view model is busy or if the file does not exist.
            if (args.Count > 1 && File.Exists(args[1])&&!_vm.Main.IsBusy)
            {
                // In the Home edition a file is opened only when a device is connected. Otherwise
                // the request is dropped, but true is still returned.
                if (ViewModelLocator.Edition == ApplicationEdition.Home)
  	                if (!_vm.Main.IsDevicesConnected) 
  	    	          return true;

                _vm.Main.ConfigurationFileOnDoubleClick = args[1];
                // Wait() blocks this call until the configuration has loaded. The method always
                // returns true.
                _vm.Main.OpenConfigurationWithinRecentFile(_vm.Main.ConfigurationFileOnDoubleClick).Wait();
            }
            return true;
        }
     
        private async Task Application_Startup(object sender, StartupEventArgs e)
        {    
            // Edition and ApplicationInfo are set on the locator before Initialize, so
            // initialization can already use them.
            ViewModelLocator.Edition = Settings.Default.ApplicationEdition;
            ViewModelLocator.ApplicationInfo = ApplicationInfo;

            // The splash screen stays up until the main window raises Loaded.
            var splashScreen = new View.SplashScreen();
            splashScreen.Show();

            // The "Locator" resource comes from App.xaml, so InitializeComponent must run before
            // Startup.
            _vm = Resources["Locator"] as ViewModelLocator;
            await _vm.Initialize();

            // The logger is requested only after Initialize. GetRequiredService throws if
            // ILogger<App> is not registered.
            Logger = ViewModelLocator.ServiceProvider.GetRequiredService<ILogger<App>>();            
            Logger.LogInformation("Application start up.");
            
            Window mainWindow;

            // Home uses MainWindow_Home. Professional and Obmerio both use
            // MainWindow_Professional.
            if (ViewModelLocator.Edition == ApplicationEdition.Home)
            {
                mainWindow = new MainWindow_Home();
            }
            else
            {
                if (ViewModelLocator.Edition == ApplicationEdition.Professional)
                {
                    mainWindow = new MainWindow_Professional();
                }
                else
                {
                    // The Obmerio edition shares the Professional window. Any other edition stops
                    // startup.
                    if (ViewModelLocator.Edition == ApplicationEdition.Obmerio)
                        mainWindow = new MainWindow_Professional();
                    else
                    {
                        Logger.LogDebug("Not support application edition.");
                        // This runs after the first await, so the exception goes to the dispatcher
                        // rather than back to the code that raised Startup.
                        throw new NotSupportedException("Not support application edition");
                    }
                }
            }
          
            // From here on, view models show their dialogs through this App.
            _vm.DialogServices = this;

            // A file given at first launch is only stored here. Opening it is left to the main
            // view model once the window has loaded.
            if (e != null && e.Args.Length != 0)
                _vm.Main.ConfigurationFileOnDoubleClick = e.Args[0];
            // MainWindow is assigned only in this handler. Until then ShowMessage builds dialogs
            // with no owner window.
            mainWindow.Loaded+=(o,args)=>
            {
                splashScreen.Stop();
                splashScreen.Close();

                // The window's DataContext must be the ViewModelLocator, or this cast throws.
                var mainVm=((ViewModelLocator) mainWindow.DataContext).Main;
                MainWindow = mainWindow;
                // Loaded.Execute runs only after MainWindow is set, so dialogs it opens are owned
                // by the main window.
                mainVm.Loaded.Execute(true);
                
            };

            // Show starts the window's load, which leads to the Loaded handler above.
            mainWindow.Show();
        }

        /// <summary>
        /// Settings are saved before ViewModelLocator.Cleanup runs.
        /// </summary>
        private void App_Exit(object sender, ExitEventArgs e)
        {
            Logger.LogInformation("Application exit started.");

            Logger.LogDebug("Save defaults started.");
            
            // Saving here keeps user settings changed during the session.
            Settings.Default.Save();
            
            Logger.LogDebug("Save defaults completed.");

            ViewModelLocator.Cleanup();

            Logger.LogInformation("Application exit completed.");
        }
        /// <summary>
        /// WPF needs the single-threaded apartment on the UI thread. Main is written by hand so the
        /// single-instance check runs before any App is created.
        /// </summary>
        [STAThread]
        public static void Main()
        {
           App application = null;
            // userMail is reset to "N/A" on every start, before any sign-in.
            Settings.Default.userMail = "N/A";

            try
            {
                // A second launch fails this check and Main returns without creating an App.
                if (SingleInstance<App>.InitializeAsFirstInstance(UniqueForSignleAppInstance))
                {
                    // ApplicationSettingsBase.Upgrade pulls values from the settings of an earlier
                    // install. Clearing and saving the flag makes this run only once.
                    if (Settings.Default.UpdateRequired)
                    {
                        Settings.Default.Upgrade();
                        Settings.Default.UpdateRequired = false;
                        Settings.Default.Save();
                    }
                    // While the app is not registered, each launch saves a new
                    // ApplicationInformation with a fresh GUID instance id.
                    if (!Settings.Default.IsApplicationRegistered)
                    {
                        Settings.Default.ApplicationInfo = new ApplicationInformation
                        {
                            ApplicationName = Settings.Default.ApplicationName,
                            ApplicationInstanceId = Guid.NewGuid().ToString()
                        };
                        Settings.Default.Save();
                    }

                    ApplicationInfo = Settings.Default.ApplicationInfo;
                    ViewModelLocator.ApplicationInfo = ApplicationInfo;
                    ViewModelLocator.FirmwarePackageLocation = Settings.Default.FIRMWARE_PACKAGES_LOCATION;
                    
                    try
                    {
                        // InitializeComponent loads the App.xaml resources, including the
                        // "Locator" that Application_Startup reads.
                        application = new App();
                        application.InitializeComponent();
                      
                        // Both assemblies are registered before the first GetUiString call,
                        // including the one in the prerequisite dialog just below.
                        WpfLocExtHelper.AddAssembly(Assembly.GetExecutingAssembly());
                        WpfLocExtHelper.AddAssembly(typeof(CalreTec.Dictionary.Resources.Strings).Assembly);
                                                
                        // When prerequisites are missing, the list is shown and Main returns
                        // before Run, so Startup is never raised.
                        if (!Prerequests.CheckForPrerequests())
                        {
                            var messageBox = new MessageBoxWindow(
                                WpfLocExtHelper.GetUiString(
                                    ReflectionHelper.GetPropertyName(() => CalreTec.Dictionary.Resources.Strings.TheSoftwareNeedPrerequests))
                                + ":" + Environment.NewLine +
                                 Prerequests.GetPrerequestsString(),
                              WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.CalreTecFirmwareUpdater)), MessageBoxButton.OK, MessageBoxImage.Hand);
                         
                            messageBox.ShowDialog();
                            return;
                        }
                        
                        // Startup is attached in Main rather than in XAML, so it is in place
                        // before Run raises it.
                        application.Startup += async (sender, args) => await application.Application_Startup(sender, args);
                        // Run blocks until the app shuts down.
                        application.Run();
                    }
                    catch (Exception e)
                    {
                        // The status text is the localized FatalError and
                        // PleaseContactTechnicalSupport texts joined by a newline.
                        var status = WpfLocExtHelper.GetUiString(
                                        ReflectionHelper.GetPropertyName(
                                            () => CalreTec.Dictionary.Resources.Strings.FatalError)) + Environment.NewLine +
                                        WpfLocExtHelper.GetUiString(
                                            ReflectionHelper.GetPropertyName(() =>
                                                CalreTec.Dictionary.Resources.Strings.PleaseContactTechnicalSupport));

                        var error = _NewContextData(
                            error: new
                            {
                                exception = e,
                                applicationStatus = status
                            });

                        // Logger is still null if the failure came before Application_Startup
                        // reached GetRequiredService.
                        Logger?.LogError("CFU failed. {@contextData}", error);

                        // The summary and the raw exception message are shown in two separate
                        // dialogs.
                        application.ShowError(status);
                        application.ShowError(e.Message);
                    }
                    // Cleanup releases the single-instance registration once Run returns or the
                    // inner catch finishes.
                    SingleInstance<App>.Cleanup();
                }
            }
            catch (Exception e)
            {
                // This catches failures outside the inner try, such as the single-instance setup
                // or the settings steps.
                var error = _NewContextData(error: new { exception = e });
                
                Logger?.LogError("CFU failed. {@contextData}", error);
                
                var message = WpfLocExtHelper.GetUiString(
                                  ReflectionHelper.GetPropertyName(() => CalreTec.Dictionary.Resources.Strings.FatalError)) +
                              Environment.NewLine + Environment.NewLine + WpfLocExtHelper.GetUiString(
                                  ReflectionHelper.GetPropertyName(() =>
                                      CalreTec.Dictionary.Resources.Strings.PleaseContactTechnicalSupport));
                // With no App yet, the dialog is built directly, since the ShowMessage overloads
                // are instance methods.
                if (application != null)
                    application.ShowError(message + " \n\n" + e.Message);
                else
                    new MessageBoxWindow(message + " \n\n" + e.Message,
                        WpfLocExtHelper.GetUiString(
                            ReflectionHelper.GetPropertyName(() => Strings.CalreTecFirmwareUpdater)),
                        MessageBoxButton.OK, MessageBoxImage.Hand).ShowDialog();
            }
        }

        /// <summary>
        /// Errors use the Hand icon and an OK button, and the result is ignored.
        /// </summary>
        public void ShowError(string message)
        {
            ShowMessage(message, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
        /// <summary>
        /// Only the Message is shown, not the stack trace or inner exceptions.
        /// </summary>
        public void ShowError(Exception error)
        {
            ShowError(error.Message);
        }

        public void ShowMessage(string message)
        {
            ShowMessage(message, MessageBoxButton.OK);
        }

        /// <summary>
        /// Uses no icon and returns the button the user pressed.
        /// </summary>
        public MessageBoxResult ShowMessage(string message, MessageBoxButton button)
        {
            return ShowMessage(message, button, MessageBoxImage.None);
        }

        public MessageBoxResult ShowMessage(string message, MessageBoxButton button, MessageBoxImage image)
        {
            var result = MessageBoxResult.None;
            // When MainWindow is set, the dialog is owned by it and copies its look. Calls from other threads are
            // marshalled to the UI thread, and the result is returned synchronously.
            if (Dispatcher.CheckAccess())
            {
                // The owner window's background, style and icon are copied onto the dialog so it
                // matches the main window.
                var messageBox = MainWindow == null
                    ? new MessageBoxWindow(
                        message,
                        WpfLocExtHelper.GetUiString(
                            ReflectionHelper.GetPropertyName(() => Strings.CalreTecFirmwareUpdater)),
                        button,
                        image)
                    : new MessageBoxWindow(
                        MainWindow,
                        message,
                        WpfLocExtHelper.GetUiString(
                            ReflectionHelper.GetPropertyName(() => Strings.CalreTecFirmwareUpdater)),
                        button,
                        image) 
                        
                        {
                        Background = MainWindow.Background,
                        WindowStyle = MainWindow.WindowStyle,
                        Icon = MainWindow.Icon
                    };

                // ShowDialog blocks until the user closes the dialog. The dialog's DialogResult is
                // then returned.
                messageBox.ShowDialog();
                result = messageBox.DialogResult;
            }
            else
            {

                // Dispatcher.Invoke runs synchronously, so the call on the UI thread fills result
                // before the method returns.
                Dispatcher.Invoke(new Action(() =>
                {
                    result = ShowMessage(message, button, image);
                }));
            }
            return result;
        }
        
        /// <summary>
        /// An empty filter and an empty initial directory leave the dialog on its default settings.
        /// </summary>
        public string OpenFileDialog()
        {
            return OpenFileDialog("");
        }

        public string OpenFileDialog(string filter)
        {
            return OpenFileDialog(filter, "");
        }

        /// <summary>
        /// Returns the chosen path, or null if the user cancels. GetValueOrDefault turns a null
        /// result into false.
        /// </summary>
        public string OpenFileDialog(string filter, string initialDirecotry)
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                CheckFileExists = true,
                CheckPathExists = true,
                InitialDirectory = initialDirecotry,
                Filter = filter
            };

            var result = openFileDialog.ShowDialog();
            return result.GetValueOrDefault() ? openFileDialog.FileName : null;
        }

        public string SaveFileDialog()
        {
            return SaveFileDialog("");
        }

        public string SaveFileDialog(string filter)
        {
            return SaveFileDialog(filter, "");
        }

        /// <summary>
        /// Passing null as the default extension leaves DefaultExt unset.
        /// </summary>
        public string SaveFileDialog(string filter, string initialDirecotry)
        {
            return SaveFileDialog(filter, initialDirecotry, null);
        }

        /// <summary>
        /// Returns the chosen path, or null on cancel. If the name lacks the extension of the
        /// selected filter, that extension is added.
        /// </summary>
        public string SaveFileDialog(string filter, string initialDirecotry, string defaultExtension)
        {
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                InitialDirectory = initialDirecotry,
                Filter = filter,
                DefaultExt = defaultExtension
            };

            var result = saveFileDialog.ShowDialog();
            if (result.GetValueOrDefault())
            {
                var fileName = saveFileDialog.FileName;

                if (!string.IsNullOrWhiteSpace(filter))
                {
                    string fileExtension = Path.GetExtension(saveFileDialog.FileName);

                    // Removing "*" and taking every second entry after the first pulls the
                    // patterns from the filter. For "Text|*.txt|All|*.*" this gives [".txt", "."].
                    var extensions = filter.Replace("*", "").Split('|').Skip(1).TakeEvery(2).ToList();
          
                    // The comparison is exact and case-sensitive against each pattern.
                    var hasExtention= extensions.Any(s => s.Equals(fileExtension));

                    if (!hasExtention)
                    {
                        // FilterIndex starts at 1. With the filter above, index 1 and the name
                        // "report" give "report.txt".
                        fileName = fileName + extensions[saveFileDialog.FilterIndex - 1];
                    }
                }
                    
                return fileName;
            }
            return null;
        }

        /// <summary>
        /// Starts in the process's current working directory.
        /// </summary>
        public string OpenFolderDialog()
        {
            return OpenFolderDialog(Environment.CurrentDirectory);
        }

        public string OpenFolderDialog(string initialDirecotry)
        {
            // With IsFolderPicker set, FileName holds the chosen folder's path.
            var commonOpenDialog = new CommonOpenFileDialog {IsFolderPicker = true}; 
            commonOpenDialog.InitialDirectory = initialDirecotry;
            commonOpenDialog.AddToMostRecentlyUsedList = false;
            commonOpenDialog.AllowNonFileSystemItems = false;
            commonOpenDialog.DefaultDirectory = initialDirecotry;
            commonOpenDialog.EnsureFileExists = true;
            commonOpenDialog.EnsurePathExists = true;
            commonOpenDialog.EnsureReadOnly = false;
            commonOpenDialog.EnsureValidNames = true;
            commonOpenDialog.Multiselect = false;
            commonOpenDialog.ShowPlacesList = true;

            // Any result other than Ok, such as Cancel, returns null.
            if (commonOpenDialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                return commonOpenDialog.FileName;
            }

            return null;
        }
    }
}
