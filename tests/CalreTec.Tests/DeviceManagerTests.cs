using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader;
using CalreTec.FirmwareUpgrader.Actions;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Devices;
using CalreTec.FirmwareUpgrader.Devices.AiODevices;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.FirmwareUpgrader.Factory;
using CalreTec.FirmwareUpgrader.Manager;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.FirmwareUpgrader.Types.Device;
using CalreTec.IO.Ports;
using CalreTec.Platforms;
using CalreTec.Platforms.Device;
using CalreTec.Threading;
using CalreTec.Types.Application;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;
using static CalreTec.FirmwareUpgrader.Types.MemoryMappingElement;

namespace CalreTec.Tests
{
    /// <summary>
    /// ProgramConfiguration.ConfigurationFilePath is process-wide, so these tests share a collection
    /// with the other configuration tests.
    /// </summary>
    [Collection(nameof(ProgramConfiguration))]
    public class DeviceManagerTests : IDisposable
    {
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        static DeviceManagerTests()
        {
            // As ViewModelLocator.Initialize does, so that configurations can hold the device actions.
            ProgramConfiguration.ActionFactory.AddCatalog(typeof(DeleteFileAction).Assembly);
        }

        public void Dispose()
        {
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Stands for the device behind a composite device; it only holds its information.
        /// </summary>
        private class TestDevice : IDevice
        {
            public TestDevice(IDeviceInformation information) => DeviceInformation = information;
            /// <summary>
            /// The accessors drop every handler, so subscribers are never notified.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public ISPPort Port { get; set; }
            public IDeviceInformation DeviceInformation { get; }
            public LicenseInfo DeviceLicense => null;
            public DeviceStatusInfo DeviceStatus => null;
            public Exception LastError { get; set; }
            public bool IsOpen { get; private set; }
            public bool InProcess => false;
            public ArgumentsActionBase CurrentAction => null;
            public bool IsDeviceSupportsLicense => false;
            public bool IsDeviceSupportsStatus => false;
            public Dictionary<MemoryMappingRecordElement, DeviceMemoryRegistryRecord> MemoryMapRecords { get; set; }
            /// <summary>
            /// Sets IsOpen inside the call, so the returned task is already complete with the new
            /// state.
            /// </summary>
            public Task Open() => Task.FromResult(IsOpen = true);
            public Task Close() => Task.FromResult(IsOpen = false);
            public Task RefreshDeviceInformation(CancellationToken token) => Task.CompletedTask;
            public Task GetDeviceLicense(CancellationToken token) => Task.CompletedTask;
            public Task GetDeviceStatus(CancellationToken token) => Task.CompletedTask;
            public Task UpdateDeviceLicense(LicenseInfo licenseInfo, CancellationToken token) => Task.CompletedTask;
            public Task GetDeviceMemoryMappingTable(CancellationToken token) => Task.CompletedTask;
        }

        /// <summary>
        /// The manager's constructor starts a WMI watcher, which runs on Windows only; the test makes
        /// the object without it to reach the device count rule.
        /// </summary>
        private class CountingManager : CfuDeviceManagerProfessional
        {
            /// <summary>
            /// Passes null for all seven dependencies. The test never runs this constructor; it
            /// builds the object with GetUninitializedObject.
            /// </summary>
            private CountingManager() : base(null, null, null, null, null, null, null)
            {
            }

            /// <summary>
            /// Exposes the protected GetDeviceCountForProgram, the serial numbers that programming
            /// would take.
            /// </summary>
            public IEnumerable<string> SerialsForProgram => GetDeviceCountForProgram();
        }

        /// <summary>A manager with no devices whose programming ends at once.</summary>
        private class IdleManager : ICfuDeviceManager<CfuDeviceManagerProfessional>
        {
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public event PropertyChangingEventHandler PropertyChanging { add { } remove { } }
            public ObservableCollection<AiODeviceBase> AiODevices { get; } = new ObservableCollection<AiODeviceBase>();
            public ObservableCollection<CompositeDevice> Devices { get; } = new ObservableCollection<CompositeDevice>();
            public ObservableCollection<CfuDeviceBase> CfuDevices { get; } = new ObservableCollection<CfuDeviceBase>();
            public bool IsInitialized => true;
            public int Progress => 0;
            public bool InProcess => false;
            public IProgramConfiguration Configuration { get; set; }
            public Task Initialize() => Task.CompletedTask;
            /// <summary>
            /// Returns a completed task holding a null result, with no device programmed.
            /// </summary>
            public Task<ProgramResult> ProgramAsync(CancellationToken token) => Task.FromResult<ProgramResult>(null);
            public void Dispose() { }
        }

        /// <summary>Raises ProgressChanged on the reporting thread.</summary>
        private class InlineProgress<T> : ICProgress<T>
        {
            public event EventHandler<T> ProgressChanged;
            /// <summary>
            /// Invokes handlers synchronously, so a handler's exception reaches the caller of
            /// Report.
            /// </summary>
            public void Report(T value) => ProgressChanged?.Invoke(this, value);
        }

        /// <summary>
        /// Firmware and serial number are the only information the device gets. Callers leave the
        /// default serial when one device is enough.
        /// </summary>
        private static CompositeDevice NewCompositeDevice(CalreTecFirmware.FirmwareType firmware, string serialNumber = "100000000000001")
        {
            var information = new DeviceInformation();
            information.SetFirmware(firmware);
            information.SetSerialNumber(serialNumber);
            return new CompositeDevice(NullLogger<CompositeDevice>.Instance, new TestDevice(information));
        }

        private static ArgumentsActionBase NewAction<T>(string args) where T : ArgumentsActionBase, new()
        {
            return new T { Args = args };
        }

        private static ProgramElement NewElement(string name, params ArgumentsActionBase[] actions)
        {
            return new ProgramElement(null, new ObservableCollection<ArgumentsActionBase>(actions)) { Name = name };
        }

        [Fact]
        public async Task DeleteFileAndDeletePackageElementsDeleteWhatTheyName()
        {
            // The package folder that DeletePackage names from its type and version; the configuration is kept elsewhere.
            var appData = Environment.GetEnvironmentVariable("appdata");
            // Points %appdata% at the test folder, so both the path below and the package path
            // that DeletePackage builds fall inside _dir.
            Environment.SetEnvironmentVariable("appdata", _dir);
            var package = Directory.CreateDirectory(Path.Combine(Environment.ExpandEnvironmentVariables(@"%appdata%\CALRETEC Medical\CALRETEC Firmware Updater\Firmware"), "MTX_1.0.0.0")).FullName;
            var file = Path.Combine(_dir, "old.bin");
            File.WriteAllText(file, "old");
            var configurationFile = Path.Combine(Directory.CreateDirectory(Path.Combine(_dir, "Configurations")).FullName, "CFU.cfu");
            var configuration = new ProgramConfiguration();
            configuration.ProgramElements.Add(NewElement("Delete old file", NewAction<DeleteFileAction>($"--fP {file}")));
            configuration.ProgramElements.Add(NewElement("Delete package", NewAction<DeletePackage>("--fT MTX --fV 1.0.0.0")));
            configuration.Save(configurationFile);

            // The configuration is saved and loaded back, so both actions must survive
            // serialization before they run.
            var loaded = new ProgramConfigurationFactory(NullLoggerFactory.Instance).Load(configurationFile);
            var device = NewCompositeDevice(CalreTecFirmware.FirmwareType.MTX);
            await device.Open();
            // The device is opened first, as every programming test here does before ProgramAsync.
            await device.ProgramAsync(loaded, CancellationToken.None);
            Environment.SetEnvironmentVariable("appdata", appData);

            Assert.False(File.Exists(file));
            Assert.False(Directory.Exists(package));
            // Deleting the package must leave the configuration file in its Configurations folder
            // alone.
            Assert.True(File.Exists(configurationFile));
        }

        [Fact]
        public void DeviceCountLimitsTheDevicesTakenForProgram()
        {
            // Creates the manager without running any constructor, so the WMI watcher never starts
            // and every field begins at its default.
            var manager = (CountingManager)RuntimeHelpers.GetUninitializedObject(typeof(CountingManager));
            // Keeps a finalizer, if the type has one, from running on an object whose constructor
            // never ran.
            GC.SuppressFinalize(manager);
            // Devices has no setter to call, so the test fills the property's backing field by its
            // reflected name with three devices in serial order.
            typeof(CfuDeviceManagerBase).GetField("<Devices>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(manager, new ObservableCollection<CompositeDevice>(new[] { "100000000000001", "100000000000002", "100000000000003" }
                    .Select(serialNumber => NewCompositeDevice(CalreTecFirmware.FirmwareType.MTX, serialNumber))));
            var configuration = new ProgramConfiguration();
            configuration.ProgramElements.Add(NewElement("Program"));
            manager.Configuration = configuration;

            // With no DeviceCountAction in the configuration, all three devices are taken in
            // order.
            Assert.Equal(new[] { "100000000000001", "100000000000002", "100000000000003" }, manager.SerialsForProgram);

            configuration.ProgramElements.Add(NewElement("Count", NewAction<DeviceCountAction>("--maxCount 2")));

            // Adding a DeviceCountAction with --maxCount 2 cuts the list to the first two serials.
            Assert.Equal(new[] { "100000000000001", "100000000000002" }, manager.SerialsForProgram);
        }

        [Theory]
        [InlineData(CalreTecFirmware.FirmwareType.CGM, "AoControl")]
        [InlineData(CalreTecFirmware.FirmwareType.AoControlProgrammer, "Bad configuration. Wrong firmware type.")]
        public async Task AConfigurationThatDoesNotFitTheDeviceIsRefused(CalreTecFirmware.FirmwareType deviceFirmware, string error)
        {
            var configuration = new ProgramConfiguration();
            // The element names firmware type AoControl, which must clash with both device
            // firmwares in the cases above.
            configuration.ProgramElements.Add(NewElement("Package Version", NewAction<UpdateDeviceInformation>("--fT AoControl --fV 2.0.0.0 --ddV 1.0.0.0")));
            var device = NewCompositeDevice(deviceFirmware);
            await device.Open();

            var refused = await Assert.ThrowsAsync<WrongConfiguration>(() => device.ProgramAsync(configuration, CancellationToken.None));

            // The error text carries a trailing period. A CGM device gets "AoControl.", and an
            // AoControlProgrammer device gets "Bad configuration. Wrong firmware type.".
            Assert.Equal(error + ".", refused.Error);
            // A refused configuration leaves no current program element on the device.
            Assert.Null(device.CurrentProgramElement);
        }

        [Fact]
        public async Task AnItemProgressReportsAgainAfterProgrammingFinished()
        {
            var configurationFile = Path.Combine(_dir, "CFU.cfu");
            // An empty configuration is saved so the programmer has a real file to load.
            new ProgramConfiguration().Save(configurationFile);
            var programmer = new CfuProgrammer(NullLogger<CfuDeviceManagerProfessional>.Instance, new IdleManager(), new ProgramConfigurationFactory(NullLoggerFactory.Instance));
            var itemProgress = new InlineProgress<KeyValuePair<string, Tuple<string, int>>>();

            await programmer.ProgramAsync(configurationFile, itemProgress, null, CancellationToken.None);

            // Record.Exception returns null when the call throws nothing. A report after
            // programming finished must pass through any handler still attached without failing.
            Assert.Null(Record.Exception(() => itemProgress.Report(new KeyValuePair<string, Tuple<string, int>>("100000000000001", Tuple.Create("NoName", 100)))));
        }

        [Fact]
        public void AMissingOrUnreadableLicenceGivesNoRegistrationsAndTheManagerRefuses()
        {
            var unreadable = Path.Combine(_dir, "license.lic");
            // 64 bytes counting up from 0, a file that exists but cannot be read as a licence.
            File.WriteAllBytes(unreadable, Enumerable.Range(0, 64).Select(i => (byte)i).ToArray());

            foreach (var licence in new[] { new MonitoringClassesFromLicense(Path.Combine(_dir, "missing.lic")), new MonitoringClassesFromLicense(unreadable) })
            {
                Assert.Empty(licence.Classes);
                // Either licence yields no classes and an expiration time already past.
                Assert.True(licence.ExpirationDate < DateTime.UtcNow);

                var loggerFactory = NullLoggerFactory.Instance;
                // The manager constructor must throw when given a licence without registrations.
                var refused = Assert.ThrowsAny<Exception>(() => new CfuDeviceManagerProfessional(NullLogger<CfuDeviceManagerProfessional>.Instance,
                    new ApplicationInformation("MeldeDex", "1"), new ProgramConfiguration(), new ProgramConfigurationFactory(loggerFactory),
                    new DevicesFactory(loggerFactory, new SPPortFactory(loggerFactory, new PortFactory(loggerFactory))),
                    new CompositeDeviceBuilder(loggerFactory), licence));
                // The exception is matched by its type name only.
                Assert.Equal("CalreTecLicenseException", refused.GetType().Name);
            }
        }
    }
}
