/*
 * A generic view-model facade over a concrete CFU device manager. The factory creates the real
 * manager, choosing it by the type argument T. Every collection, state flag, configuration access,
 * initialization and programming call is passed straight to that manager. Its PropertyChanged and
 * PropertyChanging events are re-raised from this object, so bindings on the facade see the inner
 * manager's updates. Disposing the facade disposes the inner manager.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Types.Application;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Devices.AiODevices;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.FirmwareUpgrader.Factory;
using CalreTec.FirmwareUpgrader.Types;
using GalaSoft.MvvmLight;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Manager
{
    public class CfuDeviceManager<T> : ViewModelBase, ICfuDeviceManager<T>
    {
        private readonly ICfuDeviceManager _manager;

        public ObservableCollection<AiODeviceBase> AiODevices => _manager.AiODevices;

        public ObservableCollection<CompositeDevice> Devices => _manager.Devices;

        public bool IsInitialized => _manager.IsInitialized;

        public int Progress => _manager.Progress;

        public bool InProcess => _manager.InProcess;
        
        public CfuDeviceManager(ICfuDeviceManagerFactory factory,ILogger<T> logger,
            IApplicationInformation appInfo, IProgramConfiguration configuration,
            IProgramConfigurationFactory configurationFactory,
            IDevicesFactory devicesFactory,
            ICompositeDeviceBuilder compositeDeviceBuilder,
            IMonitoringClassesFromLicense classes)
        {
            // T picks the concrete manager class, and the same logger is handed to it. The factory
            // throws if T is not a type it supports.
            _manager = factory.Create<T>(logger, appInfo, configuration, configurationFactory, devicesFactory, compositeDeviceBuilder, classes);
            // Re-raising by property name keeps UI bindings in sync even though the state lives in
            // the inner manager.
            _manager.PropertyChanged += (sender, args) => { RaisePropertyChanged(args.PropertyName); };
            // PropertyChanging is re-raised through this class's own event.
            _manager.PropertyChanging += (sender, args) => { RaisePropertyChanging(args.PropertyName); };
        }

        public void Dispose()
        {
            _manager?.Dispose();
        }

        public event PropertyChangingEventHandler PropertyChanging;

        private void RaisePropertyChanging(string propertyName) => PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));

        public ObservableCollection<CfuDeviceBase> CfuDevices => _manager.CfuDevices;

        /// <summary>
        /// The setter writes through to the inner manager, and the facade keeps no copy.
        /// </summary>
        public IProgramConfiguration Configuration { get => _manager.Configuration; set => _manager.Configuration = value;}

        public Task Initialize()
        {
            return _manager.Initialize();
        }

        public Task<ProgramResult> ProgramAsync(CancellationToken token)
        {
            return _manager.ProgramAsync(token);
        }
    }
}
