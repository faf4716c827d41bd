/*
 * Contract for the device manager view model: three observable device collections, the underlying
 * manager, a design-mode flag, cleanup and change events. The generic form adds no members. Its
 * out parameter makes it covariant, so a view model over a derived edition converts to one over
 * its base.
 */
using System.ComponentModel;
using CalreTec.Collection.ObjectModel;
using CalreTec.FirmwareUpgrader.Manager;

namespace MeldeDex.ViewModel
{
    public interface ICfuDeviceManagerViewModel
    {
        AsyncObservableCollection<CompositeDeviceViewModel> DevicesCollection { get; }

        AsyncObservableCollection<CfuDeviceViewModel> CfuDevices { get; }

        AsyncObservableCollection<AiODeviceViewModel> AiODevices { get; }

        ICfuDeviceManager Model { get; }

        bool IsInDesignMode { get; }

        void Cleanup();

        event PropertyChangedEventHandler PropertyChanged;

        event PropertyChangingEventHandler PropertyChanging;
    }

    /// <summary>
    /// The device manager view model over a device manager of edition <typeparamref name="T"/>.
    /// </summary>
    public interface ICfuDeviceManagerViewModel<out T> : ICfuDeviceManagerViewModel
    {
    }
}
