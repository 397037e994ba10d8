using System.Windows;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The cloud account's new password, twice; MobileBackupViewModel's ChangePasswordCommand
    /// checks them and closes the window when they are accepted.
    /// </summary>
    public partial class ChangePasswordWindow : Window
    {
        public ChangePasswordWindow()
        {
            InitializeComponent();
            DataContext = MobileBackupViewModel.Instance;
        }

        private void newPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            MobileBackupViewModel.Instance.NewPassword = newPassword.Password;
        }

        private void confirmPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            MobileBackupViewModel.Instance.NewConfirmPassword = confirmPassword.Password;
        }
    }
}
