/*
 * Runs the mobile backup page, where the user logs in or registers before seeing the backup plan.
 * The page binds to the shared MobileBackupViewModel singleton and hands it what bindings can't
 * carry: the passwords from three password boxes. Edits clear the view model's foreground flags.
 * The Loaded handler sets the refresh button and the analytics view from Step, and Return in each
 * field moves focus to the next.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BackItUp.Common;
using BackItUp.Common.Converters;

namespace Dalvetia.Dashboard
{
	/// <summary>
	/// Interaction logic for MobileBackupPage.xaml
	/// </summary>
    public partial class MobileBackupPage : Page, System.ComponentModel.INotifyPropertyChanged
    {
	    #region Variables

	    /// <summary>
	    /// Last email text that passed the length check; it is seeded in the constructor and
	    /// restored when an edit reaches 255 characters.
	    /// </summary>
	    private string preEmailAddress;

	    #endregion Variables

	    #region Construction
		public MobileBackupPage()
		{
            this.InitializeComponent();

			// Insert code required on object creation below this point.
			this.DataContext = MobileBackupViewModel.Instance;
            // The handler reads Step when the page is loaded, not at construction, so it reflects
            // whatever step the singleton is in by then.
            this.Loaded += new RoutedEventHandler(MobileBackupPage_Loaded);

			// The view model is a static singleton that outlives this page, so its foreground and
			// forgot-password flags are cleared for each new page instance.
			MobileBackupViewModel.Instance.ShowPasswordForeground = false;
		    MobileBackupViewModel.Instance.ShowEmailForeground = false;
			MobileBackupViewModel.Instance.ShowConfirmPasswordForeground = false;
            MobileBackupViewModel.Instance.ShowForgotPasswordMegs = false;
		    // Runs after InitializeComponent so registerName exists; its starting text becomes the
		    // first value to fall back to.
		    preEmailAddress = registerName.Text;
		}
		#endregion Construction

		#region Event Handle
        void MobileBackupPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The refresh button is shown only at the BackupPlan step and hidden at every other
            // step.
            if (MobileBackupViewModel.Instance.Step == MobileBackupSteps.BackupPlan)
            {
                MainWindowViewModel.Instance.IsShowRefreshButton = true;
            }
            else
            {
                MainWindowViewModel.Instance.IsShowRefreshButton = false;
            }

            // Login, Register and LoginRegister all count as one login screen view, and BackupPlan
            // counts as a backup view; any other step records nothing.
            if (MobileBackupViewModel.Instance.Step == MobileBackupSteps.Login ||
                MobileBackupViewModel.Instance.Step == MobileBackupSteps.Register ||
                MobileBackupViewModel.Instance.Step == MobileBackupSteps.LoginRegister)
            {
                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.MobileLogin);
            }
            else if (MobileBackupViewModel.Instance.Step == MobileBackupSteps.BackupPlan)
            {
                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.MobileBackup);
            }
        }
		#region Login

        private void btnPlan_Click(object sender, RoutedEventArgs e)
        {
            // Only the Step value changes here; this handler navigates nowhere itself.
            MobileBackupViewModel.Instance.Step = MobileBackupSteps.BackupPlan;
        }

        private void btnAccount_Click(object sender, RoutedEventArgs e)
        {
            MobileBackupViewModel.Instance.GotoAccountDetailPage();
        }

        private void btnTutorial_Click(object sender, RoutedEventArgs e)
        {
            MobileBackupTutorialWindow tutorial = new MobileBackupTutorialWindow();
            tutorial.Owner = Application.Current.MainWindow;
            // The tutorial window is owned by the main window and shown modally, so this handler
            // returns only after it closes.
            tutorial.ShowDialog();
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

		/// <summary>
		/// Set the PasswordBox to the indicated selection.
		/// </summary>
		/// <param name="passwordBox">The PasswordBox to affect.</param>
		/// <param name="start">The beginning selection index to select, -1 to unselect.</param>
		/// <param name="length">The length of the selection, 0 means to not select.</param>
		static void SetPasswordBoxSelection(PasswordBox passwordBox, int start, int length)
		{
			// get the Select() method from PasswordBox
			System.Reflection.MethodInfo selectMethod =
				passwordBox.GetType().GetMethod("Select",
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

			// invoke Select() to set the selection
			selectMethod.Invoke(passwordBox, new object[] { start, length });
		}

		private void pbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            MobileBackupViewModel.Instance.ShowPasswordForeground = false;
            MobileBackupViewModel.Instance.ShowEmailForeground = false;
            MobileBackupViewModel.Instance.ShowConfirmPasswordForeground = false;

			// Set the cursor to the end of the input.
			var me = sender as PasswordBox;
			// A password can't be bound: each box hands its own to the view model.
			if (me == loginPassword)
			{
				MobileBackupViewModel.Instance.LoginPassword = me.Password;
			}
			else if (me == newPassword)
			{
				MobileBackupViewModel.Instance.RegisterPassword = me.Password;
			}
			else
			{
				// Any box other than loginPassword or newPassword is taken to be the confirm box.
				MobileBackupViewModel.Instance.RegisterConfirmPassword = me.Password;
			}
			// Start and length are both one past the current length; for a 3-character password
			// this calls Select(4, 4).
			SetPasswordBoxSelection(me, me.Password.Length + 1, me.Password.Length + 1);
        }

        private void tbEmail_EmailChanged(object sender, RoutedEventArgs e)
        {
            MainWindowViewModel.Instance.IsShowWarn = false;
            // At 255 characters or more, the previous text is restored and a warning is shown. The
            // return then skips clearing the flags and updating preEmailAddress.
            if (registerName.Text.Length >= 255)
            {
                registerName.Text = preEmailAddress;
                MainWindowViewModel.Instance.WarnContent = Utilities.UtilityFunctions.LoadString("IDS_EMAILADDRESS_TOOLONG");
                MainWindowViewModel.Instance.IsShowWarn = true;
                return;
            }

            MobileBackupViewModel.Instance.ShowPasswordForeground = false;
            MobileBackupViewModel.Instance.ShowEmailForeground = false;
            MobileBackupViewModel.Instance.ShowConfirmPasswordForeground = false;
            preEmailAddress = registerName.Text;
        }

        private void loginUserNameArea_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void loginPassword_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void Register_Click(object sender, RoutedEventArgs e)
        {
        }

        private void loginArea_KeyDown(object sender, KeyEventArgs e)
        {
            // The key is matched by its name string, and Return moves focus from the login name to
            // loginPassword.
            if (e.Key.ToString() == "Return")
            {
                loginPassword.Focus();
            }
        }

        private void loginPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.ToString() == "Return")
            {
                // Focus only moves to the sign-in button; nothing is clicked.
                this.btnSignin.Focus();
            }
        }

        private void registerName_KeyDown(object sender, KeyEventArgs e)
        {
            // In the registration chain, Return moves focus from registerName to newPassword, then
            // to confirmPassword, then to the register button.
            if (e.Key.ToString() == "Return")
            {
                newPassword.Focus();
            }
        }

        private void newPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.ToString() == "Return")
            {
                confirmPassword.Focus();
            }
        }

        private void confirmPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.ToString() == "Return")
            {
                this.registerButton.Focus();
            }
        }
		#endregion

		#endregion Event Handle
    }
}
