namespace MeldeDex.View
{
    /// <summary>
    /// The support request dialog of <see cref="ViewModel.SupportRequestViewModel"/>.
    /// </summary>
    public partial class SupportRequestView
    {
        public SupportRequestView()
        {
            InitializeComponent();
        }
    }
}
