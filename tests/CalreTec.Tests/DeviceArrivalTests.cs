/*
 * Drives the firmware-upgrader device manager through device arrival and removal using simulated
 * devices plugged into a simulated port factory. The factory's events call the manager's private
 * detector handlers by reflection. The constructor builds the same factory graph the program uses,
 * then fills a manager object field by field so that it starts initialised with empty device
 * lists. Detected blocks on the handler's task, so the device list is complete once the event has
 * fired. Tests then read Devices directly or run ProgramAsync with a configuration of named
 * elements and actions; ErrorLogger captures the exception the manager logs when it refuses a
 * device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.DeviceDetector;
using CalreTec.FirmwareUpgrader;
using CalreTec.FirmwareUpgrader.Actions;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Devices.AiODevices;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.FirmwareUpgrader.Factory;
using CalreTec.FirmwareUpgrader.Manager;
using CalreTec.FirmwareUpgrader.Types.SDK_APIs;
using CalreTec.IO.MemDotH;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.Serializers.AiOSerializer.Serializers;
using MeldeDex.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SimulatedDevices;
using Xunit;
using static CalreTec.Tests.SimulatedDeviceTests;

namespace CalreTec.Tests
{
    /// <summary>
    /// Devices arriving and leaving through the manager's own detector handlers, as the detectors call
    /// them, with the port factories and device factory as ViewModelLocator.Initialize registers them
    /// over the simulated devices' IPortFactory. The manager is made without its constructor, so its
    /// licence check stays in force (as in DeviceManagerTests).
    /// </summary>
    public class DeviceArrivalTests : IDisposable
    {
        private const string UsbGuid = "{52023ac2-479c-4033-be96-83adb0fa108c}";
        /// <summary>
        /// Per-test temp folder for firmware images, deleted with its contents in Dispose.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        private readonly SimulatedPortFactory _ports = new SimulatedPortFactory();
        /// <summary>
        /// Receives the manager's log calls; a test reads its Last exception to see why a device
        /// was refused.
        /// </summary>
        private readonly ErrorLogger _errors = new ErrorLogger();
        private readonly CfuDeviceManagerBase _manager;

        public DeviceArrivalTests()
        {
            var services = new ServiceCollection();
            services.AddSingleton<ILoggerFactory, LoggerFactory>();
            services.AddSingleton(typeof(ILogger<>), typeof(Logger<>));
            services.AddSingleton<IProgramConfigurationFactory, ProgramConfigurationFactory>();
            // Registered as an instance, so every service resolving IPortFactory gets this same
            // factory the tests plug devices into.
            services.AddSingleton<IPortFactory>(_ports);
            services.AddSingleton<ISPPortFactory, SPPortFactory>();
            services.AddSingleton<IDevicesFactory, DevicesFactory>();
            services.AddSingleton<ICompositeDeviceBuilder, CompositeDeviceBuilder>();
            // The catalogs are static on ProgramConfiguration, so these assemblies stay registered
            // for every later test in the process.
            foreach (var assembly in new[] { typeof(DevicesFactory).Assembly, typeof(MemCpyAction).Assembly })
            {
                ProgramConfiguration.KnownTypes.AddCatalog(assembly);
                ProgramConfiguration.ActionFactory.AddCatalog(assembly);
            }
            var provider = services.BuildServiceProvider();

            // GetUninitializedObject skips the constructor and leaves every field at its default,
            // which is why the fields are assigned below; the concrete type is the professional
            // manager, held as its base.
            _manager = (CfuDeviceManagerBase)RuntimeHelpers.GetUninitializedObject(typeof(CfuDeviceManagerProfessional));
            // Keeps the finalizer from running on an object its constructor never set up.
            GC.SuppressFinalize(_manager);
            // Each pair names a private instance field of CfuDeviceManagerBase, including the ones
            // behind Devices, BleDevices and IsInitialized; a renamed field makes GetField return
            // null and the SetValue call throw.
            foreach (var (field, value) in new (string, object)[]
            {
                ("Logger", _errors), ("_devicesFactory", provider.GetService<IDevicesFactory>()), ("_compositeDeviceBuilder", provider.GetService<ICompositeDeviceBuilder>()),
                ("_configurationFactory", provider.GetService<IProgramConfigurationFactory>()), ("<Devices>k__BackingField", new ObservableCollection<CompositeDevice>()),
                ("<BleDevices>k__BackingField", new ObservableCollection<IDetectableDevice>()), ("_arrivedDevicesDuringProcess", new Queue<CompositeDevice>()),
                ("_removedDevicesDuringProcess", new Queue<CompositeDevice>()), ("_arrivedDevicesDuringProcessThatWerentAtBeggining", new Dictionary<string, CompositeDevice>()),
                ("<IsInitialized>k__BackingField", true)
            })
                typeof(CfuDeviceManagerBase).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_manager, value);

            // Plugging or unplugging a simulated device calls the matching private handler of the
            // manager, as a detector's event would.
            _ports.DeviceArrived += path => Detected("CompositeDeviceDetector_DeviceArrived", path);
            _ports.DeviceRemoved += path => Detected("CompositeDeviceDetector_DeviceRemoved", path);
        }

        public void Dispose()
        {
            // The recursive delete also removes any firmware files a test wrote.
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void AnAiOUsbDeviceArrivesWithItsInformationRead()
        {
            // The device information is read during arrival, so it is already there when the test
            // looks.
            _ports.Plug(NewAiODevice("SIM0003", out _));

            var device = Assert.Single(_manager.Devices);
            Assert.IsType<AiODevice>(device.Model);
            // Serial and versions are the ones passed to NewAiODevice.
            Assert.Equal(("SIM0003", "2.0.0.0", "1.8.0.0"), (device.DeviceInformation.SerialNumber, device.DeviceInformation.FirmwareVersion, device.DeviceInformation.DataDictionaryVersion));
            Assert.Equal("1.0.8", ((AiOSerializer)device.Model.Port.Serializer).DataDictionaryVersion);
        }

        [Fact]
        public async Task TheModeSwitchesFromAiOToCfuAndBack()
        {
            // As the program's device list joins each arriving device to its licence view model.
            _manager.DetectedDeviceArrived += (sender, device) => new LicenseInfoViewModel((CompositeDevice)device);
            // The CFU twin is kept so the test can check the reset it receives on the way back to
            // AiO.
            _ports.Plug(NewAiODevice("SIM0004", out var cfuMode));
            var device = _manager.Devices.Single();

            // Two elements run in turn: switch the device to CFU mode, then back to AiO.
            _manager.Configuration = Configuration(Element("To CFU", null, Action<SwitchDeviceModeAction>("--mode Cfu")), Element("To AiO", null, Action<SwitchDeviceModeAction>("--mode AiO")));
            var result = await _manager.ProgramAsync(CancellationToken.None);

            Assert.True(result.Result);
            Assert.Equal((MemoryType)(-1), cfuMode.LastReset.Memory);
            // After the round trip the manager still lists the very same CompositeDevice object,
            // holding an AiO model again, rather than a new entry.
            Assert.Same(device, _manager.Devices.Single());
            Assert.IsType<AiODevice>(device.Model);
        }

        [Fact]
        public async Task AiORequestIsExecutedOnAnAiODevice()
        {
            _ports.Plug(NewAiODevice("SIM0006", out _));

            // The request is named by its type name after --rqst; the summary becomes the failure
            // message if the run fails.
            _manager.Configuration = Configuration(Element("Secured DSP", null, Action<ExecuteAiORequestAction>("--rqst InitializeSecuredDSPRequest")));
            var result = await _manager.ProgramAsync(CancellationToken.None);

            Assert.True(result.Result, result.Summary);
        }

        [Fact]
        public async Task ABleDeviceConnectsWithItsInformationRead()
        {
            // The 12 hex digits after the product id in this BLE path become the serial number, as
            // the assert on aabbccddeeff shows.
            _ports.Plug(new SimulatedAiOBleDevice(@"\\?\ble#vid_2395&pid_FFFE#aabbccddeeff#{119988ee-7755-0000-0000-000000000000}", 0xC001, "3.0.0.0", "1.8.0.0"));

            // BLE devices are listed apart and join Devices only once opened; the opened one then
            // leaves BleDevices.
            await _manager.OpenBleGapDevice(_manager.BleDevices.Single());

            var device = Assert.Single(_manager.Devices);
            Assert.Equal(("aabbccddeeff", "3.0.0.0"), (device.DeviceInformation.SerialNumber, device.DeviceInformation.FirmwareVersion));
            Assert.Equal("1.0.8", ((AiOSerializer)device.Model.Port.Serializer).DataDictionaryVersion);
            Assert.Empty(_manager.BleDevices);
        }

        [Fact]
        public async Task StDfuDevicesAreProgrammedAndReportedByTheirSerialNumbers()
        {
            // Two ST DFU devices on the same vendor and product ids, told apart only by serial.
            var stDevices = new[] { "ST0001", "ST0002" }.Select(serial => new SimulatedStDfuDevice($@"\\?\usb#vid_0483&pid_e101#{serial}#{UsbGuid}")).ToArray();
            foreach (var stDevice in stDevices) _ports.Plug(stDevice);
            var file = Path.Combine(_dir, "fw.bin");
            // The i / 256 term shifts each 256-byte block, so blocks differ: byte 0 is 0, while
            // byte 256 is (768 + 1) & 0xFF = 1. A misplaced or short write therefore shows up.
            File.WriteAllBytes(file, Enumerable.Range(0, 70000).Select(i => (byte)(i * 3 + i / 256)).ToArray());
            var other = Path.Combine(_dir, "other.bin");
            // 3000 zero bytes, used by the second run to force a verify mismatch.
            File.WriteAllBytes(other, new byte[3000]);
            // Target address in internal flash; the simulated flash array is indexed by this minus
            // SimulatedStDfuDevice.FlashAddress.
            const int address = 0x08020000;

            // Flash writes the file and Verify compares it back at the same address; an
            // UpdateDeviceInformation element with the arguments shown follows.
            _manager.Configuration = Configuration(
                Element("Flash", file, Action<MemCpyAction>($"--dest 0x{address:x8} --destM InternalFlash --src InputAsFile")),
                Element("Verify", file, Action<MemCmpAction>($"--dest 0x{address:x8} --destM InternalFlash --src InputAsFile")),
                Element("Update Package Version", null, Action<UpdateDeviceInformation>("--fT Unknown --fV 1.0.0.0 --ddV 1.0.0.0")));
            var result = await _manager.ProgramAsync(CancellationToken.None);

            Assert.True(result.Result, result.Summary);
            Assert.All(_manager.Devices, device => Assert.IsType<StDfuDevice>(device.Model));
            Assert.Equal(new[] { "ST0001", "ST0002" }, _manager.Devices.Select(device => device.DeviceInformation.SerialNumber).OrderBy(serial => serial));
            // Each device's flash, starting 0x08020000 - FlashAddress bytes into the array, must
            // equal the file's 70000 bytes.
            Assert.All(stDevices, stDevice => Assert.Equal(File.ReadAllBytes(file), stDevice.Flash.Skip(address - (int)SimulatedStDfuDevice.FlashAddress).Take(70000)));

            // The second run compares the flash against the zero file, which differs from what was
            // written, so both devices fail.
            _manager.Configuration = Configuration(Element("Verify", other, Action<MemCmpAction>($"--dest 0x{address:x8} --destM InternalFlash --src InputAsFile")));
            result = await _manager.ProgramAsync(CancellationToken.None);

            Assert.False(result.Result);
            // The summary starts with the counts of devices that succeeded and failed; LastError
            // is keyed by serial number.
            Assert.StartsWith("========== Program: 0 Succeeded, 2 Failed", result.Summary);
            Assert.Equal(new[] { "ST0001", "ST0002" }, result.LastError.Keys.OrderBy(serial => serial));
        }

        [Fact]
        public void AProductIdOutsideTheTableIsRefused()
        {
            // Product id 1234 is not in the product table; the lookup's KeyNotFoundException is
            // logged and no device is added.
            _ports.Plug(NewCfuDevice($@"\\?\usb#vid_2395&pid_1234#SIM0005#{UsbGuid}", "SIM0005"));

            Assert.Empty(_manager.Devices);
            Assert.IsType<KeyNotFoundException>(_errors.Last);
        }

        /// <summary>
        /// The handlers are private and return a Task; Wait blocks until arrival or removal is
        /// done, and any exception the task ends with surfaces here as an AggregateException.
        /// </summary>
        private void Detected(string handler, string devicePath)
        {
            ((Task)typeof(CfuDeviceManagerBase).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(_manager, new object[] { _ports, new DeviceDetectedEventArgs(devicePath) })).Wait();
        }

        /// <summary>
        /// An AiO USB device (AiO Professional) on data dictionary 1.8, and its CFU mode with the same serial.
        /// </summary>
        private SimulatedAiODevice NewAiODevice(string serialNumber, out SimulatedCfuDevice cfuMode)
        {
            // The CFU twin carries the same serial under product e201, the AiO device under 2001;
            // the AiO device is given the port factory and its twin.
            cfuMode = NewCfuDevice($@"\\?\usb#vid_2395&pid_e201#{serialNumber}#{UsbGuid}", serialNumber);
            return new SimulatedAiODevice(_ports, $@"\\?\usb#vid_2395&pid_2001#{serialNumber}#{UsbGuid}", 0xC001, "2.0.0.0", "1.8.0.0", cfuMode);
        }

        private static SimulatedCfuDevice NewCfuDevice(string devicePath, string serialNumber)
        {
            // The returned device reports the given serial and, as its product and firmware ids,
            // 0xE201 and 0xC001.
            return new SimulatedCfuDevice(devicePath,
                new DeviceInformationResponse(serialNumber, 1, "1.0.0.0", 0xE201, "1.0.0.0", 0xC001, "2.0.0.0", "1.0.0.0", "1.8.0.0"),
                new SimulatedCfuDevice.Memory(MemoryType.InternalFlash, 0, 0x200000, 0x1000));
        }

        private static ProgramConfiguration Configuration(params ProgramElement[] elements)
        {
            // Elements are added in the order given.
            var configuration = new ProgramConfiguration();
            foreach (var element in elements) configuration.ProgramElements.Add(element);
            return configuration;
        }

        /// <summary>
        /// The manager's log, keeping the last exception it logged.
        /// </summary>
        private class ErrorLogger : ILogger<CfuDeviceManagerBase>
        {
            /// <summary>
            /// Only the most recent exception is kept; earlier ones are overwritten.
            /// </summary>
            public Exception Last { get; private set; }
            /// <summary>
            /// Scopes are not supported; null is returned.
            /// </summary>
            public IDisposable BeginScope<TState>(TState state) => null;
            public bool IsEnabled(LogLevel logLevel) => true;

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                // Log calls without an exception leave Last unchanged.
                if (exception != null) Last = exception;
            }
        }
    }
}
