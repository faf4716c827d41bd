/*
 * Keeps a list box scrolled to its selected item: after each selection change it queues a layout
 * update and a scroll on the dispatcher, so the scroll runs once the new selection has been
 * arranged.
 */
using System;
using System.Windows.Controls;

namespace CalreTec.WPF.Controls
{
    public class ListBoxScrollDown : ListBox
    {
        protected override void OnSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedItem != null)
            {
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    UpdateLayout();
                    // The selection can be cleared between queuing and running, so it is checked
                    // again here.
                    if (SelectedItem != null)
                        ScrollIntoView(SelectedItem);
                }));
            }
        }
    }
}
