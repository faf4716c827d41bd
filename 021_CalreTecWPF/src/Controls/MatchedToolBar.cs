/*
 * Collapses a toolbar's overflow area once the control has loaded by looking up the template
 * element named OverflowGrid; a template without that element is left unchanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalreTec.WPF.Controls
{
    public class MatchedToolBar : ToolBar
    {
        public MatchedToolBar()
        {
            Loaded += HideOverflowGrid;
        }

        private void HideOverflowGrid(object sender, RoutedEventArgs e)
        {
            if (Template.FindName(@"OverflowGrid", this) is FrameworkElement overflowGrid)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }
        }

    }

}
