namespace MeldeDex.View
{
    /// <summary>
    /// Tells whether newer firmware exists for the device and starts the update.
    /// </summary>
    public partial class FirmwareUpdaterView
    {
        public FirmwareUpdaterView()
        {
            InitializeComponent();
        }
    }
}
