/*
 * Adds a DFU switch command to the shared device view model. The command casts the wrapped model
 * to AiODeviceBase and calls SwitchToDfu on it. The command is built on first access and can
 * always run.
 */
using CalreTec.FirmwareUpgrader.Devices.AiODevices;
using CalreTec.FirmwareUpgrader.Devices;
using GalaSoft.MvvmLight.Command;

namespace MeldeDex.ViewModel
{
    public class AiODeviceViewModel : DeviceViewModel
    {
        private RelayCommand _switchToDfu;
        /// <summary>
        /// Switches the device to DFU mode.
        /// </summary>
        public RelayCommand SwitchToDfu
        {
            get
            {
                return _switchToDfu
                    ?? (_switchToDfu = new RelayCommand(
                    () =>
                    {
                        ((AiODeviceBase)Model).SwitchToDfu();
                    },
                    () => true));
            }
        }

        public AiODeviceViewModel(IDevice model) : base(model)
        {

        }
    }
}
