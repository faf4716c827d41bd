using System.Windows;
using MeldeDex.ViewModel;

namespace MeldeDex.View
{
    /// <summary>
    /// The registration and update-details dialog of <see cref="RegistrationFormViewModel"/>.
    /// </summary>
    public partial class RegistrationWindow
    {
        public RegistrationWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The boxes are checked in plain text; the view model gets them encrypted, the same
        /// encrypted text for both when they match.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            var vm = (RegistrationFormViewModel)DataContext;
            vm.ValidatePassword(PasswordBox.SecurePassword);
            vm.ValidateAuthenticationPassword(AuthenticationPasswordBox.SecurePassword);
            vm.Password = Helper.EncryptPassword(PasswordBox.SecurePassword);
            vm.AuthenticationPassword = PasswordBox.Password == AuthenticationPasswordBox.Password
                ? vm.Password
                : Helper.EncryptPassword(AuthenticationPasswordBox.SecurePassword);
        }
    }
}
