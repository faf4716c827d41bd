using System.Windows;
using MeldeDex.ViewModel;

namespace MeldeDex.View
{
    /// <summary>
    /// The sign-in dialog of <see cref="SignInViewModel"/>.
    /// </summary>
    public partial class SignInView
    {
        public SignInView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model gets the password encrypted, as the sign-in expects it.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((SignInViewModel)DataContext).Password = Helper.EncryptPassword(PasswordBox.SecurePassword);
        }
    }
}
