/*
 * Five named values numbered 1 to 5; the default value 0 has no name.
 */
namespace MeldeDex.ViewModel
{
    public enum MessengerToken
    {
        MainWindow = 1,

        ProgramConfigurationView = 2,

        MainViewModelBase = 3,

        FirmwareUpdaterViewModel = 4,

        SignInViewReceiver = 5
    }
}
