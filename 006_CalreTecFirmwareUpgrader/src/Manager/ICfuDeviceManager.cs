/*
 * Manages devices held in observable collections: AiO devices, CFU devices and composite devices.
 * It raises events both before and after a property changes. Initialize and ProgramAsync are
 * asynchronous. ProgramAsync takes a cancellation token and returns a ProgramResult. As an
 * IDisposable, the manager must be disposed by its owner.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.FirmwareUpgrader.Devices;
using CalreTec.FirmwareUpgrader.Devices.AiODevices;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.FirmwareUpgrader.Types;
using System.Collections.ObjectModel;
using System.ComponentModel;
using CalreTec.DeviceDetector;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using CalreTec.FirmwareUpgrader.Factory;

namespace CalreTec.FirmwareUpgrader.Manager
{
    public interface ICfuDeviceManager : INotifyPropertyChanged, INotifyPropertyChanging, IDisposable
    {
        ObservableCollection<AiODeviceBase> AiODevices { get; }
        ObservableCollection<CompositeDevice> Devices { get; }
        bool IsInitialized { get; }
        int Progress { get; }
        bool InProcess { get; }
        ObservableCollection<CfuDeviceBase> CfuDevices { get; }
        /// <summary>
        /// The configuration is settable, so it can be replaced after the manager is created.
        /// </summary>
        IProgramConfiguration Configuration { get; set; }
        Task Initialize();
        Task<ProgramResult> ProgramAsync(CancellationToken token);
    }
}
