/*
 * Lets a user sign in to and out of a NAS by mapping its shares to drive letters, and opens the
 * device's manage page. GetNasInfo takes the NAS data from the DataContext and, once found, caches
 * it in the two fields that every handler reads. btnLogin_Click and the Enter key run signIn on a
 * new thread. signIn reads the inputs and updates controls through Dispatcher.Invoke, and records
 * each mapping in the device's MapPaths list. IsSignIn keeps the button text, input enabling and
 * the panel's IsDisplayInfo in step, and MainWindow's device-change event resets it when the
 * private drive is gone.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Dalvetia.Dashboard.Devices;
using Utilities;
using Utilities.Log;

namespace Dalvetia.Dashboard.DeviceSettings
{
    /// <summary>
    /// Interaction logic for NasManagePanelUserControl.xaml
    /// </summary>
    public partial class NasManagePanelUserControl : UserControl
    {
        private const string privateSharePathFormat = "\\\\{0}\\{1}";                             //private share path format, for example "\\192.168.100.100\Manager"

        /// <summary>
        /// Set only by GetNasInfo and never reread once set. Its MapPaths list is the record of
        /// mapped shares that the sign-in, sign-out and device-change code all search.
        /// </summary>
        private NasDeviceInfo _nasDeviceInfo;
        /// <summary>
        /// Indicate the nas disk which be set is mapped or not.
        /// </summary>
        private bool _isSignIn;

        /// <summary>
        /// Panel data taken from the DataContext. It receives error messages, IsDisplayInfo and
        /// RefreshInfoData calls, and is null when the DataContext is of another type.
        /// </summary>
        private NasManagePanelData _nasManageData;

        /// <summary>
        /// The setter does nothing when the value is unchanged. It touches controls, so signIn,
        /// which runs off the UI thread, sets it through Invoke. Signing out also clears the
        /// password box, which raises PasswordChanged and so RemoveError.
        /// </summary>
        public bool IsSignIn
        {
            get
            {
                return _isSignIn;
            }
            set
            {
                if (_isSignIn != value)
                {
                    if (value)
                    {
                        btnLogin.Content = UtilityFunctions.LoadString("IDS_WEB_SIGNOUT");
                        cbUserName.IsEnabled = tbPassword.IsEnabled = false;
                    }
                    else
                    {
                        tbPassword.Password = string.Empty;
                        btnLogin.Content = UtilityFunctions.LoadString("IDS_WEB_SIGNIN");
                        cbUserName.IsEnabled = tbPassword.IsEnabled = true;
                    }
                    if (_nasManageData != null)
                    {
                        _nasManageData.IsDisplayInfo = value;
                    }

                    _isSignIn = value;
                }
            }
        }

        public NasManagePanelUserControl()
        {
            InitializeComponent();
            this.Loaded += NasManagePanelUserControl_Loaded;
            this.KeyDown += NasManagePanelUserControl_KeyDown;

            btnLink.Click += btnLink_Click;
            tbPassword.PasswordChanged += tbPassword_PasswordChanged;

            // The subscription is to a static event, so the handler can run before Loaded. It
            // returns early until GetNasInfo has found the NAS data.
            MainWindow.DeviceChanged += WindowMain_DeviceChanged;
        }

        /// <summary>
        /// Forces the signed-out state and sets DeviceSettings.TabSelectedIndex to 1 when the NAS
        /// has no private mapping or its drive letter no longer exists as a directory; otherwise
        /// nothing changes. Any exception is logged and swallowed.
        /// </summary>
        private void WindowMain_DeviceChanged()
        {
            try
            {
                if (_nasDeviceInfo == null || _nasManageData == null)
                {
                    return;
                }


                var privateInfo = _nasDeviceInfo.MapPaths.FirstOrDefault(o => o.PathType == NasPathType.Private);
                if (privateInfo == null)
                {
                    IsSignIn = false;
                    Devices.DeviceSettings.Instance.TabSelectedIndex = 1;
                    return;
                }

                // The drive letter is checked as a directory path, so a private drive that
                // disappears outside this panel also counts as signed out.
                if (!Directory.Exists(privateInfo.DriverLetter))
                {
                    IsSignIn = false;
                    Devices.DeviceSettings.Instance.TabSelectedIndex = 1;
                    return;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("NasManagePanelUserControl.WindowMain_DeviceChanged ex {0}", ex.ToString());
            }
        }

        private void tbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            RemoveError();
        }

        /// <summary>
        /// Opens the manage page through GotoManagePage when the device UDN equals
        /// NasInfoHelper.CirusUDN, and through GotoCumulusManagePage otherwise. The typed
        /// credentials are passed trimmed, empty ones included.
        /// </summary>
        void btnLink_Click(object sender, RoutedEventArgs e)
        {
            GetNasInfo();
            var userName = cbUserName.Text.Trim();
            var password = tbPassword.Password.Trim();

            if (_nasDeviceInfo.DeviceUDN != NasInfoHelper.CirusUDN)
            {
                NasInfoHelper.GotoCumulusManagePage(_nasDeviceInfo.IP, userName, password);
                return;
            }
            NasInfoHelper.GotoManagePage(_nasDeviceInfo.IP, userName, password);
        }

        /// <summary>
        /// Enter anywhere in the control goes through btnLogin_Click, so it toggles the state: it
        /// signs in when signed out and signs out when signed in.
        /// </summary>
        void NasManagePanelUserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnLogin_Click(null, null);
            }
        }

        /// <summary>
        /// Fills the user list from AllUserNames and preselects the user of an existing private
        /// mapping, else the first entry.
        /// </summary>
        void NasManagePanelUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            GetNasInfo();
            if (_nasDeviceInfo != null)
            {
                var users = _nasDeviceInfo.AllUserNames;
                cbUserName.ItemsSource = users;
                var privateInfo = _nasDeviceInfo.MapPaths.FirstOrDefault(o => o.PathType == NasPathType.Private);
                if (privateInfo != null)
                {
                    cbUserName.SelectedValue = privateInfo.LoginUserName;
                }
                else
                {
                    cbUserName.SelectedIndex = 0;
                }
            }

            RemoveError();
        }


        #region logic

        /// <summary>
        /// Dispatcher.Invoke runs the action synchronously on the UI thread, so values assigned
        /// inside the lambda are ready on the next line of signIn.
        /// </summary>
        private void Invoke(Action a)
        {
            this.Dispatcher.Invoke(a);
        }

        /// <summary>
        /// Runs on a worker thread and toggles the session based on _isSignIn: when signed out it
        /// maps the private and public shares, and when signed in it unmaps the private one. It
        /// returns silently, before the waiting mask is shown, if the user name or password is
        /// empty or no NAS data is found, so an empty password stops sign-out too.
        /// </summary>
        private void signIn()
        {
            string userName = string.Empty;
            string password = string.Empty;

            Invoke(() =>
            {
                userName = cbUserName.Text.Trim();
                password = tbPassword.Password.Trim();
            });

            if (string.IsNullOrEmpty(userName))
            {
                return;
            }

            if (string.IsNullOrEmpty(password))
            {
                return;
            }

            GetNasInfo();
            if (_nasDeviceInfo == null)
            {
                return;
            }
            Invoke(() =>
            {
                WaitingMask.Visibility = Visibility.Visible;
            });


            // map path
            if (!_isSignIn)
            {
                string privatePath = string.Format(privateSharePathFormat, _nasDeviceInfo.IP, userName);
                string publicSharePath = string.Format("\\\\{0}\\Public", _nasDeviceInfo.IP);

                // clear map path
                NasMapHelper.ClearMapDrive(_nasDeviceInfo.IP);

                // map private drive
                string driver = string.Empty;
                int errorCode = 0;
                string msg = string.Empty;
                // MapDrive returns a numeric code and gives the assigned drive letter through
                // driver. An empty letter, not the code, decides that mapping failed.
                errorCode = NasMapHelper.MapDrive(privatePath, userName, password, out driver);

                if (string.IsNullOrEmpty(driver))
                {
                    // Code 1219 shows the conflict message. Codes 1326 and 86 show the
                    // incorrect-password message and mark the password box red. Any other code
                    // shows the check-network message. Only the password case changes controls,
                    // because DispError acts only when its flag is true.
                    if (errorCode == 1219)
                    {
                        _nasManageData.ErrorMessage = UtilityFunctions.LoadString("IDS_NAS_CONFLICT_ASSIGNED_FOLDER");
                        Invoke(() => { DispError(false); });
                    }
                    else if (errorCode == 1326 || errorCode == 86)
                    {
                        _nasManageData.ErrorMessage = UtilityFunctions.LoadString("IDS_NAS_INCORRECT_PASSWORD");
                        Invoke(() => { DispError(true); });
                    }
                    else
                    {
                        _nasManageData.ErrorMessage = UtilityFunctions.LoadString("IDS_NAS_CHECK_NETWORK_TRY_AGAIN");
                        Invoke(() => { DispError(false); });
                    }
                    // The same message is copied to the main window's ErrorContent, which the
                    // success branch clears.
                    MainWindowViewModel.Instance.ErrorContent = _nasManageData.ErrorMessage;                 
                }
                else
                {
                    MainWindowViewModel.Instance.ErrorContent = string.Empty;
                    // A mapping is recorded only when no entry with an equal path exists, so
                    // repeated sign-ins add no duplicates. An existing entry keeps its old drive
                    // letter.
                    if (_nasDeviceInfo.MapPaths.FirstOrDefault(o => o.IsPathEqual(privatePath)) == null)
                    {
                        _nasDeviceInfo.MapPaths.Add(new NasMapPath()
                        {
                            NetWorkPath = privatePath,
                            PathType = NasPathType.Private,
                            DriverLetter = driver
                        });
                    }
                    // Stores the credentials against the device UniqueId.
                    // cbUserName_SelectionChanged reads the password back to refill the box and
                    // choose the shown state.
                    NasAccountHelper.UpdateUser(userName, password, _nasDeviceInfo.UniqueId);
                    Invoke(() =>
                    {
                        IsSignIn = true;
                        RemoveError();
                    });
                }

                // map public drive
                string publicDriver = string.Empty;
                // The public share is mapped after the private attempt whether that attempt
                // succeeded or not. It uses the overload without credentials, which returns only
                // the drive letter.
                publicDriver = NasMapHelper.MapDrive(publicSharePath);
                if (_nasDeviceInfo.MapPaths.FirstOrDefault(o => o.IsPathEqual(publicSharePath)) == null)
                {
                    _nasDeviceInfo.MapPaths.Add(new NasMapPath()
                    {
                        NetWorkPath = publicSharePath,
                        PathType = NasPathType.Public,
                        DriverLetter = publicDriver
                    });
                }

                //show info
                if (_nasManageData != null)
                {
                    // Called even when the private mapping failed, with MapPaths holding whatever
                    // mappings were recorded.
                    _nasManageData.RefreshInfoData(_nasDeviceInfo);
                }
            }
            else
            {
                // Storing an empty password for the user means that cbUserName_SelectionChanged,
                // on reading it back, shows the sign-in state.
                NasAccountHelper.UpdateUser(userName, string.Empty, _nasDeviceInfo.UniqueId);

                string privateDrv = string.Empty;
                string privatePath = string.Format(privateSharePathFormat, _nasDeviceInfo.IP, userName);
                // Matches the private entry whose path is built from the current user name. The
                // entry is removed from MapPaths even when it has no drive letter to unmap.
                var privateInfo = _nasDeviceInfo.MapPaths.FirstOrDefault(o => o.PathType == NasPathType.Private && o.IsPathEqual(privatePath));
                if (privateInfo != null)
                {
                    privateDrv = privateInfo.DriverLetter;
                    if (!string.IsNullOrEmpty(privateDrv))
                    {
                        // Only the private drive is unmapped; the public mapping remains.
                        NasMapHelper.UnMapDrive(privateDrv, privateInfo.NetWorkPath);
                    }
                    _nasDeviceInfo.MapPaths.Remove(privateInfo);
                }

                Invoke(() =>
                {
                    IsSignIn = false;
                });
            }

            // Both branches reach this point, so the mask shown above is hidden whenever signIn
            // ends without an exception.
            Invoke(() =>
            {
                WaitingMask.Visibility = Visibility.Collapsed;
            });
        }

        void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            new Thread(signIn).Start();
        }

        /// <summary>
        /// Loads the stored password for the chosen user and treats a non-empty one as already
        /// signed in, so IsSignIn switches the button text and disables the inputs. An empty or
        /// non-string selection returns without changes.
        /// </summary>
        private void cbUserName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string userName = cbUserName.SelectedItem as string;
            if (string.IsNullOrEmpty(userName))
            {
                return;
            }

            GetNasInfo();
            if (_nasDeviceInfo == null)
            {
                return;
            }

            var password = NasAccountHelper.GetUserPassword(userName, _nasDeviceInfo.UniqueId);
            tbPassword.Password = password;

            if (string.IsNullOrEmpty(password))
            {
                btnLogin.Content = UtilityFunctions.LoadString("IDS_WEB_SIGNIN");
                IsSignIn = false;
            }
            else
            {
                btnLogin.Content = UtilityFunctions.LoadString("IDS_WEB_SIGNOUT");
                IsSignIn = true;
            }
            RemoveError();
        }

        /// <summary>
        /// Once _nasDeviceInfo is set, this returns at once, so a later DataContext change is not
        /// picked up. While the DataContext is not a NasManagePanelData, both fields stay null and
        /// callers must check them.
        /// </summary>
        private void GetNasInfo()
        {
            if (_nasDeviceInfo != null)
            {
                return;
            }

            _nasManageData = this.DataContext as NasManagePanelData;
            if (_nasManageData != null)
            {
                _nasDeviceInfo = _nasManageData.NasDeviceInfo;
            }
        }

        /// <summary>
        /// change ui when the error is occured
        /// </summary>
        /// <param name="isPasswordError"></param>
        private void DispError(bool isPasswordError)
        {
            // A false flag leaves every control unchanged, so errors other than password errors
            // surface only through the message text.
            if (isPasswordError)
            {
                tbkPassword_Error.Visibility = Visibility.Visible;
                tbkPassword.Visibility = Visibility.Collapsed;
                tbPassword.BorderBrush = tbPassword.Foreground = Brushes.Red;
            }
        }

        /// <summary>
        /// change ui when the error is fixed
        /// </summary>
        private void RemoveError()
        {
            // Undoes DispError: it hides the error text, shows the normal label and resets the
            // password box border and text to a fixed grey.
            tbkPassword_Error.Visibility = Visibility.Collapsed;
            tbkPassword.Visibility = Visibility.Visible;
            tbPassword.BorderBrush = tbPassword.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
        }
        #endregion
    }
}
