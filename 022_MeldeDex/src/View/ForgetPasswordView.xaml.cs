/*
 * Sets up the password-reset view. It hides the window's system menu once loaded and wires the
 * Enter key and the button into two command groups. Each group first pushes the focused text box's
 * value into its binding, then runs OnEnterPressed and then the view model's Ok command. Both
 * groups are built again whenever the DataContext changes.
 */
using MeldeDex.ViewModel;
using GalaSoft.MvvmLight.Command;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using CalreTec.WPF.Extensions;

namespace MeldeDex.View
{
    /// <summary>
    /// Interaction logic for ForgetPasswordView.xaml
    /// </summary>
    public partial class ForgetPasswordView
    {
        
        private const int GWL_STYLE = -16; //Win32 index of the window style
        private const int WS_SYSMENU = 0x80000; //Win32 style flag for the title bar's system menu

        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(System.IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(System.IntPtr hWnd, int nIndex, int dwNewLong);

        private RelayCommand _onEnterPressed;
        private ForgetPasswordViewModel _vm;

        /// <summary>
        /// Created lazily on first read, so both command groups share one instance.
        /// </summary>
        public RelayCommand OnEnterPressed
        {
            get
            {
                return _onEnterPressed ??
                       (_onEnterPressed = new RelayCommand(() =>
                       {
                       }));
            }
        }

        public ForgetPasswordView()
        {
            InitializeComponent();

            // The window handle exists only after the window has loaded, so the style change is
            // made here.
            Loaded += (sender, args) =>
            {
                var hwnd = new WindowInteropHelper(this).Handle;
                // Clearing WS_SYSMENU hides the system menu, and with it the title bar's close
                // button.
                SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
            };

            // Covers a DataContext that is already set when the constructor runs. Later changes
            // are handled by the DataContextChanged handler.
            if (DataContext != null) 
            {
                _vm = (ForgetPasswordViewModel)DataContext;
                // The flush command comes first, so text being typed reaches the view model before
                // Ok runs.
                KeyBindingSignInCommandGroup.Commands.Add(FlushFocusedTextBoxBindingCommand.Instance);
                KeyBindingSignInCommandGroup.Commands.Add(OnEnterPressed);
                KeyBindingSignInCommandGroup.Commands.Add(_vm.Ok);
                ButtonCommandGroup.Commands.Add(FlushFocusedTextBoxBindingCommand.Instance);
                ButtonCommandGroup.Commands.Add(OnEnterPressed);
                ButtonCommandGroup.Commands.Add(_vm.Ok);
            }

            DataContextChanged += ForgetPasswordView_DataContextChanged;
        }

        private void ForgetPasswordView_DataContextChanged(object sender,
          DependencyPropertyChangedEventArgs e)
        {
            _vm = (ForgetPasswordViewModel)DataContext;
            // Each group is cleared before refilling, so a changed DataContext never leaves
            // duplicate or stale commands.
            KeyBindingSignInCommandGroup.Commands.Clear();
            KeyBindingSignInCommandGroup.Commands.Add(FlushFocusedTextBoxBindingCommand.Instance);
            KeyBindingSignInCommandGroup.Commands.Add(OnEnterPressed);
            KeyBindingSignInCommandGroup.Commands.Add(_vm.Ok);
            ButtonCommandGroup.Commands.Clear();
            ButtonCommandGroup.Commands.Add(FlushFocusedTextBoxBindingCommand.Instance);
            ButtonCommandGroup.Commands.Add(OnEnterPressed);
            ButtonCommandGroup.Commands.Add(_vm.Ok);
        }
    }
}
