/*
 * Runs real programming configurations on two simulated CFU devices through the same service graph
 * the program builds, including the firmware service clients and a package folder for each test.
 * One test registers a user, publishes a firmware package to the service fixture and lets the
 * updater view model build a download configuration. It then checks that both devices end on the
 * new version. The others build a reset the way the editor does and check an action's argument
 * validation. Program opens, programs and closes each device in turn, each with its own copy of
 * the configuration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.Extensions;
using CalreTec.FirmwareUpgrader;
using CalreTec.FirmwareUpgrader.Actions;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Devices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.FirmwareUpgrader.Factory;
using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;
using CalreTec.FirmwareUpgrader.WCF.IUpdater;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.Platforms;
using CalreTec.TIBootAndFlash;
using CalreTec.Types.Application;
using CalreTec.Types.Authentication;
using MeldeDex.Types;
using MeldeDex.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MvvmValidation;
using SimulatedDevices;
using Xunit;
using FirmwareUpdaterClient = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.FirmwareUpdaterClient;
using RegionServicesClient = CalreTec.FirmwareUpgrader.WCF.IRegionServices.RegionServicesClient;

namespace CalreTec.Tests
{
    /// <summary>
    /// Programming through the device manager's per-device path on two simulated CFU devices, with the
    /// services as ViewModelLocator.Initialize registers them (the simulated IPortFactory, the stand-in
    /// service). The updater sets the process-wide configuration path, hence the collection.
    /// </summary>
    [Collection(nameof(ProgramConfiguration))]
    public class DeviceManagerProgrammingTests : IClassFixture<FirmwareServiceFixture>, IDisposable
    {
        /// <summary>
        /// A fresh temp folder for each test instance; it serves both as the registered package
        /// location and as ProgramConfiguration's static packages path.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// Both devices go into the simulated port factory registered below.
        /// </summary>
        private readonly SimulatedCfuDevice[] _devices = { NewDevice("SIM0101"), NewDevice("SIM0102") };
        private readonly FirmwareServiceFixture _server;
        private readonly IServiceProvider _services;

        public DeviceManagerProgrammingTests(FirmwareServiceFixture server)
        {
            _server = server;
            // Streamed HTTP with a large receive limit for the package transfers.
            var binding = new BasicHttpBinding { TransferMode = TransferMode.Streamed, MaxReceivedMessageSize = 67108864 };
            var services = new ServiceCollection();
            services.AddSingleton<ILoggerFactory, LoggerFactory>();
            services.AddSingleton(typeof(ILogger<>), typeof(Logger<>));
            services.AddSingleton<IApplicationInformation>(new ApplicationInformation("MeldeDex", null));
            services.AddSingleton<IRequestAuthentication, RequestAuthentication>();
            services.AddSingleton<IFirmwarePackageLocation>(new FirmwarePackageLocation(_dir));
            // A singleton, so the configuration a test fills is the same object every later
            // resolution of IProgramConfiguration returns.
            services.AddSingleton<IProgramConfiguration, ProgramConfiguration>();
            services.AddSingleton<IProgramConfigurationFactory, ProgramConfigurationFactory>();
            services.AddSingleton(new FirmwareUpdaterClient(binding, new EndpointAddress(server.Host.Address)));
            // Resolving against the updater URL replaces its last segment:
            // .../IFirmwareUpdater.svc becomes .../IRegionServices.svc.
            services.AddSingleton(new RegionServicesClient(binding, new EndpointAddress(new Uri(server.Host.Address, "IRegionServices.svc"))));
            services.AddSingleton<IUpdaterModel, UpdaterModel>();
            services.AddSingleton<IPortFactory>(new SimulatedPortFactory(_devices));
            services.AddSingleton<ISPPortFactory, SPPortFactory>();
            services.AddSingleton<IDevicesFactory, DevicesFactory>();
            services.AddSingleton<ICompositeDeviceBuilder, CompositeDeviceBuilder>();
            services.AddSingleton<FirmwareUpdaterViewModel>();
            _services = services.BuildServiceProvider();
            ProgramConfiguration.KnownTypes.AddCatalog(typeof(DeviceResetAction).Assembly);
            ProgramConfiguration.ActionFactory.AddCatalog(typeof(DeviceResetAction).Assembly);
            ProgramConfiguration.FirmwarePackagesLocation = _dir + "\\";
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        // Ids from the product tables: a CFU device (SP port) with CGM firmware.
        private static SimulatedCfuDevice NewDevice(string serialNumber)
        {
            // The product table's id for the WeightSmartScale CFU type becomes the USB product id,
            // written as four hex digits in the path.
            var cfuId = CalreTecCfu.GetAttribute(CalreTecCfu.CfuType.WeightSmartScale).Id;
            // The device information pairs that CFU id with the CGM firmware id and reports
            // firmware version 1.0.0.0.
            return new SimulatedCfuDevice($@"\\?\usb#vid_2395&pid_{cfuId:x4}#{serialNumber}#{{52023ac2-479c-4033-be96-83adb0fa108c}}",
                new DeviceInformationResponse(serialNumber, 1, "1.0.0.0", cfuId, "1.0.0.0", CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.CGM).Id, "1.0.0.0", "1.0.0.0", "1.0.0.0"),
                new SimulatedCfuDevice.Memory(MemoryType.InternalFlash, 0, 0x200000, 0x1000));
        }

        /// <summary>
        /// Each device programmed as the manager's ProgramDevice does: open, a per-device copy of the
        /// manager's configuration, close. Home holds one device at a time, so they go one after another.
        /// </summary>
        private async Task Program(CompositeDevice[] composites, IProgramConfiguration configuration)
        {
            foreach (var composite in composites)
            {
                // Each device is opened, programmed and closed before the next one is opened.
                await composite.Open();
                // Each device gets a fresh clone from the configuration factory, not the shared
                // configuration object itself.
                await composite.ProgramAsync(_services.GetService<IProgramConfigurationFactory>().CloneForReadOnlyOperations(configuration), CancellationToken.None);
                await composite.Close();
            }
        }

        [Fact]
        public async Task HomeFirmwareUpdate_BringsBothDevicesToTheNewVersion_AndReportsTheDownloadRead()
        {
            var model = _services.GetService<IUpdaterModel>();
            var form = new RegistrationForm("home", MeldeDex.Helper.EncryptPassword("secret-1".ConvertToSecureString()), "Ada", null, "Lovelace", 5551234, "home@example.org", null);
            await model.RegisterUser(form);
            // Authenticates with the encrypted password taken from the form.
            model.SetAuthentication(new RequestAuthentication { UserName = "home", Password = form.Password });
            await model.RegisterApplicationInstance();
            var published = new ProgramConfiguration();
            // The published configuration has one element, which only updates the device
            // information to CGM 2.1.0.0.
            published.ProgramElements.Add(new ProgramElement { Name = "Update package version" });
            published.ProgramElements[0].Actions.Add(new UpdateDeviceInformation { Args = "--fT CGM --fV 2.1.0.0 --ddV 1.8.0.0" });
            published.Save(Path.Combine(_dir, "CFU.cfu"));
            var cfu = File.ReadAllText(Path.Combine(_dir, "CFU.cfu"));
            // The package nests two zips: CFU.cfu inside Components.zip, which sits under CGM\ in
            // the outer package.
            var components = CfuPackageCreator.CreateToMemoryStream(new[] { new KeyValuePair<Stream, string>(new MemoryStream(Encoding.UTF8.GetBytes(cfu)), "CFU.cfu") });
            var package = CfuPackageCreator.CreateToMemoryStream(new[] { new KeyValuePair<Stream, string>(components, "CGM\\Components.zip") });
            _server.Service.AddFirmwareVersion("CGM", CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.CGM).Id, new Version(2, 1, 0, 0), cfu, package.ToArray());

            // As MainViewModel_Home checks the first device and FirmwareUpdaterViewModel's command builds
            // the configuration; the main view model puts it in the manager's configuration.
            var viewModel = _services.GetService<FirmwareUpdaterViewModel>();
            // Returns composites for both simulated devices; only the first one's information
            // picks the version.
            var composites = await SimulatedDeviceTests.Arrive(_services, _devices);
            await viewModel.AssignDeviceInfoAsync(composites[0].Model.DeviceInformation);
            var configuration = _services.GetService<IProgramConfiguration>();
            // ReplaceThisLite fills the registered singleton with the configuration the view model
            // built; Program then clones it for each device.
            configuration.ReplaceThisLite(await viewModel.BuildProgramConfigurationWithDownload(viewModel.LatestVersion, viewModel.DeviceInfo));

            await Program(composites, configuration);

            // The new version is read back from each device's flash at the device information
            // address, not from the composite.
            Assert.All(_devices, device => Assert.Equal("2.1.0.0",
                ((DeviceInformationResponse)device.Serializer.Deserialize(device[MemoryType.InternalFlash].Data, SimulatedCfuDevice.DeviceInformationAddress)).FirmwareVersion));
            // The download the view model started must be marked read once the run ends.
            Assert.True(_server.Service.Downloads[viewModel.UniqueDownloadPackageIdentifier].Read);
        }

        [Fact]
        public async Task DeviceReset_AsTheEditorMakesIt_StartsTheApplication()
        {
            var configuration = _services.GetService<IProgramConfiguration>();
            // The reset action is looked up by its display name and created by its own factory
            // entry.
            configuration.ProgramElements.Add(new ProgramElement { Name = "Reset" });
            // What the editor's action list (ProgramActionConverter) gives for the name it shows.
            configuration.ProgramElements[0].Actions.Add(ProgramConfiguration.ActionFactory.AvailableActions.First(p => p.Metadata.Name == "Device Reset").NewActionObject());

            await Program(await SimulatedDeviceTests.Arrive(_services, _devices), configuration);

            Assert.All(_devices, device => Assert.Equal((0, (MemoryType)(-1)), (device.LastReset.Address, device.LastReset.Memory)));
        }

        [Fact]
        public async Task AiSLoadModuleGenerator_RefusesAMissingIniFile()
        {
            var generator = Path.Combine(_dir, "gen.exe");
            // An empty generator file exists, so the refusal can only come from the ini argument.
            File.WriteAllBytes(generator, new byte[0]);
            var action = new AiSLoadModuleGeneratorAction { Args = $"--exe {generator} --ini {Path.Combine(_dir, "missing.ini")}" };

            // in.bin does not exist either; the test expects the refusal to be about the ini file.
            var refused = await Assert.ThrowsAsync<ValidationException>(() => action.PerformAsync(Path.Combine(_dir, "in.bin"), CancellationToken.None));

            Assert.EndsWith("missing.ini doesn't exists", refused.Message);
        }
    }
}
