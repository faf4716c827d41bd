/*
 * Runs the firmware programming jobs end to end against two in-memory simulated CFU devices. The
 * constructor builds the service container around those devices and registers the action catalogs.
 * Each test writes input files into its own temporary directory, builds program elements with
 * Element and Action, and calls Program. Program passes the devices through Arrive (open, close,
 * build a composite), saves and reloads the job, and runs it on every composite in parallel. The
 * assertions then read the simulated flash directly, with ReadInformation decoding the device
 * information record.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader;
using CalreTec.FirmwareUpgrader.Actions;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Devices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.FirmwareUpgrader.Factory;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.IO.MemDotH;
using CalreTec.IO.Ports.SP.CommonStructs;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SimulatedDevices;
using Xunit;

namespace CalreTec.Tests
{
    internal static class SimulatedDeviceTestsSetup
    {
        /// <summary>
        /// CDeviceBase catalogs the CalreTec assemblies loaded when it is first used; here that is done before
        /// any test loads the WPF ones, which do not load on Linux.
        /// </summary>
        [ModuleInitializer]
        internal static void Initialize()
        {
            RuntimeHelpers.RunClassConstructor(typeof(CDeviceBase).TypeHandle);
        }
    }

    /// <summary>
    /// The program's jobs on two simulated CFU devices, through the services as ViewModelLocator.Initialize
    /// registers them, with the simulated devices' IPortFactory; the steps of the device manager are taken
    /// here, so the manager's licence check stays in force.
    /// </summary>
    public class SimulatedDeviceTests : IDisposable
    {
        /// <summary>
        /// Byte offset 0x20000 (131072) into InternalFlash; the 10000-byte file copied there ends
        /// well inside the 0x200000-byte memory that NewDevice gives each device.
        /// </summary>
        private const int FlashAddress = 0x00020000;
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets a fresh directory and
        /// fresh devices, and its job.xml and input files cannot collide with another test's.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        private readonly SimulatedCfuDevice[] _devices = { NewDevice("SIM0001"), NewDevice("SIM0002") };
        private readonly IServiceProvider _services;

        public SimulatedDeviceTests()
        {
            var services = new ServiceCollection();
            services.AddSingleton<ILoggerFactory, LoggerFactory>();
            services.AddSingleton(typeof(ILogger<>), typeof(Logger<>));
            services.AddSingleton<IProgramConfiguration, ProgramConfiguration>();
            services.AddSingleton<IProgramConfigurationFactory, ProgramConfigurationFactory>();
            // The port factory is given these same device instances, so writes made through the
            // services land in the memory that the assertions read from _devices.
            services.AddSingleton<IPortFactory>(new SimulatedPortFactory(_devices));
            services.AddSingleton<ISPPortFactory, SPPortFactory>();
            services.AddSingleton<IDevicesFactory, DevicesFactory>();
            services.AddSingleton<ICompositeDeviceBuilder, CompositeDeviceBuilder>();
            // The catalogs of the actions' assemblies (ViewModelLocator adds every loaded CalreTec assembly;
            // the WPF ones do not load here).
            foreach (var assembly in new[] { typeof(DevicesFactory).Assembly, typeof(MemCpyAction).Assembly })
            {
                // KnownTypes and ActionFactory are static, so these catalogs are shared by every
                // test in the process; without them the job file could not be loaded back with its
                // action types.
                ProgramConfiguration.KnownTypes.AddCatalog(assembly);
                ProgramConfiguration.ActionFactory.AddCatalog(assembly);
            }
            _services = services.BuildServiceProvider();
        }

        public void Dispose()
        {
            // The recursive delete removes the input files, record.bin and job.xml together.
            Directory.Delete(_dir, true);
        }

        [Fact]
        public async Task Program_CopiesAndComparesTheFileUpdatesTheInformationAndResets()
        {
            var file = WriteFile("fw.bin", 10000, 3);

            // Elements run in the order given: copy the file to flash, compare flash against the
            // same file, rewrite the version fields, then reset.
            await Program(
                Element("Flash", file, Action<MemCpyAction>($"--dest 0x{FlashAddress:x8} --destM InternalFlash --src InputAsFile")),
                Element("Verify", file, Action<MemCmpAction>($"--dest 0x{FlashAddress:x8} --destM InternalFlash --src InputAsFile")),
                Element("Update Package Version", null, Action<UpdateDeviceInformation>("--fT CGM --fV 2.1.0.0 --ddV 1.8.0.0")),
                Element("Reset", null, Action<DeviceResetAction>("")));

            foreach (var device in _devices)
            {
                // Compares the 10000 bytes starting at FlashAddress with the file, on each device
                // separately.
                Assert.Equal(File.ReadAllBytes(file), device[MemoryType.InternalFlash].Data.Skip(FlashAddress).Take(10000));
                var information = ReadInformation(device);
                Assert.Equal(("2.1.0.0", "1.8.0.0"), (information.FirmwareVersion, information.DataDictionaryVersion));
                Assert.NotNull(device.LastReset);
            }
        }

        [Fact]
        public async Task Program_FailsWhenTheMemoryDiffersFromTheFile()
        {
            // Different seeds give different contents, for example byte 1 is 3 here and 5 in
            // other.bin, so the Verify element must report a mismatch.
            var file = WriteFile("fw.bin", 5000, 3);
            var other = WriteFile("other.bin", 5000, 5);
            var elements = new[]
            {
                Element("Flash", file, Action<MemCpyAction>($"--dest 0x{FlashAddress:x8} --destM InternalFlash --src InputAsFile")),
                Element("Verify", other, Action<MemCmpAction>($"--dest 0x{FlashAddress:x8} --destM InternalFlash --src InputAsFile")),
                Element("Update Package Version", null, Action<UpdateDeviceInformation>("--fT CGM --fV 2.1.0.0 --ddV 1.8.0.0"))
            };

            // The comparison failure surfaces from Program because awaiting Task.WhenAll rethrows
            // it after the finally block has closed the composite.
            var error = await Assert.ThrowsAsync<InvalidOperationException>(() => Program(elements));

            Assert.Equal("Objects are not equal", error.Message);
            Assert.All(_devices, device => Assert.Equal("1.0.0.0", ReadInformation(device).FirmwareVersion));
        }

        [Fact]
        public async Task Program_SetsFuModeAndShutsTheDeviceDown()
        {
            await Program(Element("FU mode", null, Action<SetFUModeAction>("")), Element("Off", null, Action<DSPShutdownAction>("")));

            Assert.All(_devices, device => Assert.Equal((1, true), (device.FuMode, device.IsShutDown)));
        }

        [Fact]
        public async Task Program_WritesTheOneMemoryRegistryRecord()
        {
            // Snapshot of 0xA0 (160) bytes, ten 16-byte records, taken before the job. Only device
            // 0 is read because NewDevice builds both devices alike.
            var table = _devices[0][MemoryType.InternalFlash].Data.Skip(0x10000).Take(0xA0).ToArray();

            await Program(Element("Registry", null, Action<UpdateDeviceMemoryRegistryRecord>(
                "--name McuFirmware --dest 0x00020000 --destM InternalFlash --src 0x00020000 --srcM InternalFlash --size 0x2710")));

            // Size 0x2710 is 10000 bytes, written with the same addresses and memory types as the
            // arguments passed to the action.
            var record = new DeviceMemoryRegistryRecord("0x00020000", MemoryType.InternalFlash, "0x00020000", MemoryType.InternalFlash, 0x2710).Serialize();
            // The expected table is the snapshot with record slot 2 (bytes 32 to 47) replaced, so
            // any write outside that slot fails the comparison.
            Array.Copy(record, 0, table, 2 * 16, 16);
            Assert.All(_devices, device => Assert.Equal(table, device[MemoryType.InternalFlash].Data.Skip(0x10000).Take(0xA0)));
        }

        [Fact]
        public async Task Program_DefinesTheDeviceInformation()
        {
            await Program(Element("Define", null, Action<DefineDeviceInformation>(
                "--mT Vsm950seriesOld --mV 2.0.0.0 --cT WeightSmartScale --cV 2.0.0.0 --fT MTX --fV 3.0.0.0 --mlV 2.0.0.0 --ddV 1.7.0.0")));

            Assert.All(_devices, device =>
            {
                var information = ReadInformation(device);
                // The action turns the type names in the arguments into numeric ids; the test pins
                // the ids it expects for them.
                Assert.Equal(((ushort)2, (ushort)0xC001, "3.0.0.0", "1.7.0.0"),
                    (information.ModelId, information.FirmwareId, information.FirmwareVersion, information.DataDictionaryVersion));
            });
        }

        [Fact]
        public async Task RefreshDeviceInformation_ReadsTheRecordTheDeviceHoldsNow()
        {
            var record = Path.Combine(_dir, "record.bin");
            // This record differs from the starting one only in the firmware version field,
            // 4.0.0.0. It is written to a file so that MemCpy can copy it over the device
            // information area after the update step.
            File.WriteAllBytes(record, _devices[0].Serializer.Serialize(
                new DeviceInformationResponse("SIM0001", 1, "1.0.0.0", 0xE201, "1.0.0.0", 0xB001, "4.0.0.0", "1.0.0.0", "1.0.0.0")));

            var composites = await Arrive();
            await Program(composites, composite => composite.DeviceInformation.FirmwareVersion == "4.0.0.0",
                Element("Update Package Version", null, Action<UpdateDeviceInformation>("--fT CGM --fV 2.1.0.0 --ddV 1.8.0.0")),
                Element("Record", record, Action<MemCpyAction>($"--dest 0x{SimulatedCfuDevice.DeviceInformationAddress:x8} --destM InternalFlash --src InputAsFile")),
                Element("Refresh", null, Action<RefreshDeviceInformationAction>("")));

            Assert.All(composites, composite => Assert.Equal("4.0.0.0", composite.DeviceInformation.FirmwareVersion));
        }

        private static SimulatedCfuDevice NewDevice(string serialNumber)
        {
            // Embedding the serial number in the path gives the two devices distinct paths, which
            // Arrive later passes to the devices factory.
            return new SimulatedCfuDevice($@"\\?\usb#vid_2395&pid_e201#{serialNumber}#{{52023ac2-479c-4033-be96-83adb0fa108c}}",
                new DeviceInformationResponse(serialNumber, 1, "1.0.0.0", 0xE201, "1.0.0.0", 0xB001, "1.0.0.0", "1.0.0.0", "1.0.0.0"),
                new SimulatedCfuDevice.Memory(MemoryType.InternalFlash, 0, 0x200000, 0x1000));
        }

        private static DeviceInformationResponse ReadInformation(SimulatedCfuDevice device)
        {
            // Decodes the record stored at DeviceInformationAddress in the device's flash, so
            // assertions see what an action actually wrote.
            return (DeviceInformationResponse)device.Serializer.Deserialize(device[MemoryType.InternalFlash].Data, SimulatedCfuDevice.DeviceInformationAddress);
        }

        private string WriteFile(string name, int length, int seed)
        {
            var path = Path.Combine(_dir, name);
            // Byte i is (i * seed + i / 256) truncated to a byte. For seed 3, i = 1 gives 3 and i
            // = 256 gives 769, which truncates to 1. The i / 256 term shifts each 256-byte block,
            // so the pattern does not repeat every block.
            File.WriteAllBytes(path, Enumerable.Range(0, length).Select(i => (byte)(i * seed + i / 256)).ToArray());
            return path;
        }

        internal static ProgramElement Element(string name, string input, ArgumentsActionBase action)
        {
            // Each element carries exactly one action; InputObject is the input file path, or null
            // for actions that take no file.
            var element = new ProgramElement { Name = name, InputObject = input };
            element.Actions.Add(action);
            return element;
        }

        internal static T Action<T>(string args) where T : ArgumentsActionBase, new()
        {
            return new T { Args = args };
        }

        /// <summary>
        /// What the device manager does when a device arrives: the device from the factory is opened once
        /// to read its data, closed, and wrapped in a composite device.
        /// </summary>
        private Task<CompositeDevice[]> Arrive() => Arrive(_services, _devices);

        internal static async Task<CompositeDevice[]> Arrive(IServiceProvider services, SimulatedCfuDevice[] devices)
        {
            var composites = new CompositeDevice[devices.Length];
            for (var i = 0; i < devices.Length; i++)
            {
                // The device is looked up by its path through the registered factory, which makes
                // it a device over the simulated port.
                var device = (CDeviceBase)services.GetService<IDevicesFactory>().GetDevice(devices[i].DevicePath);
                // Opening and closing once, before building the composite, mirrors the manager's
                // arrival handling described above.
                await device.Open();
                await device.Close();
                composites[i] = await services.GetService<ICompositeDeviceBuilder>().Build(device);
            }

            return composites;
        }

        private async Task Program(params ProgramElement[] elements)
        {
            // A null done predicate makes the wait in the main overload return at once.
            await Program(await Arrive(), null, elements);
        }

        /// <summary>
        /// The configuration is saved to a file and loaded back by the factory; each device then runs it as
        /// the manager's ProgramDevice does, and is closed once done holds (an action may finish after its
        /// element).
        /// </summary>
        private async Task Program(CompositeDevice[] composites, Func<CompositeDevice, bool> done, params ProgramElement[] elements)
        {
            var configuration = new ProgramConfiguration();
            foreach (var element in elements) configuration.ProgramElements.Add(element);
            var file = Path.Combine(_dir, "job.xml");
            // Saving and then loading from bytes puts the elements and their Args through the same
            // serialization a real job file goes through.
            configuration.Save(file);
            var factory = _services.GetService<IProgramConfigurationFactory>();
            // Loaded from the file's bytes, which leaves the static ConfigurationFilePath to the other tests.
            var loaded = factory.Load(File.ReadAllBytes(file));

            // Task.Run gives each composite its own task, so the devices are programmed
            // concurrently; WhenAll waits for all of them and rethrows a failure.
            await Task.WhenAll(composites.Select(composite => Task.Run(async () =>
            {
                try
                {
                    await composite.Open();
                    // Each composite receives its own result of CloneForReadOnlyOperations instead
                    // of the shared loaded object.
                    await composite.ProgramAsync(factory.CloneForReadOnlyOperations(loaded), CancellationToken.None);
                    // With a null predicate, null != false is true and the wait ends immediately.
                    // Otherwise it spins until the predicate holds or 5000 ms pass; a timeout is
                    // ignored here and shows up in the test's later assertion.
                    SpinWait.SpinUntil(() => done?.Invoke(composite) != false, 5000);
                }
                finally
                {
                    // Closing in finally also runs when ProgramAsync throws, so a failing job
                    // still leaves the composite closed.
                    await composite.Close();
                }
            })));
        }
    }
}
