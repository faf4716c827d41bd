namespace MeldeDex.View
{
    /// <summary>
    /// Lists the connected devices of the locator's device manager.
    /// </summary>
    public partial class CFUDeviceManagerView
    {
        public CFUDeviceManagerView()
        {
            InitializeComponent();
        }
    }
}
