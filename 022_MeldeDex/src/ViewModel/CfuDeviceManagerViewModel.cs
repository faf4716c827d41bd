/*
 * Mirrors the manager model's composite device list into a bindable collection of view models. The
 * constructor subscribes to the model's Devices change notifications and then wraps each device
 * already present. The handler keeps the wrappers in step by adding, removing or clearing them.
 * Each added device also sends a message asking the main window to be restored. CfuDevices and
 * AiODevices are only created empty in this class.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using CalreTec.Collection.ObjectModel;
using CalreTec.FirmwareUpgrader.Devices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.FirmwareUpgrader.Manager;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;


namespace MeldeDex.ViewModel
{
    public class
        CfuDeviceManagerViewModel<T> : ViewModelBase, ICfuDeviceManagerViewModel<T>, ICfuDeviceManagerViewModel
    {
        public AsyncObservableCollection<CompositeDeviceViewModel> DevicesCollection { get; }

        public AsyncObservableCollection<CfuDeviceViewModel> CfuDevices { get; }

        public AsyncObservableCollection<AiODeviceViewModel> AiODevices { get; }

        public ICfuDeviceManager Model { get; }

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;


        public CfuDeviceManagerViewModel(ICfuDeviceManager<T> model)
        {
            DevicesCollection = new AsyncObservableCollection<CompositeDeviceViewModel>();
            CfuDevices = new AsyncObservableCollection<CfuDeviceViewModel>();
            AiODevices = new AsyncObservableCollection<AiODeviceViewModel>();

            this.Model = model;

            // Subscribing comes before copying the current devices, so changes made after
            // construction are tracked.
            Model.Devices.CollectionChanged += DevicesOnCollectionChanged;

            foreach (CompositeDevice d in Model.Devices) AddDevice(d);
        }
        private void DevicesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add, Remove and Reset are handled; Move and Replace notifications leave
            // DevicesCollection unchanged.
            if (e.Action == NotifyCollectionChangedAction.Add)
                
                foreach (CompositeDevice i in e.NewItems)
                {
                   AddDevice(i);
                }

            else if (e.Action == NotifyCollectionChangedAction.Remove)
                foreach (CompositeDevice p in e.OldItems)
                    RemoveDevice(p);
            
            else if (e.Action == NotifyCollectionChangedAction.Reset)
                RemoveAllDevices();
        }


        private void AddDevice(CompositeDevice device)
        {
            DevicesCollection.Add(new CompositeDeviceViewModel(device));
            // A restore request is sent for every added device, including each one wrapped in the
            // constructor.
            Messenger.Default.Send("Restore main window", MessengerToken.MainWindow);
        }

        private void RemoveDevice(CompositeDevice device)
        {
            // Matches the wrapper by its Model reference; First throws InvalidOperationException
            // if no wrapper holds that device.
            DevicesCollection.Remove(DevicesCollection.First(p => p.Model == device));
        }

        /// <summary>
        /// Removes items one at a time from the front, so each removal is a separate RemoveAt call
        /// rather than one Clear.
        /// </summary>
        private void RemoveAllDevices()
        {
            while (DevicesCollection.Count > 0) DevicesCollection.RemoveAt(0);
        }

        /// <summary>
        /// Exposes the base class's design-mode flag through the non-generic interface.
        /// </summary>
        bool ICfuDeviceManagerViewModel.IsInDesignMode => base.IsInDesignMode;
    }

    /// <summary>
    /// Adds nothing to DeviceViewModel; the constructor only passes the model to the base.
    /// </summary>
    public class CfuDeviceViewModel : DeviceViewModel
    {
        
        public CfuDeviceViewModel(IDevice model) : base(model)
        {
         
        }
        
    }
}
