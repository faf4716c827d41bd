/*
 * Shifts the server-license text block leftwards after its bound text changes, by an offset taken
 * from the lengths of its own text and the measurements-count text.
 */
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
namespace MeldeDex.Controller
{
    /// <summary>
    /// Interaction logic for LicenseInfoController.xaml
    /// </summary>
    public partial class LicenseInfoController : UserControl
    {
        public LicenseInfoController()
        {
            InitializeComponent();
        }

        private void TextBlock_ServerLicense_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            // Giving some space between two controls
            double maxValue = (((TextBlock)e.TargetObject).Text.Length) - 1;
            TextBlock serverLicenseTextBlock = (TextBlock)this.FindName("TextBlock_ServerLicense");
            TextBlock measurementsCountTextBlock = (TextBlock)this.FindName("TextBlock_CurrentMeasurementsCount");

            // Multiplying by -3 turns the larger test into picking the shorter length, giving a
            // negative left margin. For example, "ABCDE" gives 4, and "12" gives -6 against -12,
            // so the margin is -6.
            maxValue = (measurementsCountTextBlock.Text.Length * -3 > maxValue * -3) ? measurementsCountTextBlock.Text.Length * -3 : maxValue * -3;
            serverLicenseTextBlock.Margin = new Thickness(maxValue, 0, 0, 0);
        }
    }
}
