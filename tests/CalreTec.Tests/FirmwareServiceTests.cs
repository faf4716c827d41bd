/*
 * Tests the updater model's calls against a local firmware-update service. The fixture starts a
 * SOAP host on a free loopback port, backed by the storage emulator, and every test signs in a
 * fresh random user through clients built like the program's. The tests then read the service's
 * collections of devices, downloads and support requests to check what arrived. Within a test the
 * order matters: RegisterUser, SetAuthentication and RegisterApplicationInstance come first, as
 * SignedInModel does them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Extensions;
using CalreTec.FirmwareUpgrader;
using CalreTec.FirmwareUpgrader.Types.Device;
using CalreTec.FirmwareUpgrader.Types.Firmware;
using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;
using CalreTec.FirmwareUpgrader.WCF.IUpdater;
using CalreTec.Platforms.Device;
using CalreTec.Types.Application;
using CalreTec.Types.Authentication;
using CalreTec.Types.General;
using CalreTec.Types.System;
using FirmwareUpdateService;
using MeldeDex.Actions;
using MeldeDex.Types;
using MeldeDex.ViewModel;
using Xunit;
using FirmwareUpdater = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.FirmwareUpdater;
using FirmwareUpdaterClient = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.FirmwareUpdaterClient;
using RegionServicesClient = CalreTec.FirmwareUpgrader.WCF.IRegionServices.RegionServicesClient;

namespace CalreTec.Tests
{
    /// <summary>The stand-in firmware-update service on a free port of 127.0.0.1, and Azurite if .ci/run has not started it.</summary>
    public sealed class FirmwareServiceFixture : IDisposable
    {
        /// <summary>
        /// May be null, hence the ?. in Dispose; Kill(true) ends the whole process tree.
        /// </summary>
        private readonly Process _azurite = Azurite.EnsureRunning();
        public readonly FirmwareUpdaterService Service = new FirmwareUpdaterService(Azurite.ConnectionString);
        public readonly SoapHost Host;

        public FirmwareServiceFixture()
        {
            // Port 0 lets the OS pick a free port; the listener stops right away so the host can
            // bind that port number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The service URL ends in IFirmwareUpdater.svc; the region client's address is derived
            // from it.
            Host = new SoapHost(typeof(FirmwareUpdater), Service, new Uri($"http://127.0.0.1:{port}/IFirmwareUpdater.svc"));
        }

        public void Dispose()
        {
            // The host is disposed before the emulator process is killed.
            Host.Dispose();
            _azurite?.Kill(true);
        }
    }

    public class FirmwareServiceTests : IClassFixture<FirmwareServiceFixture>
    {
        private readonly FirmwareServiceFixture _server;

        public FirmwareServiceTests(FirmwareServiceFixture server)
        {
            _server = server;
        }

        // Built as ViewModelLocator builds it, with plain-HTTP clients addressed to the stand-in.
        private UpdaterModel NewModel()
        {
            // 30-second limits on every phase, and the same streamed size limit as the programming
            // tests.
            var binding = new BasicHttpBinding
            {
                TransferMode = TransferMode.Streamed,
                Name = "HttpStreaming",
                MaxReceivedMessageSize = 67108864,
                ReceiveTimeout = TimeSpan.FromSeconds(30),
                SendTimeout = TimeSpan.FromSeconds(30),
                OpenTimeout = TimeSpan.FromSeconds(30),
                CloseTimeout = TimeSpan.FromSeconds(30)
            };
            var updaterClient = new FirmwareUpdaterClient(binding, new EndpointAddress(_server.Host.Address));
            var regionClient = new RegionServicesClient(binding, new EndpointAddress(new Uri(_server.Host.Address, "IRegionServices.svc")));
            // Starts with an empty RequestAuthentication; SignedInModel replaces it after
            // registration.
            return new UpdaterModel(new ApplicationInformation("MeldeDex", null), null, updaterClient, regionClient, new RequestAuthentication());
        }

        // A new user, registered and signed in on a registered application instance, with the password
        // "secret-1" encrypted as the program's dialogs send it.
        internal async Task<(UpdaterModel Model, RegistrationForm Form)> SignedInModel()
        {
            var model = NewModel();
            // An 8-hex-digit random suffix keeps tests that share one fixture from registering the
            // same user name.
            var name = "user" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var form = new RegistrationForm(name, MeldeDex.Helper.EncryptPassword("secret-1".ConvertToSecureString()), "Ada", null, "Lovelace", 5551234, name + "@example.org", null);
            await model.RegisterUser(form);
            // The registered name and encrypted password become the credentials before the
            // application instance is registered.
            model.SetAuthentication(new RequestAuthentication { UserName = name, Password = form.Password });
            await model.RegisterApplicationInstance();
            return (model, form);
        }

        private static DeviceInformation NewDevice(ushort firmwareId)
        {
            // 15 hex characters of a GUID give each device its own serial across tests.
            return new DeviceInformation { SerialNumber = Guid.NewGuid().ToString("N").Substring(0, 15), ModelDisplayName = "AiO", FirmwareDisplayName = "AiO Standard", FirmwareId = firmwareId, FirmwareVersion = "1.0.0.0" };
        }

        [Fact]
        public async Task UpdateUserDetails_ChangesTheDetailsSignInReturns()
        {
            var (model, form) = await SignedInModel();
            // Only the last name changes; the rest of the form goes out as registered.
            form.LastName = "Byron";

            await model.UpdateUserDetails(form);

            // Signing in again returns the stored details, so the new last name shows the update
            // reached the server.
            Assert.Equal("Byron", (await model.SignIn(new SignInDetails(form.Username, form.Password))).LastName);
        }

        [Fact]
        public async Task RegisterDevice_OnceOnly_AndItsStatusReachesTheServer()
        {
            var (model, _) = await SignedInModel();
            var device = NewDevice(0x1001);

            // The first registration must return a nonzero id.
            Assert.NotEqual(0, await model.RegisterDevice(device));
            await model.UpdateDeviceStatus(device.SerialNumber, new DeviceStatusInfo { CurrentMeasurementsCount = 42 });

            Assert.True(await model.IsDeviceRegistered(device));
            Assert.Equal(42u, _server.Service.Devices[device.SerialNumber].Status.CurrentMeasurementsCount);
            // Registering the same serial a second time throws.
            await Assert.ThrowsAsync<Exception>(() => model.RegisterDevice(device));
        }

        [Fact]
        public async Task GetLatestFirmwareVersionInfo_IsTheHighestVersionOfTheDevicesFirmware()
        {
            var (model, _) = await SignedInModel();
            // The two 0x7001 versions are compared as Version objects, so 1.10 beats 1.9 (10 > 9),
            // although as text "1.9" sorts after "1.10"; the 2.0 of 0x7002 belongs to another
            // firmware and must not win.
            _server.Service.AddFirmwareVersion("AiO", 0x7001, new Version(1, 10, 0, 0), "{}", new byte[] { 1 });
            _server.Service.AddFirmwareVersion("AiO", 0x7001, new Version(1, 9, 0, 0), "{}", new byte[] { 2 });
            _server.Service.AddFirmwareVersion("AiO", 0x7002, new Version(2, 0, 0, 0), "{}", new byte[] { 3 });

            var latest = await model.GetLatestFirmwareVersionInfoAsync(NewDevice(0x7001));

            Assert.Equal(new Version(1, 10, 0, 0), latest.Version);
        }

        // The two actions wired as FirmwareUpdaterViewModel.BuildProgramConfigurationWithDownload wires them.
        [Fact]
        public async Task FirmwareUpdaterAction_ExtractsThePackageFromTheBlobStore_AndTheReportMarksItRead()
        {
            var (model, _) = await SignedInModel();
            var device = NewDevice(0x7003);
            // The package again nests CFU.cfu inside Components.zip, this time under AiO\.
            var cfu = new MemoryStream(Encoding.ASCII.GetBytes("element list"));
            var components = CfuPackageCreator.CreateToMemoryStream(new[] { new KeyValuePair<Stream, string>(cfu, "CFU.cfu") });
            var package = CfuPackageCreator.CreateToMemoryStream(new[] { new KeyValuePair<Stream, string>(components, "AiO\\Components.zip") });
            _server.Service.AddFirmwareVersion("AiO", 0x7003, new Version(3, 1, 0, 0), "{}", package.ToArray());
            var version = await model.GetLatestFirmwareVersionInfoAsync(device);
            var saveLocation = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Firmware");
            var viewModel = new FirmwareUpdaterViewModel(model, new FirmwarePackageLocation(saveLocation), new ApplicationInformation("MeldeDex", "1"), null) { DeviceInfo = device };
            var downloadId = 0;
            // The actions find their collaborators by these keys; the ReferenceVariable getter and
            // setter let an action write the download id back into the local downloadId.
            var injected = new Dictionary<string, object>
            {
                ["FirmwareUpdaterViewModel"] = viewModel,
                ["PackageSaveLocation"] = saveLocation,
                ["UniqueDownloadPackageIdentifier"] = new ReferenceVariable<int>(() => downloadId, i => downloadId = i)
            };

            // The first action downloads and extracts the package, then the second reports the
            // current version, which marks the download read.
            await new FirmwareUpdaterAction { ParallelyInjectedObjects = injected }.PerformAsync(version, CancellationToken.None);
            await new UpdateCurrentVersionToServerAction { ParallelyInjectedObjects = injected }.PerformAsync(version, CancellationToken.None);

            // 28675 is 0x7003 in decimal, so the extracted folder is named by the firmware id, an
            // underscore and the version.
            Assert.Equal("element list", File.ReadAllText(saveLocation + "\\28675_3.1.0.0\\CFU.cfu"));
            Assert.True(_server.Service.Downloads[downloadId].Read);
            await Assert.ThrowsAsync<ArgumentException>(() => model.FirmwareVersionPackageBeginRead(new FirmwareVersionInfo("AiO", "9.9.9.9", 0x7003), device));
        }

        [Fact]
        public async Task GetDeviceLicense_IsRefused()
        {
            var (model, _) = await SignedInModel();

            // The service answers the licence request with a SOAP fault.
            await Assert.ThrowsAsync<FaultException>(() => model.GetDeviceLicense(NewDevice(0x1001), null));
        }

        [Fact]
        public async Task SendSupportRequest_KeepsTheMessage()
        {
            var (model, form) = await SignedInModel();
            var request = new SupportRequestForm(form, NewDevice(0x1001), new ApplicationInformation("MeldeDex", "1"), new SystemInformation(), "It does not start.");

            // The returned number is one-based: entry number - 1 in SupportRequests holds the
            // message.
            var number = await model.SendSupportRequest(request);

            Assert.Equal("It does not start.", _server.Service.SupportRequests[number - 1].Message);
        }
    }
}
