/*
 * Drives the dashboard's mobile-backup page. One shared view model moves the user through the
 * login, registration, account-detail and backup-plan views. It checks form input locally, then
 * hands the work to named task queues from TaskQueueTable: "Init", "LoginSession",
 * "RegisterSession", "ChangePasswordSession" and "LogoutSession". Each request subscribes one-shot
 * TaskStarting and Finished handlers that show and hide the main window's loading splash. On
 * completion they rebuild the plan list from LocalDataManager, set Step and the main window's
 * login state, and, after init, login or registration, pass the session token to
 * MobileWifiService. The plan list is locked and handed out only as copies, which RefreshPlans and
 * RefreshCloudLoginStatus walk to update plan UIs and start idle cloud backups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Ellemex.BackItUp.ViewModels;
using System.Windows.Input;
using Ellemex.BackItUp.Commands;
using BackItUp.Common;
using BackItUp.Common.Converters;
using System.Xml.Serialization;
using Dalvetia.Dashboard.NordeRix;
using Dalvetia.Dashboard.Models;
using Dalvetia.Dashboard.Properties;
using Utilities.Log;
using BackItUp.WebAccess;
using Ellemex.BackItUp.Navigation;
using UserDataCollection;

namespace Dalvetia.Dashboard
{
    public class MobileBackupViewModel : ViewModelBase, IHelpContextController
    {
        /// <summary>
        /// Account-type string that OnLogin and OnRegister compare the command parameter against
        /// with an exact, case-sensitive Equals; any other parameter value leads to no queued work.
        /// </summary>
        private const string DALVETIA = "Dalvetia";

        #region internal class
        /// <summary>
        /// Integer codes stored in BackupIsRunningOnType. RefreshPlans tests them with a modulo
        /// against Cloud, so they are plain static fields rather than an enum.
        /// </summary>
        public static class BackupOnType
        {
            public static int None = 0;
            /// <summary>
            /// Used as a divisor in RefreshPlans: a running type of 67 gives 67 % 67 == 0 and
            /// counts as cloud, while WiFi's 73 gives 73 % 67 == 6 and does not.
            /// </summary>
            public static int Cloud = 67;
            public static int WiFi = 73;
        }
        #endregion

        #region Field
        /// <summary>
        /// Backing field for Step. It starts at Login, and the constructor may replace it later
        /// through the queued init work.
        /// </summary>
        MobileBackupSteps _step = MobileBackupSteps.Login;
        /// <summary>
        /// These four public flags back the Show*Foreground properties. The Dis*Error helpers only
        /// ever set them to true, and OnJump2Register and OnRegisterCancel reset them to false.
        /// </summary>
        public bool _showPasswordForeground = false;
        public bool _showEmailForeground = false;
        public bool _showConfirmPasswordForeground = false;
        public bool _showForgotPasswordMegs = false;

        string _newPassword = string.Empty;
        string _newConfirmPassword = string.Empty;
        /// <summary>
        /// Lazily created by the Instance getter. The constructor is private, so this is the only
        /// object of the class.
        /// </summary>
        static MobileBackupViewModel instance = null;

        /// <summary>
        /// Holds one of the BackupOnType codes. Only RefreshPlans reads it, to decide whether idle
        /// cloud plans may be started.
        /// </summary>
        int _backupIsRunningOnType = BackupOnType.None;

        /// <summary>
        /// Command objects are created on first access by their properties and cached here, so the
        /// view always binds to the same instance.
        /// </summary>
        ICommand _openForgetPasswordCommand;
        ICommand _openAppstoreCommand;
        ICommand _openGooglePlayCommand;
        ICommand _refreshMobilePlansCommand;
        ICommand _changePasswordCommand;
        ICommand _loginCommand;
        ICommand _showChangePasswordWindowCommand;
        ICommand _registerCommand;
        ICommand _registerCancelCommand;
        ICommand _jump2RegisterCommand;
        ICommand _logoutCommand;

        string _registerUserName = string.Empty;
        string _registerPassword = string.Empty;
        string _registerConfirmPassword = string.Empty;
        /// <summary>
        /// Guarded by lock(_myPlans) in ClearPlan, CopyPlanList and AddPlan. Readers get a copy
        /// through MyPlans rather than this list itself.
        /// </summary>
        private List<MobileBackupPlanUI> _myPlans = new List<MobileBackupPlanUI>();
        private string _changePasswordError = string.Empty;

        #endregion


        #region Constructor
        /// <summary>
        /// Chooses the starting view from the stored token. With no token the page stays on Login.
        /// With a token, InitMobileBackupData queues background loading, and its Finished handler
        /// later switches Step to LoginSuccess or BackupPlan.
        /// </summary>
        MobileBackupViewModel()
        {
            // An empty or null token both count as signed out.
            if (string.IsNullOrEmpty(LocalDataManager.Instance.LocalUserData.token))
            {
                Step = MobileBackupSteps.Login;
            }
            else
            {
                InitMobileBackupData();
            }            
        }
        #endregion

        #region Properties
        /// <summary>
        /// The single instance, created at the dashboard's start (App), so that a saved account's
        /// start-up runs whether or not the page is opened.
        /// </summary>
        public static MobileBackupViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MobileBackupViewModel();
                }
                return instance;
            }
        }



        /// <summary>
        /// The page's state value. The view picks which sub-page to show from it, and handlers
        /// across this class move it between Login, Register, LoginSuccess, AccountDetail and
        /// BackupPlan.
        /// </summary>
        public MobileBackupSteps Step { 
            get
            {
                // Reading Step has a side effect: each read shows the main window's refresh button
                // only when the step is BackupPlan and hides it otherwise. So a binding refresh of
                // Step keeps the button in line.
                if (_step == MobileBackupSteps.BackupPlan)
                {
                    MainWindowViewModel.Instance.IsShowRefreshButton = true;
                }
                else
                {
                    MainWindowViewModel.Instance.IsShowRefreshButton = false;
                }
                   return _step;
            }
            set
            {
                // No equality check: every assignment, even to the current step, clears the error
                // text, logs and raises PropertyChanged.
                _step = value;
                // Any step change wipes the main window's error message. Handlers that switch
                // steps therefore start the new view without a leftover validation error.
                MainWindowViewModel.Instance.ErrorContent = "";
                Loger.WriteLine("[dev] here step value changed {0}", _step.ToString());
                OnPropertyChanged("Step");
            }
        }

        /// <summary>
        /// Plain stores with no change notification. The change-password window writes them,
        /// onChangePassword reads them, and OnShowChangePasswordWindow resets them before each
        /// dialog.
        /// </summary>
        public string NewPassword
        {
            get { return _newPassword; }
            set { _newPassword = value; }
        }

        public string NewConfirmPassword
        {
            get { return _newConfirmPassword; }
            set { _newConfirmPassword = value; }
        }

        /// <summary>
        /// Plain get/set with no notification. RefreshPlans reads it when it decides whether to
        /// start cloud backups.
        /// </summary>
        public int BackupIsRunningOnType
        {
            get
            {
                return _backupIsRunningOnType;
            }

            set
            {
                _backupIsRunningOnType = value;             
            }
        }

        /// <summary>
        /// Filled from the login form and read only by OnLogin. These properties raise no change
        /// notification.
        /// </summary>
        public string LoginUserName { get; set; }
        public string LoginPassword { get; set; }       

        /// <summary>
        /// The registration fields notify on change, so registerTaskQueue_Finished can blank the
        /// form by assigning empty strings.
        /// </summary>
        public string RegisterUserName
        {
            get { return _registerUserName; }
            set
            {
                _registerUserName = value;
                OnPropertyChanged("RegisterUserName");
            }
        }
        public string RegisterPassword
        {
            get { return _registerPassword; }
            set
            {
                _registerPassword = value;
                OnPropertyChanged("RegisterPassword");
            }
        }
        public string RegisterConfirmPassword
        {
            get { return _registerConfirmPassword; }
            set
            {
                _registerConfirmPassword = value;
                OnPropertyChanged("RegisterConfirmPassword");
            }
        }

        /// <summary>
        /// Returns a new List copy on every read. Callers can enumerate or mutate their copy while
        /// other code replaces or clears the stored list.
        /// </summary>
        public List<MobileBackupPlanUI> MyPlans
        {
            get { return this._myPlans.ToList(); }
        }

        public void ClearPlan()
        { 
            // ClearPlan, CopyPlanList and AddPlan all lock on the list object held in _myPlans at
            // the time, and each raises MyPlans after releasing the lock so bindings fetch a fresh
            // copy.
            lock(_myPlans)
            {
                _myPlans.Clear();
            }
        
            OnPropertyChanged("MyPlans");
        }

        /// <summary>
        /// Replaces the whole plan list rather than merging. Plans whose wrapper target_state is
        /// "delete" are dropped; for example, three incoming plans with one marked "delete" leave
        /// two, which are then sorted.
        /// </summary>
        public void CopyPlanList(List<MobileBackupPlanUI> list) {
            lock (_myPlans)
            {
                _myPlans = list.Where(item => item.PlanWrapper.target_state != "delete").ToList();
                // List.Sort with no comparer uses MobileBackupPlanUI's default ordering.
                _myPlans.Sort();
            }            
            OnPropertyChanged("MyPlans");
        }

        public void AddPlan(MobileBackupPlanUI plan)
        {
            lock (_myPlans) {
                _myPlans.Add(plan);
            }            
            OnPropertyChanged("MyPlans");
        }

        /// <summary>
        /// Always reads the email from LocalDataManager. Values assigned through the setter are
        /// discarded.
        /// </summary>
        public string DalvetiaAccountName
        {
            get {return LocalDataManager.Instance.LocalUserData.email;
            }
            set
            {
            }
        }

        /// <summary>
        /// Each read asks MobileBackupToDASHelper for the device list afresh. Assigning any value
        /// only raises TargetDevices so bindings re-read it; the value itself is ignored.
        /// </summary>
        public List<MobileTargetDevice> TargetDevices
        {
            get { return MobileBackupToDASHelper.GetAllDevices(); }
            set {
                OnPropertyChanged("TargetDevices");
            }
        }

        public string ChangePasswordError
        {
            get { return _changePasswordError; }
            // Notifies only when the text actually changes. It raises IsShowChangePasswordError as
            // well, because that property is derived from this field.
            set
            {
                if (_changePasswordError != value)
                {
                    _changePasswordError = value;
                    OnPropertyChanged("ChangePasswordError");
                    OnPropertyChanged("IsShowChangePasswordError");
                }

            }
        }
        /// <summary>
        /// True whenever the error text is non-empty, so the change-password window shows the error
        /// area exactly when onChangePassword has set a message.
        /// </summary>
        public bool IsShowChangePasswordError
        {
            get { return !string.IsNullOrEmpty(_changePasswordError); }
        }

        //UI
        public bool ShowPasswordForeground
        {
            get { return _showPasswordForeground; }
            set { 
                _showPasswordForeground = value; 
                OnPropertyChanged("ShowPasswordForeground"); }

        }

        public bool ShowEmailForeground
        {
            get { return _showEmailForeground; }
            set { 
                _showEmailForeground = value; 
                OnPropertyChanged("ShowEmailForeground"); }
        }

        public bool ShowConfirmPasswordForeground
        {
            get { return _showConfirmPasswordForeground; }
            set { 
                _showConfirmPasswordForeground= value; 
                OnPropertyChanged("ShowConfirmPasswordForeground"); }
        }
        public bool ShowForgotPasswordMegs
        {
            get { return _showForgotPasswordMegs; }
            set { 
                _showForgotPasswordMegs= value; 
                OnPropertyChanged("ShowForgotPasswordMegs"); }
        }

        public string UserManualName
        {
            get
            {
                // Fixed help page name this view hands back for its help context.
                return "toc.html";
            }
        }

        #endregion

        #region Command
        /// <summary>
        /// Commands wired to CanExcute or to the CanExecute overloads below are always enabled from
        /// this class's side. Only LoginCommand and RegisterCommand use CanDo.
        /// </summary>
        public ICommand OpenForgetPasswordCommand
        {
            get
            {
                if (_openForgetPasswordCommand == null)
                {
                    _openForgetPasswordCommand = new DelegateCommand(OpenForgetPasswordUrl, CanExcute);
                }
                return _openForgetPasswordCommand;
            }
        }

        /// <summary>
        /// Records the analytics event, then opens the forgot-password page in the user's language.
        /// The dashboard's language index becomes a culture, and that culture's Name is appended as
        /// a lang query value; for example, a culture named "fr-FR" yields
        /// "&lt;ForgetPasswordUrl&gt;?lang=fr-FR".
        /// </summary>
        void OpenForgetPasswordUrl()
        {
            AnalyticsHelper.TrackEvent("Mobile",
                2,
                "Login",
                "Forgot password",
                "0");

            System.Globalization.CultureInfo c = new System.Globalization.CultureInfo(Utilities.UtilityFunctions.ConvertToLanguageCode(SettingsViewModel.Instance.FeturesSettings.LanguageIndex));

            string CountryCode = c.Name;
            string url = string.Format("{0}?lang={1}", Settings.Default.ForgetPasswordUrl,CountryCode);

            // Hands the URL to Process.Start to open outside the application.
            Process.Start(url);
        }

        public ICommand OpenAppstoreCommand
        {
            get
            {
                if (_openAppstoreCommand == null)
                {
                    _openAppstoreCommand = new DelegateCommand(OpenAppstorePage, CanExcute);
                }
                return _openAppstoreCommand;
            }
        }

        void OpenAppstorePage()
        {
            Process.Start(Settings.Default.AppStoreUrl);
        }

        public ICommand OpenGooglePlayCommand
        {
            get
            {
                if (_openGooglePlayCommand == null)
                {
                    _openGooglePlayCommand = new DelegateCommand(OpenGooglePlayPage, CanExcute);
                }
                return _openGooglePlayCommand;
            }
        }

        void OpenGooglePlayPage()
        {
            Process.Start(Settings.Default.GooglePlayUrl);
        }

        public ICommand RefreshMobilePlansCommand
        {
            get
            {
                if (_refreshMobilePlansCommand == null)
                {
                    _refreshMobilePlansCommand = new DelegateCommand(OnRefreshMobilePlans, CanExcute);
                }
                return _refreshMobilePlansCommand;
            }
        }

        /// <summary>
        /// Logs the refresh event and leaves the reload to
        /// MainWindowViewModel.OnRefreshMobilePlans.
        /// </summary>
        void OnRefreshMobilePlans()
        {
            AnalyticsHelper.TrackEvent("Mobile",
                2,
                "Backup",
                "Refresh",
                "0");

            MainWindowViewModel.Instance.OnRefreshMobilePlans();
        }

        public ICommand ChangePasswordCommand
        {
            get
            {
                if (_changePasswordCommand == null)
                {
                    // Takes an Object parameter because onChangePassword expects the
                    // ChangePasswordWindow itself, so it can close the window after validation
                    // passes.
                    _changePasswordCommand = new DelegateCommand<Object>(onChangePassword, CanExecute);

                }

                return _changePasswordCommand;
            }
        }

        public ICommand LoginCommand
        {
            get
            {
                if (_loginCommand == null)
                {
                    // CanDo keeps the command disabled unless its parameter is a non-empty string.
                    // This guarantees OnLogin receives a non-null account type to compare with
                    // DALVETIA.
                    _loginCommand = new DelegateCommand<Object>(OnLogin, CanDo);
                }

                return _loginCommand;
            }
        }
        public ICommand ShowChangePasswordWindowCommand
        {
            get
            {
                if (_showChangePasswordWindowCommand == null)
                {
                    _showChangePasswordWindowCommand = new DelegateCommand(OnShowChangePasswordWindow, CanExecute);
                }

                return _showChangePasswordWindowCommand;
            }
        }

        public ICommand RegisterCommand
        {
            get
            {
                if (_registerCommand == null)
                {
                    // Guarded by CanDo like LoginCommand, so OnRegister's account-type string is
                    // non-empty when the command runs through the normal command path.
                    _registerCommand = new DelegateCommand<Object>(OnRegister, CanDo);
                }

                return _registerCommand;
            }
        }

        public ICommand RegisterCancelCommand
        {
            get
            {
                if (_registerCancelCommand == null)
                {
                    _registerCancelCommand = new DelegateCommand(OnRegisterCancel, CanExecute);
                }

                return _registerCancelCommand;
            }
        }

        public ICommand Jump2RegisterCommand
        {
            get
            {
                if (_jump2RegisterCommand == null)
                {
                    _jump2RegisterCommand = new DelegateCommand(OnJump2Register, CanExecute);
                }
                return _jump2RegisterCommand;
            }
        }

        public ICommand LogoutCommand
        {
            get
            {
                if (_logoutCommand == null)
                {
                    _logoutCommand = new DelegateCommand(OnExecLogoutCommand, CanExcute);
                }

                return _logoutCommand;
            }
        }

        /// <summary>
        /// Navigates to the mobile page first, then queues the logout tasks. The splash and the
        /// final step change come later, from the logout queue handlers.
        /// </summary>
        void OnExecLogoutCommand()
        {
            MainWindowViewModel.Instance.gotoMobilePage();
            OnLogoutDalvetiaAccount();
        }
        #endregion

        /// <summary>
        /// Loads a saved session in the background. All three tasks go to the shared "Init" queue;
        /// the handlers subscribed here show the splash when the first task starts and build the
        /// plan list in initTaskQueue_Finished once the queue is done.
        /// </summary>
        private void InitMobileBackupData()
        {
            TaskQueue initTaskQueue = TaskQueueTable.Instance.GetTaskQueue("Init");
            // Both handlers unsubscribe themselves when they fire. A later call to this method
            // therefore attaches exactly one pair again rather than stacking duplicates.
            initTaskQueue.TaskStarting += new TaskQueue.TaskStartingEeventHandler(initTaskQueue_TaskStarting);
            initTaskQueue.Finished += new TaskQueue.TaskFinishEventHandler(initTaskQueue_Finished);
            //Action
            GetAllPlanFromTimeTask getAllPlanFromTimeTask = new GetAllPlanFromTimeTask();
            initTaskQueue.AddTask(getAllPlanFromTimeTask);
            GetDASInfoTask getDASInfoTask = new GetDASInfoTask();
            initTaskQueue.AddTask(getDASInfoTask);
            LoadWebAccessTokenTask getWebAccessTokenTask = new LoadWebAccessTokenTask();
            initTaskQueue.AddTask(getWebAccessTokenTask);
        }

        #region Private Method

        #region validate
        /// <summary>
        /// The no-argument and object overloads both always return true, so the commands wired to
        /// them never disable themselves.
        /// </summary>
        bool CanExecute()
        {
            return true;
        }

        bool CanExecute(Object param)
        {
            return true;
        }

        /// <summary>
        /// Enables Login and Register only when the command parameter is a non-empty string. A
        /// null, a non-string or "" disables the command.
        /// </summary>
        bool CanDo(Object param)
        {

            String account = param as String;
            if (string.IsNullOrEmpty(account))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Switching Step clears any login error, and the three highlight flags are reset so the
        /// registration form opens without red fields left from an earlier attempt.
        /// </summary>
        void OnJump2Register()
        {
            Step = MobileBackupSteps.Register;
            ShowEmailForeground = false;
            ShowPasswordForeground = false;
            ShowConfirmPasswordForeground = false;
            AnalyticsHelper.TrackEvent("Mobile",
                                        1,
                                        "Login",
                                        "Create Account",
                                        "0");
        }
        #endregion

        /// <summary>
        /// Checks the registration form in a fixed order and stops at the first failure. It sets
        /// the main window's error text and highlights the offending fields; only input that passes
        /// every check and comes with the DALVETIA account type queues work.
        /// </summary>
        void OnRegister(Object param)
        {
            String acountType = param as String;
            // Any empty field reports one general message, and each empty field is highlighted
            // separately. For example, an email with two blank password boxes highlights both
            // password fields but not the email.
            if (String.IsNullOrEmpty(RegisterUserName) || String.IsNullOrEmpty(RegisterPassword) || String.IsNullOrEmpty(RegisterConfirmPassword))
            {
                MainWindowViewModel.Instance.ErrorContent = Utilities.UtilityFunctions.LoadString("IDS_CLOUD_INFORMATION_DESC");
                DisEmailError(String.IsNullOrEmpty(RegisterUserName));
                DisPasswordError(String.IsNullOrEmpty(RegisterPassword));
                DisConfirmPasswordError(String.IsNullOrEmpty(RegisterConfirmPassword));
                return;
            }
            if (String.IsNullOrEmpty(RegisterUserName) || !Utilities.UtilityFunctions.IsValidEmailAddress(RegisterUserName))
            {
                MainWindowViewModel.Instance.ErrorContent = Utilities.UtilityFunctions.LoadString("IDS_CLOUD_INCORRECT_EMAIL_DESC");
                DisEmailError(String.IsNullOrEmpty(RegisterUserName));
                DisEmailError(!Utilities.UtilityFunctions.IsValidEmailAddress(RegisterUserName));
                return;
            }
            else if (RegisterUserName.Length > 255)
            {
                MainWindowViewModel.Instance.ErrorContent = Utilities.UtilityFunctions.LoadString("IDS_EMAILADDRESS_TOOLONG");
                DisEmailError(RegisterUserName.Length > 255);
                return;
            }
            else if (!RegisterPassword.Equals(RegisterConfirmPassword))
            {
                MainWindowViewModel.Instance.ErrorContent = Utilities.UtilityFunctions.LoadString("IDS_WEB_PWD_NOTMATCH");
                DisPasswordError(!RegisterPassword.Equals(RegisterConfirmPassword));
                DisConfirmPasswordError(!RegisterPassword.Equals(RegisterConfirmPassword));
                return;
            }
            else if (RegisterPassword.Length < 6 || RegisterPassword.Length > 64)
            {
                MainWindowViewModel.Instance.ErrorContent = Utilities.UtilityFunctions.LoadString("IDS_CLOUD_INCORRECT_PASSWORD_DESC");
                DisPasswordError(RegisterPassword.Length < 6 || RegisterPassword.Length > 64);
                DisConfirmPasswordError(RegisterPassword.Length < 6 || RegisterPassword.Length > 64);
                return;
            }
            else if (!String.Equals(RegisterPassword, RegisterConfirmPassword, StringComparison.CurrentCultureIgnoreCase))
            {
                MainWindowViewModel.Instance.ErrorContent = Utilities.UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_PASSWORD_DIFFERENT");
                DisPasswordError(!String.Equals(RegisterPassword, RegisterConfirmPassword, StringComparison.CurrentCultureIgnoreCase));
                DisConfirmPasswordError(!String.Equals(RegisterPassword, RegisterConfirmPassword, StringComparison.CurrentCultureIgnoreCase));
                return;
            }

            else
            {
                // Only the Dalvetia account type queues any work; any other non-empty string passes
                // validation and does nothing.
                if (acountType.Equals(DALVETIA))
                {
                    TaskQueue registerTaskQueue = TaskQueueTable.Instance.GetTaskQueue("RegisterSession");
                    registerTaskQueue.TaskStarting += new TaskQueue.TaskStartingEeventHandler(registerTaskQueue_TaskStarting);
                    registerTaskQueue.Finished += new TaskQueue.TaskFinishEventHandler(registerTaskQueue_Finished);
                    RegisterData data = new RegisterData();
                    data.username = RegisterUserName;
                    data.password = RegisterPassword;
                    data.email = RegisterUserName;
                    // The cloud UUID is created once, saved to user settings and reused for every
                    // later registration and login, so the service sees the same identifier from
                    // this installation.
                    if(Dalvetia.Dashboard.Properties.Settings.Default.CloudUUID == string.Empty)
                    {
                        Dalvetia.Dashboard.Properties.Settings.Default.CloudUUID = System.Guid.NewGuid().ToString();
                        Dalvetia.Dashboard.Properties.Settings.Default.Save();
                    }
                    data.uuid = Dalvetia.Dashboard.Properties.Settings.Default.CloudUUID;
                    data.appversion = Utilities.UtilityFunctions.GetCurrentVersionFromReg();
                    // When the registry yields no version, the executing assembly's version string
                    // is sent instead.
                    if(string.IsNullOrEmpty(data.appversion))
                    {
                        data.appversion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    }
                    data.osversion = Utilities.UtilityFunctions.GetKernel32DllVersion();
                                        
                    // The queue runs the registration request first, then fetches Wi-Fi and DAS
                    // information for the new account.
                    DalvetiaRegisterTask registerTask = new DalvetiaRegisterTask(data, "RegisterSession");
                    registerTaskQueue.AddTask(registerTask);
                    GetWIFIInfoTask getWifiInfoTask = new GetWIFIInfoTask();
                    registerTaskQueue.AddTask(getWifiInfoTask);
                    GetDASInfoTask initTask = new GetDASInfoTask();
                    registerTaskQueue.AddTask(initTask);
                }
            }
        }

        /// <summary>
        /// Returns to the login view. Only the email and password highlights are reset here;
        /// OnJump2Register resets the confirm-password highlight the next time the registration
        /// form opens.
        /// </summary>
        void OnRegisterCancel()
        {
            Step = MobileBackupSteps.Login;
            ShowEmailForeground = false;
            ShowPasswordForeground = false;
            AnalyticsHelper.TrackEvent("Mobile",
                                        1,
                                        "Login",
                                        "Cancel Registration",
                                        "0");
        }

        #region Top
        public void GotoAccountDetailPage()
        {
            Step = MobileBackupSteps.AccountDetail;
        }

        #endregion

        #region Dalvetia API

        /// <summary>
        /// Queues the Wi-Fi service logout ahead of the account logout on the shared
        /// "LogoutSession" queue. The handlers subscribed here drive the splash and the reset that
        /// follows a successful logout.
        /// </summary>
        public void OnLogoutDalvetiaAccount()
        {
            TaskQueue logoutTaskQueue = TaskQueueTable.Instance.GetTaskQueue("LogoutSession");
            logoutTaskQueue.TaskStarting += new TaskQueue.TaskStartingEeventHandler(logoutTaskQueue_TaskStarting);
            logoutTaskQueue.Finished += new TaskQueue.TaskFinishEventHandler(logoutTaskQueue_Finished);
            WifiServiceLogout wifiServiceLogout = new WifiServiceLogout(); 
            logoutTaskQueue.AddTask(wifiServiceLogout);
            DalvetiaLogoutTask logoutTask = new DalvetiaLogoutTask();
            logoutTaskQueue.AddTask(logoutTask);
        }
        #endregion

        #region task queue events

        /// <summary>
        /// Unsubscribes itself on its first call, so the splash is switched on once for each queue
        /// run rather than once per task.
        /// </summary>
        private void registerTaskQueue_TaskStarting(WorkTask task, ref object param)
        {
            TaskQueue registerTaskQueue = TaskQueueTable.Instance.GetTaskQueue("RegisterSession");
            registerTaskQueue.TaskStarting -= new TaskQueue.TaskStartingEeventHandler(registerTaskQueue_TaskStarting);
            MainWindowViewModel.Instance.IsShowLoadingSpalash = true;
        }

        #endregion

        /// <summary>
        /// Validates the two new-password fields in order (both filled, equal, 6 to 64 characters)
        /// and reports failures through ChangePasswordError, leaving the window open. On success it
        /// clears the error, closes the window and queues a request carrying the current session
        /// token.
        /// </summary>
        private void onChangePassword(Object parm)
        {
            ChangePasswordWindow window = parm as ChangePasswordWindow;
            if (string.IsNullOrEmpty(NewPassword) || string.IsNullOrEmpty(NewConfirmPassword))
            {
                ChangePasswordError = Utilities.UtilityFunctions.LoadString("IDS_CLOUD_INFORMATION_DESC");
                return;
            }
            else if (!NewConfirmPassword.Equals(NewPassword))
            {
                ChangePasswordError = Utilities.UtilityFunctions.LoadString("IDS_CLOUD_NEWPASS_MISMATCH");
                return;
            }
            else if (NewPassword.Length < 6 || NewPassword.Length > 64)
            {
                ChangePasswordError = Utilities.UtilityFunctions.LoadString("IDS_CLOUD_INCORRECT_PASSWORD_DESC");
                return;
            }
            else
            {
                ChangePasswordError = string.Empty;
            }

            // The dialog closes before the request is queued, so progress and the outcome show
            // through the main window's splash rather than in this window.
            window.Close();

            TaskQueue changePasswordTaskQueue = TaskQueueTable.Instance.GetTaskQueue("ChangePasswordSession");
            changePasswordTaskQueue.TaskStarting += new TaskQueue.TaskStartingEeventHandler(changePasswordTaskQueue_TaskStarting);
            changePasswordTaskQueue.Finished += new TaskQueue.TaskFinishEventHandler(changePasswordTaskQueue_Finished);

            ChangePasswordRequest data = new ChangePasswordRequest();
            data.token = LocalDataManager.Instance.LocalUserData.token;
            data.new_password = NewPassword;

            ChangePasswordTask changePasswordTask = new ChangePasswordTask(data, "ChangePasswordSession");
            changePasswordTaskQueue.AddTask(changePasswordTask);        

        }

        /// <summary>
        /// Same one-shot pattern as the other TaskStarting handlers: remove itself, then show the
        /// splash.
        /// </summary>
        private void changePasswordTaskQueue_TaskStarting(WorkTask task, ref object param)
        {
            TaskQueue changePasswordTaskQueue = TaskQueueTable.Instance.GetTaskQueue("ChangePasswordSession");
            changePasswordTaskQueue.TaskStarting -= new TaskQueue.TaskStartingEeventHandler(changePasswordTaskQueue_TaskStarting);
            MainWindowViewModel.Instance.IsShowLoadingSpalash = true;
        }

        /// <summary>
        /// Only hides the splash; e.Cancel is not read, so success and failure leave the view in
        /// the same state.
        /// </summary>
        private void changePasswordTaskQueue_Finished(object sender, CancelEventArgs e)
        {
            TaskQueue changePasswordTaskQueue = TaskQueueTable.Instance.GetTaskQueue("ChangePasswordSession");
            changePasswordTaskQueue.Finished -= new TaskQueue.TaskFinishEventHandler(changePasswordTaskQueue_Finished);
            MainWindowViewModel.Instance.IsShowLoadingSpalash = false;
        }

        /// <summary>
        /// Empties the new-password values before opening the dialog, then blocks in ShowDialog
        /// until the window closes, either by the user or through onChangePassword.
        /// </summary>
        private void OnShowChangePasswordWindow()
        {
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.MobileAccountPassword);
            NewPassword = string.Empty;
            NewConfirmPassword = string.Empty;
            ChangePasswordWindow window = new ChangePasswordWindow();
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.ShowDialog();
        }

        /// <summary>
        /// The three Dis*Error helpers only ever switch highlighting on; a false argument leaves an
        /// existing highlight in place.
        /// </summary>
        private void DisEmailError(bool isShowEmailError)
        {
            if (isShowEmailError)
            {
                ShowEmailForeground = true;
            }
        }

        private void DisPasswordError(bool isShowPasswordError)
        {
            if (isShowPasswordError)
            {
                ShowPasswordForeground = true;
            }
        }

        private void DisConfirmPasswordError(bool isShowConfirmPasswordError)
        {
            if (isShowConfirmPasswordError)
            {
                ShowConfirmPasswordForeground = true;
            }
        }

        /// <summary>
        /// Handles the login form for the DALVETIA account type only. It applies the same email and
        /// 6-to-64-character password checks as registration, then queues the login followed by the
        /// plan, Wi-Fi, DAS and web-access-token loads on "LoginSession".
        /// </summary>
        void OnLogin(Object param)
        {
            String acountType = param as String;
            // Exact, case-sensitive comparison. A parameter with different casing passes CanDo but
            // skips everything below.
            if (acountType.Equals(DALVETIA))
            {
                if (String.IsNullOrEmpty(LoginUserName) || String.IsNullOrEmpty(LoginPassword))
                {
                    MainWindowViewModel.Instance.ErrorContent = Utilities.UtilityFunctions.LoadString("IDS_CLOUD_INFORMATION_DESC");
                    DisEmailError(String.IsNullOrEmpty(LoginUserName));
                    DisPasswordError(String.IsNullOrEmpty(LoginPassword));
                    return;
                }
                if (String.IsNullOrEmpty(LoginUserName) || !Utilities.UtilityFunctions.IsValidEmailAddress(LoginUserName))
                {
                    MainWindowViewModel.Instance.ErrorContent = Utilities.UtilityFunctions.LoadString("IDS_CLOUD_INCORRECT_EMAIL_DESC");
                    DisEmailError(String.IsNullOrEmpty(LoginUserName));
                    DisEmailError(!Utilities.UtilityFunctions.IsValidEmailAddress(LoginUserName));
                    return;
                }
                else if (LoginUserName.Length > 255)
                {
                    MainWindowViewModel.Instance.ErrorContent = Utilities.UtilityFunctions.LoadString("IDS_EMAILADDRESS_TOOLONG");
                    DisEmailError(LoginUserName.Length > 255);
                    return;
                }
                else if (String.IsNullOrEmpty(LoginPassword))
                {
                    MainWindowViewModel.Instance.ErrorContent = Utilities.UtilityFunctions.LoadString("IDS_CLOUD_ERROR_EMPTY_PASSWORD");
                    DisPasswordError(String.IsNullOrEmpty(LoginPassword));
                    return;
                }
                else if (LoginPassword.Length < 6 || LoginPassword.Length > 64)
                {
                    MainWindowViewModel.Instance.ErrorContent = Utilities.UtilityFunctions.LoadString("IDS_CLOUD_INCORRECT_PASSWORD_DESC");
                    DisPasswordError(LoginPassword.Length < 6 || LoginPassword.Length > 64);
                    return;
                }
                else
                {
                    TaskQueue loginTaskQueue = TaskQueueTable.Instance.GetTaskQueue("LoginSession");
                    loginTaskQueue.TaskStarting += new TaskQueue.TaskStartingEeventHandler(loginTaskQueue_TaskStarting);
                    loginTaskQueue.Finished += new TaskQueue.TaskFinishEventHandler(loginTaskQueue_Finished);
                    LoginData data = new LoginData();
                    data.username = LoginUserName;
                    data.password = LoginPassword;
                    data.email = LoginUserName;
                    if(Dalvetia.Dashboard.Properties.Settings.Default.CloudUUID == string.Empty)
                    {
                        Dalvetia.Dashboard.Properties.Settings.Default.CloudUUID = System.Guid.NewGuid().ToString();
                        Dalvetia.Dashboard.Properties.Settings.Default.Save();
                    }
                    data.uuid = Dalvetia.Dashboard.Properties.Settings.Default.CloudUUID;
                    DalvetiaLoginTask loginTask = new DalvetiaLoginTask(data, "LoginSession");
                    loginTaskQueue.AddTask(loginTask);

                    // These loads are queued behind the login task, so loginTaskQueue_Finished can
                    // read the plans they leave in LocalDataManager.
                    GetAllPlanFromTimeTask getAllPlanFromTime = new GetAllPlanFromTimeTask();
                    loginTaskQueue.AddTask(getAllPlanFromTime);
                    GetWIFIInfoTask getWifiInfoTask = new GetWIFIInfoTask();
                    loginTaskQueue.AddTask(getWifiInfoTask);
                    GetDASInfoTask initTask = new GetDASInfoTask();
                    loginTaskQueue.AddTask(initTask);
                    LoadWebAccessTokenTask getWeb = new LoadWebAccessTokenTask();
                    loginTaskQueue.AddTask(getWeb);
                }
            }
        }

        /// <summary>
        /// Runs once per registration queue run and then removes itself. A cancelled run only marks
        /// the main window as logged out; a completed run blanks the form and moves to
        /// LoginSuccess, since a new account has no plans to list.
        /// </summary>
        private void registerTaskQueue_Finished(object sender, CancelEventArgs e)
        {
            TaskQueue registerTaskQueue = TaskQueueTable.Instance.GetTaskQueue("RegisterSession");
            registerTaskQueue.Finished -= new TaskQueue.TaskFinishEventHandler(registerTaskQueue_Finished);
            MainWindowViewModel.Instance.IsShowLoadingSpalash = false;
            if (e.Cancel)
            {
                MainWindowViewModel.Instance.IsLogin = false;
            }
            else
            {
                //Clean register paremeter
                RegisterPassword = string.Empty;
                RegisterUserName = string.Empty;
                RegisterConfirmPassword = string.Empty;

                MainWindowViewModel.Instance.ErrorContent = string.Empty;
                Instance.Step = MobileBackupSteps.LoginSuccess;
                MainWindowViewModel.Instance.IsLogin = true;
                MainWindowViewModel.Instance.AccountName = LocalDataManager.Instance.LocalUserData.email;

            }
 
            // The analytics event and the hand-off to the Wi-Fi service run whether or not the
            // queue was cancelled.
            AnalyticsHelper.TrackEvent("Mobile",
                                            1,
                                            "Login",
                                            "Register",
                                            "0");
            shareInfoWithWiFiService();
        }

        /// <summary>
        /// Runs once per login queue run and then removes itself. On success it picks the view from
        /// the plans the queued tasks loaded: with no plans it goes to LoginSuccess, otherwise the
        /// plan list is rebuilt and the view switches to BackupPlan.
        /// </summary>
        private void loginTaskQueue_Finished(object sender, CancelEventArgs e)
        {
            TaskQueue loginTaskQueue = TaskQueueTable.Instance.GetTaskQueue("LoginSession");
            loginTaskQueue.Finished -= new TaskQueue.TaskFinishEventHandler(loginTaskQueue_Finished);
            NewUserDataHelper.Instance.MobileBackup();
           
            if (e.Cancel)
            {
                MainWindowViewModel.Instance.IsLogin = false;
            }
            else
            {
                if (LocalDataManager.Instance.LocalMobileBackupPlans == null || LocalDataManager.Instance.LocalMobileBackupPlans.Count == 0)
                {
                    Instance.Step = MobileBackupSteps.LoginSuccess;
                }
                else
                {                    
                    // ClearPlan followed by CopyPlanList raises MyPlans twice. The final list
                    // holds a fresh MobileBackupPlanUI for each stored wrapper, minus those marked
                    // "delete".
                    ClearPlan();
                    List<MobileBackupPlanUI> plans = new List<MobileBackupPlanUI>();
                    foreach (MobileBackupPlanWrapper plan in LocalDataManager.Instance.LocalMobileBackupPlans)
                    {
                        plans.Add(new MobileBackupPlanUI(plan));
                    }
                    CopyPlanList(plans);
                    instance.Step = MobileBackupSteps.BackupPlan;

                }
                MainWindowViewModel.Instance.ErrorContent = string.Empty;
                MainWindowViewModel.Instance.IsLogin = true;
                MainWindowViewModel.Instance.AccountName = LocalDataManager.Instance.LocalUserData.email;
            }
            
            AnalyticsHelper.TrackEvent("Mobile",
                                       1,
                                       "Login",
                                       "Sign in",
                                       "0");
            // The splash is hidden only after the step and login state are set, so the user does
            // not see the intermediate view.
            MainWindowViewModel.Instance.IsShowLoadingSpalash = false;
            shareInfoWithWiFiService();
        }

        private void initTaskQueue_TaskStarting(WorkTask task, ref object param)
        {
            TaskQueue initTaskQueue = TaskQueueTable.Instance.GetTaskQueue("Init");
            initTaskQueue.TaskStarting -= new TaskQueue.TaskStartingEeventHandler(initTaskQueue_TaskStarting);
            MainWindowViewModel.Instance.IsShowLoadingSpalash = true;
        }

        /// <summary>
        /// Completes start-up for a saved session. It builds the plan view the same way a login
        /// does, but it does not read e.Cancel and always marks the main window as logged in with
        /// the stored email.
        /// </summary>
        private void initTaskQueue_Finished(object sender, CancelEventArgs e)
        {
            TaskQueue initTaskQueue = TaskQueueTable.Instance.GetTaskQueue("Init");
            initTaskQueue.Finished -= new TaskQueue.TaskFinishEventHandler(initTaskQueue_Finished);
            if (LocalDataManager.Instance.LocalMobileBackupPlans == null || LocalDataManager.Instance.LocalMobileBackupPlans.Count == 0)
            {
                Instance.Step = MobileBackupSteps.LoginSuccess;
            }
            else
            {
                ClearPlan();
                List<MobileBackupPlanUI> plans = new List<MobileBackupPlanUI>();
                foreach (MobileBackupPlanWrapper plan in LocalDataManager.Instance.LocalMobileBackupPlans)
                {
                    plans.Add(new MobileBackupPlanUI(plan));
                }
                CopyPlanList(plans);
                instance.Step = MobileBackupSteps.BackupPlan;
            }
            MainWindowViewModel.Instance.IsLogin = true;
            MainWindowViewModel.Instance.AccountName = LocalDataManager.Instance.LocalUserData.email;
            MainWindowViewModel.Instance.IsShowLoadingSpalash = false;

            shareInfoWithWiFiService();
        }


        private void loginTaskQueue_TaskStarting(WorkTask task, ref object param)
        {
            TaskQueue loginTaskQueue = TaskQueueTable.Instance.GetTaskQueue("LoginSession");
            loginTaskQueue.TaskStarting -= new TaskQueue.TaskStartingEeventHandler(loginTaskQueue_TaskStarting);
            MainWindowViewModel.Instance.IsShowLoadingSpalash = true;
        }

        /// <summary>
        /// Shows the splash and removes itself, so later tasks in the same logout run do not
        /// trigger it again.
        /// </summary>
        private void logoutTaskQueue_TaskStarting(WorkTask task, ref object param)
        {
            MainWindowViewModel.Instance.IsShowLoadingSpalash = true;
            TaskQueue logoutTaskQueue = TaskQueueTable.Instance.GetTaskQueue("LogoutSession");
            logoutTaskQueue.TaskStarting -= new TaskQueue.TaskStartingEeventHandler(logoutTaskQueue_TaskStarting);
        }

        /// <summary>
        /// Hides the splash and unsubscribes itself. After a completed logout it cancels any backup
        /// still running, empties the plan list, returns to Login and reopens the mobile backup
        /// page; a cancelled logout leaves the session as it was.
        /// </summary>
        private void logoutTaskQueue_Finished(object sender, CancelEventArgs e)
        {
            MainWindowViewModel.Instance.IsShowLoadingSpalash = false;
            TaskQueue logoutTaskQueue = TaskQueueTable.Instance.GetTaskQueue("LogoutSession");
            logoutTaskQueue.Finished -= new TaskQueue.TaskFinishEventHandler(logoutTaskQueue_Finished);
            if (!e.Cancel)
            {
                // Iterates a copy so the plan list can be cleared afterwards without disturbing
                // the loop.
                List<MobileBackupPlanUI> myplans = Instance.MyPlans.ToList();
                foreach (MobileBackupPlanUI plan in myplans)
                {
                    if (!plan.IsIdle)
                    {
                        plan.onCancelBackup();
                    }
                }

                Instance.ClearPlan();
                Instance.Step = MobileBackupSteps.Login;
                MainWindowViewModel.Instance.IsLogin = false;
                MainWindowViewModel.Instance.AccountName = string.Empty;

                // The page-open command runs through Dispatcher.Invoke, which waits until the
                // dispatcher's thread has executed it.
                this.Dispatcher.Invoke(new Action(() => {
                    Ellemex.BackItUp.ViewModels.DataManager.Instance.MainCommandsManager.OpenPageCommand.Execute("Dalvetia.Dashboard.MobileBackupPage");
                }));
            }           
           
            AnalyticsHelper.TrackEvent("Mobile",
                                        2,
                                        "Login",
                                        "Sign out",
                                        "0");            
        }

        #endregion

        private void setStatus()
        {
             
        }

        /// <summary>
        /// Passes the current token, the service URL (DalvetiaServiceHost and
        /// DalvetiaServiceBaseAddress joined by plain concatenation) and the account email to
        /// MobileWifiService, then has it write its device XML. Any exception is logged and
        /// swallowed, so the queue Finished handlers that call this always run to the end.
        /// </summary>
        private void shareInfoWithWiFiService()
        {
            try
            {
                string serviceUrl = Dalvetia.Dashboard.Properties.Settings.Default.DalvetiaServiceHost + Dalvetia.Dashboard.Properties.Settings.Default.DalvetiaServiceBaseAddress;
                MobileWifiService.Instance.SetDalvetiaToken(Dalvetia.Dashboard.Models.LocalDataManager.Instance.LocalUserData.token, serviceUrl, Dalvetia.Dashboard.Models.LocalDataManager.Instance.LocalUserData.email);
                MobileWifiService.Instance.SetDeviceXml();
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.ToString());
            }
        }
        /// <summary>
        /// Redraws only plans of type CLOUDTODAS, working on a copy of the list, with the same
        /// UpdateUI call that RefreshPlans makes for every plan.
        /// </summary>
        public void RefreshCloudLoginStatus()
        {
            List<MobileBackupPlanUI> myplans = Instance.MyPlans.ToList();
            foreach (MobileBackupPlanUI plan in myplans)
            {
                if (plan.PlanWrapper.planInfo.BackupPlanType == MobileBackupPlanType.CLOUDTODAS)
                {
                        plan.UpdateUI(plan.PlanWrapper, false);
                   
                }
            }
        }

        /// <summary>
        /// Redraws every plan, then aligns Step with the stored plans and login state, then starts
        /// idle cloud plans that WebAccessManager reports as authorized.
        /// </summary>
        public void RefreshPlans()
        {
            Loger.WriteLine("RefreshPlans...");
            List<MobileBackupPlanUI> myplans = Instance.MyPlans.ToList();
            foreach (MobileBackupPlanUI plan in myplans)
            {
                plan.UpdateUI(plan.PlanWrapper, false);
            }

            // Step is chosen in this order: no stored plans gives LoginSuccess whatever the login
            // state; plans plus a logged-in user give BackupPlan if not already there; a
            // logged-out user gives Login. Otherwise Step is left unchanged.
            if (LocalDataManager.Instance.LocalMobileBackupPlans == null || LocalDataManager.Instance.LocalMobileBackupPlans.Count == 0)
            {
                Instance.Step = MobileBackupSteps.LoginSuccess;
            }
            else if (Instance.Step != MobileBackupSteps.BackupPlan && MainWindowViewModel.Instance.IsLogin)
            {
                Instance.Step = MobileBackupSteps.BackupPlan;
            }
            else if(!MainWindowViewModel.Instance.IsLogin)
            {
                Instance.Step = MobileBackupSteps.Login;
            }

            // The filter is built from a fresh copy of MyPlans, taken after any step change above.
            List<MobileBackupPlanUI> myBackupPlan = Instance.MyPlans.Where(item => item.IsCloud && WebAccessManager.Instance.IsAuthorized(item.PlanWrapper.planInfo.backupBridgeAccount, item.PlanWrapper.planInfo.CloudSite, false)).ToList();
            foreach (MobileBackupPlanUI plan in myBackupPlan)
            {
                if (plan != null)
                {
                    // Cloud plans start only when nothing is recorded as running or the running
                    // code is a multiple of Cloud. For example, 0 and 67 both pass, while 73
                    // leaves the plans untouched.
                    if (Instance.BackupIsRunningOnType == BackupOnType.None || (Instance.BackupIsRunningOnType % BackupOnType.Cloud == 0))
                    {
                        // Only idle plans are started, so a plan already backing up is not
                        // triggered a second time.
                        if (plan.IsIdle)
                        {
                            plan.onBackup();
                        }

                    }
                }
            }            
        }

    }
}
