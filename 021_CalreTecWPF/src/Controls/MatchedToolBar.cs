using System.Windows;
using System.Windows.Controls;

namespace CalreTec.WPF.Controls
{
    public class MatchedToolBar : ToolBar
    {
        public MatchedToolBar()
        {
            Loaded += GetValue;
        }

        private void GetValue(object sender, RoutedEventArgs e)
        {
            // Hides the overflow area after load; templates without an element named OverflowGrid
            // are left unchanged.
            if (Template.FindName(@"OverflowGrid", this) is FrameworkElement overflowGri)
            {
                overflowGri.Visibility = Visibility.Collapsed;
            }
        }

    }

}
