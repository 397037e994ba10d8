/*
 * Shows a sign-in window for one NAS device, sized to the main window. The user-name list comes
 * from the device info looked up on load. Return or the login button starts signIn on a new
 * thread, which maps the user's private share and the public share and records both paths on the
 * device info. On success it stores the credentials through NasAccountHelper.UpdateUser and closes
 * with a true result. On failure it shows a message chosen from the returned code, and editing the
 * password or changing the user hides that message again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using Dalvetia.Dashboard;
using Dalvetia.Dashboard.Devices;
using BackItUp.Common;
using Utilities;

namespace BackItUp
{
    /// <summary>
    /// Interaction logic for NasLogin.xaml
    /// </summary>
    public partial class NasLogin : Window
    {
        private string _deviceUniqueID;
        private NasDeviceInfo _nasDeviceInfo;

        /// <summary>
        /// Only the device ID is stored here; the device lookup waits for the Loaded event.
        /// </summary>
        public NasLogin(string deviceUniqueID)
        {
            InitializeComponent();
			
			// Min and max equal the main window's rendered size, which pins the dialog to it; the
			// max values are then reset from the main window's Height and Width.
			this.MinHeight = App.Current.MainWindow.ActualHeight;
            this.MaxHeight = App.Current.MainWindow.ActualHeight;
			this.MinWidth = App.Current.MainWindow.ActualWidth;
            this.MaxWidth = App.Current.MainWindow.ActualWidth;

            _deviceUniqueID = deviceUniqueID;

            this.Loaded += new RoutedEventHandler(NasLogin_Loaded);
            this.KeyDown += new KeyEventHandler(NasLogin_KeyDown);
            this.tbPassword.PasswordChanged += new RoutedEventHandler(tbPassword_PasswordChanged);
            this.MaxHeight = App.Current.MainWindow.Height;
            this.MaxWidth = App.Current.MainWindow.Width;
        }

        void tbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            RemoveError();
        }

        void NasLogin_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // btnLogin_Click uses neither argument, so null is passed for both.
                btnLogin_Click(null, null);
            }
        }

        void NasLogin_Loaded(object sender, RoutedEventArgs e)
        {
            // If no device matches the ID, the field stays null, the user list stays empty and
            // signIn returns before mapping anything.
            _nasDeviceInfo = NasInfoHelper.GetNasByID(_deviceUniqueID);
            if (_nasDeviceInfo != null)
            {
                List<string> userNameList = _nasDeviceInfo.AllUserNames;
                this.cbUserName.ItemsSource = userNameList;
                this.cbUserName.SelectedIndex = 0;
            }
            imgError.Source = DashboardUtilityFunctions.LoadResource("img_MessaginIcons_Fail.png") as ImageSource;
            RemoveError();
        }

        private void cbUserName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the password also raises PasswordChanged, so RemoveError runs from there as
            // well.
            tbPassword.Password = string.Empty;
            RemoveError();
        }

        /// <summary>
        /// Dispatcher.Invoke blocks until the delegate has run on the UI thread, so signIn can copy
        /// control values into locals and use them right after.
        /// </summary>
        private void Invoke(System.Action action)
        {
            this.Dispatcher.Invoke(action);
        }
        /// <summary>
        /// Runs on the worker thread started by btnLogin_Click, so every control access goes
        /// through Invoke.
        /// </summary>
        private void signIn()
        {
            string userName = string.Empty;
            string password = string.Empty;

            // get inputs
            Invoke(delegate {
                userName = cbUserName.Text.Trim();
                password = tbPassword.Password.Trim();
                });

            // An empty user, empty password or unknown device ends here, before the waiting mask
            // is shown, so nothing has to be undone.
            if (string.IsNullOrEmpty(userName))
                return;
            if (string.IsNullOrEmpty(password))
                return;
            if (_nasDeviceInfo == null)
                return;

            // do sign in
            Invoke(delegate {                
                this.WaitingMask.Visibility = Visibility.Visible;
                });

            string errorMsg;
            string privatePath = string.Format(@"\\{0}\{1}", _nasDeviceInfo.IP, userName);
            string publicSharePath = string.Format(@"\\{0}\Public", _nasDeviceInfo.IP);

            //clear
            NasMapHelper.ClearMapDrive(_nasDeviceInfo.IP);

            //login
            errorMsg = string.Empty;
            int ret = NasMapHelper.MapDrive(privatePath, userName, password, out errorMsg);
            AnalyticsHelper.TrackEvent("DeviceNAS", 1, "Manage", "Sign in", "0");

            // An empty out value is treated as failure; otherwise the out value is kept as the
            // drive letter of the mapped private path.
            if (string.IsNullOrEmpty(errorMsg))
            {
                Invoke(delegate {
                    // Code 1219 selects the assigned-folder conflict message, 1326 or 86 the
                    // incorrect-password message, and any other code the check-network message.
                    if (ret == 1219)
                    {
                        this.tbError.Text = UtilityFunctions.LoadString("IDS_NAS_CONFLICT_ASSIGNED_FOLDER");
                    }
                    else if (ret == 1326 || ret == 86)
                    {
                        this.tbError.Text = UtilityFunctions.LoadString("IDS_NAS_INCORRECT_PASSWORD");
                    }
                    else
                    {
                        this.tbError.Text = UtilityFunctions.LoadString("IDS_NAS_CHECK_NETWORK_TRY_AGAIN");
                    }
                    });

                Invoke(delegate {
                    DispError();
                    });

                Invoke(delegate {
                    this.WaitingMask.Visibility = Visibility.Collapsed;
                    });
            }
            else
            {
                // IsPathEqual stops a second entry for the same network path when the user signs
                // in again.
                if (_nasDeviceInfo.MapPaths.FirstOrDefault(o => o.IsPathEqual(privatePath)) == null)
                    _nasDeviceInfo.MapPaths.Add(new NasMapPath() { NetWorkPath = privatePath, PathType = NasPathType.Private, DriverLetter = errorMsg });

                string errorPbulic = NasMapHelper.MapDrive(publicSharePath);
                if (_nasDeviceInfo.MapPaths.FirstOrDefault(o => o.IsPathEqual(publicSharePath)) == null)
                    _nasDeviceInfo.MapPaths.Add(new NasMapPath() { NetWorkPath = publicSharePath, PathType = NasPathType.Public, DriverLetter = errorPbulic });

                // Credentials are stored only in this branch, after the private share was mapped.
                NasAccountHelper.UpdateUser(userName, password, _nasDeviceInfo.UniqueId);

                Invoke(delegate {
                    // Setting DialogResult makes the ShowDialog call return true.
                    DialogResult = true;
                    this.Close();
                    });
            }
            // This runs after both branches, so the public share is mapped even when the private
            // sign-in failed.
            string ls = NasMapHelper.MapDrive(publicSharePath);
            if (_nasDeviceInfo.MapPaths.FirstOrDefault(o => o.IsPathEqual(publicSharePath)) == null)
                _nasDeviceInfo.MapPaths.Add(new NasMapPath() { NetWorkPath = publicSharePath, PathType = NasPathType.Public, DriverLetter = ls });
        }

        /// <summary>
        /// login
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // A separate thread keeps the UI responsive while shares are mapped; each click or
            // Return starts another thread.
            Thread t = new Thread(signIn);
            t.Start();
        }

        /// <summary>
        /// drag window
        /// </summary>
        private void gridTop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Exceptions from DragMove are logged and not rethrown.
            try
            {
                this.DragMove();
            }
            catch (Exception ex)
            {
                Utilities.Log.Loger.WriteLine("NasLogin.gridTop_MouseLeftButtonDown ex {0}", ex.ToString());
            }
        }

        /// <summary>
        /// close
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region error dispplay
        /// <summary>
        /// Hides the password hint, shows its error text and the error panel, and turns the
        /// password box red.
        /// </summary>
        private void DispError()
        {
            Visibility v = this.tbkPassword_Error.Visibility = this.spError.Visibility = Visibility.Visible;
            this.tbkPassword.Visibility = Visibility.Collapsed;
            this.tbPassword.BorderBrush = this.tbPassword.Foreground = Brushes.Red;
        }

        /// <summary>
        /// Undoes DispError, restoring the hint and a gray password box.
        /// </summary>
        private void RemoveError()
        {
            Visibility v = this.tbkPassword_Error.Visibility = this.spError.Visibility = Visibility.Collapsed;
            this.tbkPassword.Visibility = Visibility.Visible;
            this.tbPassword.BorderBrush = this.tbPassword.Foreground = Brushes.Gray;
        }
        #endregion
    }
}
