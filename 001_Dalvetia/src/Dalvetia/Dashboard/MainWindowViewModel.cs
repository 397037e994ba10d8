using System;
using System.Windows;
using System.Windows.Input;
using BackItUp.Common;
using Dalvetia.Dashboard.Devices;
using Dalvetia.Dashboard.Help;
using Dalvetia.Dashboard.Setting;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Navigation;
using Ellemex.BackItUp.ViewModels;
using UserDataCollection;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The main window's view model, shared by the whole dashboard: the navigation of the pages
    /// in the main window's frame, the warning banner, the loading splash, the error text and the
    /// account state that the pages show, and the device change.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        private static MainWindowViewModel instance;

        private NavigationViewModel navigation;
        private ICommand homeCommand;
        private ICommand helpCommand;
        private ICommand signOutCloudAccountCommand;
        private bool isShowWarn;
        private string warnContent;
        private string warnDescription;
        private string warnButton;
        private bool isShowLoadingSpalash;
        private string errorContent;
        private bool isShareEnableClick = true;
        private bool isSaveEnableClick = true;
        private bool isLogin;
        private string accountName;
        private bool isShowRefreshButton;
        private NBEngineLib.Cloud_Type cloudSelectName;
        private WebAccessLoginHelper dropboxObject;
        private WebAccessLoginHelper oneDriveObject;
        private WebAccessLoginHelper googleDriveObject;

        private MainWindowViewModel()
        {
        }

        /// <summary>
        /// Raised when the devices that the dashboard can use change; no ids are given, so the
        /// lists are read again.
        /// </summary>
        public static event DeviceListChangeEventHandler DeviceListChanged;

        /// <summary>
        /// The main window's view model.
        /// </summary>
        public static MainWindowViewModel Instance
        {
            get { return instance ?? (instance = new MainWindowViewModel()); }
        }

        /// <summary>
        /// The navigation, made at its first use: it holds the frame's navigation, a WPF type,
        /// which the members that pages and the update check use here do without (Mono fails
        /// to make an object whose field's type it can't load).
        /// </summary>
        private NavigationViewModel Navigation
        {
            get { return navigation ?? (navigation = new NavigationViewModel()); }
        }

        /// <summary>
        /// The navigation of the main window's pages; the main window hands it its frame.
        /// </summary>
        public INavigationService NavigationService
        {
            get { return Navigation; }
        }

        /// <summary>
        /// Shows the page that the parameter names (see NavigationService.NavigateCommand).
        /// </summary>
        public ICommand NavigateCommand
        {
            get { return Navigation.NavigateCommand; }
        }

        /// <summary>
        /// Goes back to the home page and forgets the pages after it.
        /// </summary>
        public ICommand HomeCommand
        {
            get { return homeCommand ?? (homeCommand = new DelegateCommand<object>(parameter => GoHome(), CanExcute)); }
        }

        /// <summary>
        /// Opens the user manual at the help page of the page shown (its view model's
        /// UserManualName, the contents for a page without one) in the help window.
        /// </summary>
        public ICommand HelpCommand
        {
            get { return helpCommand ?? (helpCommand = new DelegateCommand<object>(parameter => ShowHelp(), CanExcute)); }
        }

        /// <summary>Whether the warning banner is shown.</summary>
        public bool IsShowWarn
        {
            get { return isShowWarn; }
            set { isShowWarn = value; OnPropertyChanged("IsShowWarn"); }
        }

        /// <summary>The warning banner's message.</summary>
        public string WarnContent
        {
            get { return warnContent; }
            set { warnContent = value; OnPropertyChanged("WarnContent"); }
        }

        /// <summary>The warning banner's description.</summary>
        public string WarnDescription
        {
            get { return warnDescription; }
            set { warnDescription = value; OnPropertyChanged("WarnDescription"); }
        }

        /// <summary>The text of the warning banner's button.</summary>
        public string WarnButton
        {
            get { return warnButton; }
            set { warnButton = value; OnPropertyChanged("WarnButton"); }
        }

        /// <summary>
        /// The warning banner's button: it ignores the update that the banner announces.
        /// </summary>
        public ICommand WarnCommand
        {
            get { return SettingsViewModel.Instance.UpdateSettings.IgnoreCommand; }
        }

        /// <summary>Whether the loading splash covers the window while a page loads.</summary>
        public bool IsShowLoadingSpalash
        {
            get { return isShowLoadingSpalash; }
            set { isShowLoadingSpalash = value; OnPropertyChanged("IsShowLoadingSpalash"); }
        }

        /// <summary>The error that the current page shows (a failed sign-in, say).</summary>
        public string ErrorContent
        {
            get { return errorContent; }
            set { errorContent = value; OnPropertyChanged("ErrorContent"); }
        }

        /// <summary>Whether sharing can be started (false while a share runs).</summary>
        public bool IsShareEnableClick
        {
            get { return isShareEnableClick; }
            set { isShareEnableClick = value; OnPropertyChanged("IsShareEnableClick"); }
        }

        /// <summary>Whether saving can be started (false while a save runs).</summary>
        public bool IsSaveEnableClick
        {
            get { return isSaveEnableClick; }
            set { isSaveEnableClick = value; OnPropertyChanged("IsSaveEnableClick"); }
        }

        /// <summary>Whether the user is signed in to the cloud account.</summary>
        public bool IsLogin
        {
            get { return isLogin; }
            set { isLogin = value; OnPropertyChanged("IsLogin"); }
        }

        /// <summary>The signed-in cloud account's name.</summary>
        public string AccountName
        {
            get { return accountName; }
            set { accountName = value; OnPropertyChanged("AccountName"); }
        }

        /// <summary>The dashboard's cloud account, as the device list and its settings show it.</summary>
        public CloudUserInfo CloudUserInfo { get; } = new CloudUserInfo();

        /// <summary>The Dropbox account that the device list shows.</summary>
        public CloudUserInfo DropBoxData { get; } = new CloudUserInfo();

        /// <summary>The OneDrive account that the device list shows.</summary>
        public CloudUserInfo OneDriveData { get; } = new CloudUserInfo();

        /// <summary>The Google Drive account that the device list shows.</summary>
        public CloudUserInfo GoogleDriveData { get; } = new CloudUserInfo();

        /// <summary>
        /// Whether a cloud drive can still be added: one of Dropbox, OneDrive and Google Drive is
        /// not signed in.
        /// </summary>
        public bool AddEnable
        {
            get { return !DropBoxData.IsLogin || !OneDriveData.IsLogin || !GoogleDriveData.IsLogin; }
        }

        /// <summary>
        /// Signs the dashboard's cloud account out of the lists (its caller clears the account):
        /// the device list may add a cloud again and the backup plans are read again.
        /// </summary>
        public ICommand SignOutCloudAccountCommand
        {
            get
            {
                return signOutCloudAccountCommand ?? (signOutCloudAccountCommand = new DelegateCommand<object>(parameter =>
                {
                    DevicesViewModel.AddCloudIsEnable = AddEnable;
                    UpdateBackupPlanlist();
                }));
            }
        }

        /// <summary>
        /// Reads the backup plans again, after a cloud drive was signed out (its plans can't run).
        /// </summary>
        public void UpdateBackupPlanlist()
        {
            BackupPageViewModel.Instance.RefreshPlanListCollectionManually(null);
        }

        /// <summary>The device list of the main window.</summary>
        public DevicesViewModel DevicesViewModel
        {
            get { return DevicesViewModel.Instance; }
        }

        /// <summary>Whether the mobile backup page's refresh button is shown.</summary>
        public bool IsShowRefreshButton
        {
            get { return isShowRefreshButton; }
            set { isShowRefreshButton = value; OnPropertyChanged("IsShowRefreshButton"); }
        }

        /// <summary>The cloud drive chosen last in the device list.</summary>
        public NBEngineLib.Cloud_Type CloudSelectName
        {
            get { return cloudSelectName; }
            set { cloudSelectName = value; OnPropertyChanged("CloudSelectName"); }
        }

        /// <summary>The Dropbox account among the devices; null when the drive has no client.</summary>
        public WebAccessLoginHelper DropboxObject
        {
            get { return dropboxObject ?? (dropboxObject = WebAccessLoginHelper.Create(Contract.DataItem.SnsSite.Dropbox)); }
        }

        /// <summary>The OneDrive account among the devices; null when the drive has no client.</summary>
        public WebAccessLoginHelper OneDriveObject
        {
            get { return oneDriveObject ?? (oneDriveObject = WebAccessLoginHelper.Create(Contract.DataItem.SnsSite.OneDrive)); }
        }

        /// <summary>The Google Drive account among the devices; null when the drive has no client.</summary>
        public WebAccessLoginHelper GoogleDriveObject
        {
            get { return googleDriveObject ?? (googleDriveObject = WebAccessLoginHelper.Create(Contract.DataItem.SnsSite.GoogleDrive)); }
        }

        /// <summary>
        /// The engine's online service while a cloud transfer uses it, so that a page can cancel
        /// the transfer's downloads; null otherwise.
        /// </summary>
        public object OnlineService { get; set; }

        /// <summary>
        /// The restore wizard's page that is open, so that a page which is left and shown again
        /// knows it.
        /// </summary>
        public string currentRestorePage { get; set; }

        /// <summary>
        /// Asks the user to rate the dashboard (the rating window over the main window), on the
        /// dashboard's thread; stars given mark the dashboard as rated, so that it isn't asked
        /// again.
        /// </summary>
        public void OfferRating()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                NewUserDataHelper.Instance.DisplayRating();
                RatingWindow rating = new RatingWindow { Owner = Application.Current.MainWindow };
                rating.ShowDialog();
                if (rating.RateDialog.uStars > 0)
                {
                    SettingsViewModel.Instance.FeturesSettings.IsRated = true;
                    SettingsViewModel.Instance.Save();
                }
            }));
        }

        /// <summary>
        /// Tells the view models that the devices changed (the main window hands on its device
        /// changes).
        /// </summary>
        internal static void OnDeviceListChanged(bool added, System.Collections.Generic.List<string> uniqueIds)
        {
            DeviceListChangeEventHandler handler = DeviceListChanged;
            if (handler != null)
            {
                handler(added, uniqueIds);
            }
        }

        /// <summary>
        /// Shows the mobile backup page.
        /// </summary>
        public void gotoMobilePage()
        {
            Navigation.NavigateCommand.Execute(NavigationSourceName.MobileBackupTypeName);
        }

        /// <summary>
        /// Reads the phone backup plans of the cloud account again and shows them on the mobile
        /// backup page (MobileBackupViewModel.RefreshPlans), under the loading splash.
        /// </summary>
        public void OnRefreshMobilePlans()
        {
            TaskQueue queue = TaskQueueTable.Instance.GetTaskQueue("RefreshMobilePlans");
            queue.Finished += OnMobilePlansRefreshed;
            IsShowLoadingSpalash = true;
            queue.AddTask(new GetAllPlanFromTimeTask());
        }

        private void OnMobilePlansRefreshed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ((TaskQueue)sender).Finished -= OnMobilePlansRefreshed;
            if (!e.Cancel)
            {
                MobileBackupViewModel.Instance.CopyPlanList(Models.LocalDataManager.Instance.LocalMobileBackupPlans.ConvertAll(plan => new MobileBackupPlanUI(plan)));
                MobileBackupViewModel.Instance.RefreshPlans();
            }
            IsShowLoadingSpalash = false;
        }

        private void ShowHelp()
        {
            INavigationStep step = Navigation.CurrentStep;
            string page = step == null || string.IsNullOrEmpty(step.UserManualName) ? "toc.html" : step.UserManualName;
            AnalyticsHelper.TrackEvent(AnalyticsHelper.Categories.Help, 1, AnalyticsHelper.Action.Support, AnalyticsHelper.Label.UserManual);
            new HelpWindow(new Uri(new Uri(Properties.Settings.Default.UserManualUrl), page).ToString()) { Owner = Application.Current.MainWindow }.Show();
        }

        private void GoHome()
        {
            int home = Navigation.FindStep(NavigationSourceName.HomePageTypeName, -1L);
            INavigationStep homeStep = home >= 0 ? Navigation.NavigationSteps[home] : new NavigationStep(NavigationSourceName.HomePageTypeName, null);
            if (Navigation.Navigate(homeStep))
            {
                home = Navigation.NavigationSteps.IndexOf(homeStep);
                Navigation.RemoveSteps(home + 1, Navigation.NavigationSteps.Count - home - 1);
            }
        }
    }
}
