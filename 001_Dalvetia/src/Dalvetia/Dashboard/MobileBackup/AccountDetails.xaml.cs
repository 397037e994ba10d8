using System.Windows.Controls;

namespace Dalvetia.Dashboard.MobileBackup
{
    /// <summary>
    /// The signed-in cloud account: its address, the change of its password and the sign-out.
    /// </summary>
    public partial class AccountDetails : Page
    {
        public AccountDetails()
        {
            InitializeComponent();
            DataContext = MobileBackupViewModel.Instance;
        }
    }
}
