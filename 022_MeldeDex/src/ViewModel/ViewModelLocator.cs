/*
 * Builds the dependency injection container and hands out view models for bindings. Edition and
 * FirmwarePackageLocation must be set before Initialize runs. Initialize must finish before any
 * instance property is read, because Main resolves from the static ServiceProvider that it builds.
 * Initialize registers logging, configuration, two WCF clients over one binding, device factories
 * and view models, and adds the loaded CalreTec assemblies to the catalogs. It then builds the
 * provider, configures Serilog and initializes the device manager. Main is a singleton, and the
 * other view models are reached through it.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using MeldeDex.Properties;
using CalreTec.Dictionary;
using CalreTec.FirmwareUpgrader;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Types;
using MeldeDex.References;
using MeldeDex.Logging;
using MeldeDex.Types;
using CalreTec.ApplicationInfo;
using CalreTec.FirmwareUpgrader.Factory;
using CalreTec.FirmwareUpgrader.Manager;
using CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater;
using CalreTec.FirmwareUpgrader.WCF.IRegionServices;
using CalreTec.FirmwareUpgrader.WCF.IUpdater;
using CalreTec.Types.Application;
using CalreTec.Types.Authentication;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Serilog;
using ApplicationInformation = CalreTec.Types.Application.ApplicationInformation;
using RequestAuthentication = CalreTec.Types.Authentication.RequestAuthentication;

namespace MeldeDex.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Chooses which MainViewModelBase implementation RegisterMainViewModel registers. Any
        /// value other than Professional, Manufacturer or Home makes Initialize throw
        /// NotSupportedException.
        /// </summary>
        public static ApplicationEdition Edition;
        public static ApplicationInformation ApplicationInfo = new ApplicationInformation(Settings.Default.ApplicationName, null);
            

        /// <summary>
        /// Read when IFirmwarePackageLocation is first resolved, not when it is registered, so a
        /// change made after Initialize but before that first resolve still takes effect.
        /// </summary>
        public static string FirmwarePackageLocation;


        private volatile DummyForMissingReferences dummyForMissingReferences = new DummyForMissingReferences();

        private CalreTec.WPF.IDialogService _dialogServices;

        public CalreTec.WPF.IDialogService DialogServices
        {
            get => _dialogServices;
            set
            {
                // Assigning the same reference again returns early and skips pushing it to the
                // view models.
                if (_dialogServices == value)
                    return;
                _dialogServices = value;
                // Main, ProgramConfiguration and FirmwareUpdater all resolve through
                // ServiceProvider, so this setter works only after Initialize has built it.
                Main.DialogServices = _dialogServices;
                ProgramConfiguration.DialogServices = _dialogServices;
                FirmwareUpdater.DialogServices = _dialogServices;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            
        }

        public static IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// Gets the Main property.
        /// </summary>
        public MainViewModelBase Main => ServiceProvider.GetService<MainViewModelBase>();


        public ICfuDeviceManagerViewModel CfuDeviceManager => Main.CfuDeviceManager;

        public ProgramConfigurationViewModel ProgramConfiguration => Main.ProgramConfiguration;

        public FirmwareUpdaterViewModel FirmwareUpdater => Main.FirmwareUpdater;

        public async Task Initialize()
        {
            var services = new ServiceCollection();
            
            services.AddSingleton<ILoggerFactory, LoggerFactory>();
            // Open generic registration: ILogger<T> for any T is served by Logger<T> over the
            // single LoggerFactory.
            services.AddSingleton(typeof(ILogger<>), typeof(Logger<>));

            services.AddSingleton<IApplicationInformation>(provider => ApplicationInfo);

            services.AddSingleton<IRequestAuthentication, RequestAuthentication>();

            services.AddSingleton<IFirmwarePackageLocation>(provider => new FirmwarePackageLocation(FirmwarePackageLocation));

            services.AddSingleton<IProgramConfiguration, ProgramConfiguration>();
            services.AddSingleton<IProgramConfigurationFactory, ProgramConfigurationFactory>();

            // One binding instance is shared by both clients. Streamed transfer lets package
            // downloads flow without buffering the whole message; 67108864 bytes is 64 × 1024 ×
            // 1024.
            // The service's address is a setting; its default points at this machine (the stand-in service).
            var serviceAddress = new Uri(Settings.Default.FirmwareServiceAddress);
            // An https address selects transport security; any other scheme sends without it.
            var binding = new BasicHttpBinding(serviceAddress.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
            {
                TransferMode = TransferMode.Streamed,
                Name = "HttpStreaming",
                MaxReceivedMessageSize = 67108864, // 64 MB
                ReceiveTimeout = TimeSpan.FromSeconds(30),
                SendTimeout = TimeSpan.FromSeconds(30),
                OpenTimeout = TimeSpan.FromSeconds(30),
                CloseTimeout = TimeSpan.FromSeconds(30)
            };

            // The relative name is resolved against the base address. A base path ending in a
            // slash keeps its last segment; one without the slash has that segment replaced.
            var endpointFirmware = new EndpointAddress(new Uri(serviceAddress, "IFirmwareUpdater.svc"));
            var updaterClient = new FirmwareUpdaterClient(binding, endpointFirmware);

            var endpointRegion = new EndpointAddress(new Uri(serviceAddress, "IRegionServices.svc"));
            var regionClient =  new RegionServicesClient(binding, endpointRegion);

            // Each lambda returns the instance created above, so every resolve of a client type
            // yields that one object.
            services.AddSingleton(provider => updaterClient);
            services.AddSingleton(provider => regionClient);

            services.AddSingleton<IUpdaterModel, UpdaterModel>();
            services.AddSingleton<IPortFactory, PortFactory>();
            services.AddSingleton<ISPPortFactory, SPPortFactory>();
            services.AddSingleton<IDevicesFactory, DevicesFactory>();
            services.AddSingleton<ICompositeDeviceBuilder, CompositeDeviceBuilder>();

            services.AddSingleton<ICfuDeviceManagerFactory, CfuDeviceManagerFactory>();
            services.AddSingleton(typeof(ICfuDeviceManager<>), typeof(CfuDeviceManager<>));

            // Only assemblies already loaded into the AppDomain at this point are scanned; one
            // loaded later is not added to the catalogs.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.FullName.StartsWith("CalreTec"));
            foreach (var assembly in assemblies)
            {
                // Assemblies whose manifest module name is a key in the ignore map are skipped
                // before either catalog sees them.
                if (IgnoredAssembliesTypesMap.IgnoredAssembliesTypesDict.ContainsKey(assembly.ManifestModule.Name))
                    continue;
                CalreTec.FirmwareUpgrader.ProgramConfiguration.KnownTypes.AddCatalog(assembly);
                CalreTec.FirmwareUpgrader.ProgramConfiguration.ActionFactory.AddCatalog(assembly);
            }

            // The package folder from settings goes to the static ProgramConfiguration, separately
            // from the FirmwarePackageLocation field used for the injected service.
            CalreTec.FirmwareUpgrader.ProgramConfiguration.FirmwarePackagesLocation = Settings.Default.FIRMWARE_PACKAGES_LOCATION;

            // The license setting is combined with the application's base directory, so a relative
            // name resolves next to the executable while an absolute one is used unchanged.
            services.AddSingleton<IMonitoringClassesFromLicense>(provider =>
                new MonitoringClassesFromLicense(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Settings.Default.License)));
            
            services.AddSingleton<FirmwareUpdaterViewModel>();
            services.AddSingleton<ProgramConfigurationViewModel>();
            services.AddSingleton(typeof(ICfuDeviceManagerViewModel<>), typeof(CfuDeviceManagerViewModel<>));
            RegisterMainViewModel(Edition, services);

            ServiceProvider = services.BuildServiceProvider();
            LoadLogSettings();
            // Reading Main here creates the main view model and its dependencies for the first
            // time, and the device manager's model is initialized before Initialize returns.
            await Main.CfuDeviceManager.Model.Initialize();
            var loggerFactory = ServiceProvider.GetRequiredService<ILoggerFactory>();

            // Until these providers are added the factory has none, so ILogger<T> messages written
            // during the earlier steps reach neither Serilog nor the debug output; the logger
            // created at the end is not kept.
            loggerFactory
                .AddSerilog()
                .AddDebug(LogLevel.Trace)
                .CreateLogger<ViewModelLocator>();
        }

        /// <summary>
        /// Registers exactly one MainViewModelBase implementation for the edition, or throws before
        /// the provider is built.
        /// </summary>
        private void RegisterMainViewModel(ApplicationEdition edition, IServiceCollection services)
        {
            if (edition == ApplicationEdition.Professional)
                services.AddSingleton<MainViewModelBase, MainViewModel_Professional>();
            else if (edition == ApplicationEdition.Manufacturer)
                services.AddSingleton<MainViewModelBase, MainViewModelManufacturer>();
            else if (edition == ApplicationEdition.Home)
                services.AddSingleton<MainViewModelBase, MainViewModel_Home>();
            else
                throw new NotSupportedException("Not support application edition");
        }

        /// <summary>
        /// Cleans up all the resources.
        /// </summary>
        public static void Cleanup()
        {
        }

        private void LoadLogSettings()
        {
            // The switch is created at Information and then set to Debug. It filters the file
            // sink, and the Seq sink's controlLevelSwitch lets the Seq server change its level,
            // which then also applies to the file sink because both share this instance.
            var levelSwitch = new Serilog.Core.LoggingLevelSwitch(Serilog.Events.LogEventLevel.Information)
            {
                //the miniumin level 
                MinimumLevel = Serilog.Events.LogEventLevel.Debug
            };
            const string editionAbbreviation = "Home";
            // User is read from the userMail setting for every event, so a change to it shows in
            // later lines. The relative file path resolves against the current directory, and each
            // day's file gets a date stamp before the extension. Files also roll at 10485760 bytes
            // (10 × 1024 × 1024), and 30 are kept. Seq receives compact batches of up to 1000
            // events, each body at most 262144 bytes (256 × 1024).
            Log.Logger = new LoggerConfiguration()
                .WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
                .Enrich.FromLogContext()
                .Enrich.WithThreadId()
                .Enrich.WithMethod()
                .Enrich.WithProperty("Edition", editionAbbreviation)
                .Enrich.WithProperty("Application", "CFU")
                .Enrich.WithDynamicProperty("User", () => Settings.Default.userMail)
                .WriteTo.Console(outputTemplate:
                    "Program Name: {Application}:{Edition}, Machine Name: {MachineName}, User Name{User}, Thread ID: {ThreadId} - {Timestamp:HH:mm:ss.fff zzz} [{Level}] ({SourceContext}.{Method}) {ActionName}{RequestPath} {Message:lj}{NewLine}{Exception}")
                .WriteTo.File("Log\\app_.log",
                    outputTemplate:
                    "Program Name: {Application}:{Edition}, Machine Name: {MachineName}, User Name{User}, Thread ID: {ThreadId} - {Timestamp:HH:mm:ss.fff zzz} [{Level}] ({SourceContext}.{Method}) {ActionName}{RequestPath} {Message:lj}{NewLine}{Exception}",
                    fileSizeLimitBytes: 10485760,
                    levelSwitch: levelSwitch,
                    flushToDiskInterval: TimeSpan.FromDays(1),
                    rollingInterval: RollingInterval.Day,
                    rollOnFileSizeLimit: true,
                    retainedFileCountLimit: 30)
                .WriteTo.Seq(Settings.Default.LogServerAddress,
                    batchPostingLimit: 1000,
                    controlLevelSwitch: levelSwitch,
                    apiKey: "<SEQ_API_KEY>",
                    eventBodyLimitBytes: 262144,
                    compact: true)
                .CreateLogger();
        }


    }
}
