/*
 * A user control listing program elements that opens a ProgramActionsView as a modal dialog when
 * one arrives through the MvvmLight messenger, and closes it when a matching string comes with the
 * same token. Whenever the list box loses focus or its selection changes, it pushes the current
 * item's name and file path text back to their bound sources so that edits are kept.
 */
namespace MeldeDex.View
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using GalaSoft.MvvmLight.Messaging;

    using CalreTec.WPF.Helpers;
    using MeldeDex.ViewModel;

    public partial class ProgramConfigurationView : UserControl
    {
        public ProgramConfigurationView()
        {
            this.InitializeComponent();
            // The handler blocks inside ShowDialog until the dialog closes; the field keeps the
            // window so that the string message below can close it from elsewhere.
            Messenger.Default.Register<ProgramActionsView>(this,
                                               MessengerToken.ProgramConfigurationView,
                                               p =>
                                               {
                                                   _actionsView = p;
                                                   _actionsView.Owner = Window.GetWindow(this);
                                                   _actionsView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                                   _actionsView.ShowDialog();
                                               });
            Messenger.Default.Register<string>(this,
                                               MessengerToken.ProgramConfigurationView,
                                               p =>
                                               {
                                                   // Only this exact text closes the dialog, and the
                                                   // reference is cleared afterwards so that the closed
                                                   // window is not kept.
                                                   if (p == "Close ProgramActionsView")
                                                   {
                                                       _actionsView.Close();
                                                       _actionsView = null;
                                                   }
                                                   else
                                                   {
                                                       throw new NotImplementedException();
                                                   }
                                               });

            // Three events feed the same handler, so one focus change can commit the same text
            // more than once.
            this.ListBox1.LostKeyboardFocus += Submit;
            this.ListBox1.LostFocus += Submit;
            this.ListBox1.SelectionChanged += Submit;
        }

        private void Submit(object sender, RoutedEventArgs e)
        {
            if (ListBox1.Items.CurrentItem != null)
            {
                ProgramElementViewModel selected = (ProgramElementViewModel)(ListBox1.Items.CurrentItem);

                // No container exists for an item that the list has not generated, for example one
                // scrolled out of view under virtualization, and then nothing is committed.
                ListBoxItem itemToSelect = (ListBoxItem)ListBox1.ItemContainerGenerator
                                   .ContainerFromItem(selected);

                if (itemToSelect != null)
                {
                    ContentPresenter presenter =
                               Helper.GetObjectOfTypeInVisualTree<ContentPresenter>(itemToSelect);
                    if (presenter == null)
                        return;

                    // Named parts of a DataTemplate live in the namescope of each applied copy, so
                    // they are found through the template together with the presenter that applied
                    // it, not through this control.
                    DataTemplate dataTemplateContainingBinding = (DataTemplate)this.Resources["ProgramElementTemplate"];

                    TextBox textBoxProgramName =
                                  (TextBox)dataTemplateContainingBinding.FindName("TextBoxName", presenter);
                    BindingExpression be = textBoxProgramName.GetBindingExpression(TextBox.TextProperty);
                    // Forces the box's current text into the bound property immediately, whatever
                    // the binding's own update trigger is.
                    be.UpdateSource();


                    TextBox textBoxProgramFileName =
                                 (TextBox)dataTemplateContainingBinding.FindName("TextBoxFilePath", presenter);
                    be = textBoxProgramFileName.GetBindingExpression(TextBox.TextProperty);
                    be.UpdateSource();
                }
            }
        }

        private ProgramActionsView _actionsView;

        private void OnExpandAllButton(object sender, RoutedEventArgs e)
        {
            Helper.ExpandCollapseAll(true, "Expander1", this.ListBox1, "ProgramElementTemplate", this.Resources);
        }

        private void OnCollapseAllButton(object sender, RoutedEventArgs e)
        {
            Helper.ExpandCollapseAll(false, "Expander1", this.ListBox1, "ProgramElementTemplate", this.Resources);
        }
    }
}
