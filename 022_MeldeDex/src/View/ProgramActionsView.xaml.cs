/*
 * A dialog window over a ProgramElementViewModel that strips the system menu from its title bar
 * once shown, and expands or collapses the action expanders in its list when the buttons are
 * clicked.
 */
using System.Windows.Interop;

/// <summary>
/// Interaction logic for ProgramActionsView.xaml
/// </summary>
namespace MeldeDex.View
{
    using System;
    using System.Windows;

    using MeldeDex.ViewModel;
    using CalreTec.WPF.Helpers;
    using System.Windows.Controls;
    using System.Runtime.InteropServices;
    public partial class ProgramActionsView : Window
    {
        public ProgramActionsView()
        {
            this.InitializeComponent();
            this.DataContextChanged += ProgramActionsView_DataContextChanged;
            this.Loaded += ProgramActionsView_Loaded;
        }

        private void ProgramActionsView_Loaded(object sender, RoutedEventArgs e)
        {
            // The native handle exists only after the window has been created, so this runs on
            // Loaded rather than in the constructor; clearing just the WS_SYSMENU bit removes the
            // title-bar menu and its close button and keeps every other style bit.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }
        private void ProgramActionsView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Becomes null whenever the new DataContext is not a ProgramElementViewModel.
            Vm = e.NewValue as ProgramElementViewModel;
        }

        public ProgramElementViewModel Vm { get; set; }

        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        private void OnExpandAllButton(object sender, RoutedEventArgs e)
        {
            // The expander name and template key must match those declared in the XAML.
            Helper.ExpandCollapseAll(true, "ExpanderAction", this.ActionsListBox, "ActionDataTemplate", this.Resources);
        }
        private void OnCollapseAllButton(object sender, RoutedEventArgs e)
        {
            Helper.ExpandCollapseAll(false, "ExpanderAction", this.ActionsListBox, "ActionDataTemplate", this.Resources);
        }

    }
}
