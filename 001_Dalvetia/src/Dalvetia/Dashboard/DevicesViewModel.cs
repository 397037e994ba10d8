/*
 * Backs a dashboard view that lists detected devices and clouds, with five-item paging, a rescan
 * button and navigation to a device's settings page. The constructor takes a snapshot of
 * DeviceManager.DeviceListView, orders it by device type with UpdateDeviceList, and subscribes to
 * DeviceListChanged. Each change event rebuilds the list on the UI thread the same way. It then
 * sends the user home if the device whose settings are open has disappeared, and refreshes the
 * enabled state of the paging commands. The paging commands scroll a ListBox found in the visual
 * tree. Selecting an item records its UniqueId, fills the shared MainWindowViewModel account data
 * when the item is a known cloud, and opens the settings page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using System.Timers;

using Ellemex.BackItUp.ViewModels;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Navigation;

using Dalvetia.Dashboard.Devices;
using Dalvetia.Dashboard.DeviceSettings;

using Dalvetia.Dashboard.DevMngService;
using System.Windows.Controls;
using Dalvetia.Dashboard.Utils;
using System.Windows.Threading;
using NBEngineLib;
using UserDataCollection;
using Utilities;


namespace Dalvetia.Dashboard
{
    /// <summary>
    /// View model shared through a lazily created singleton, though the public constructor also
    /// allows other instances, and each instance subscribes to DeviceManager on its own.
    /// </summary>
    public class DevicesViewModel : ViewModelBase
    {
        private ICommand _leftMoveCmd;
        private ICommand _rightMoveCmd;
        private ICommand _selectedChangeCmd;
        /// <summary>
        /// Captured from Application.Current at construction so that change events raised on other
        /// threads can be sent back to the UI dispatcher.
        /// </summary>
        private readonly DispatcherObject _dispatcherObject;
        private ObservableCollection<IDeviceData> _deviceList;
        /// <summary>
        /// Public field: writing it directly skips the CloudItems change notification.
        /// </summary>
        public ObservableCollection<IPartitionData> _cloudItems;
        private static DevicesViewModel _instance;
        private CloudUserInfo _ellemexCloudUserInfo;
        private string _uniqueId;
        private ICommand _rescanDeviceCommand;

        /// <summary>
        /// Public backing field; assigning it directly, instead of through AddCloudIsEnable, raises
        /// no PropertyChanged.
        /// </summary>
        public bool _addCloudIsEnable;
        public ObservableCollection<IDeviceData> DeviceList
        {
            get
            {
                return this._deviceList;
            }
            set
            {
                this._deviceList = value;
                this.OnPropertyChanged("DeviceList");
            }
        }

        public ObservableCollection<IPartitionData> CloudItems
        {
            get
            {
                return this._cloudItems;
            }
            set
            {
                this._cloudItems = value;
                this.OnPropertyChanged("CloudItems");
            }
        }


        public static DevicesViewModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DevicesViewModel();
                }

                return _instance;
            }
        }

        /// <summary>
        /// The getter reloads the value from MainWindowViewModel on every read, so a value assigned
        /// through the setter lasts only until the next get.
        /// </summary>
        public CloudUserInfo EllemexCloudUserInfo
        {
            get
            {
                this._ellemexCloudUserInfo = MainWindowViewModel.Instance.CloudUserInfo;
                return this._ellemexCloudUserInfo;
            }

            set
            {
                this._ellemexCloudUserInfo = value;
                this.OnPropertyChanged("EllemexCloudUserInfo");
            }
        }


        /// <summary>
        /// Id of the device last chosen in the list; DeviceManager_DeviceListChanged uses it to
        /// notice when that device goes away.
        /// </summary>
        public string UniqueId
        {
            get { return _uniqueId; }
            set
            {
                _uniqueId = value;
                OnPropertyChanged("UniqueId");
            }
        }

        /// <summary>
        /// -1 means nothing is selected.
        /// </summary>
        int _selectedIndex = -1;
        /// <summary>
        /// Public backing field of RescanEnable; it starts true so the rescan button is enabled at
        /// first.
        /// </summary>
        public bool _rescanEnable = true;
        /// <summary>
        /// Page size for the paging commands; OnExecRightCommand also divides by a literal 5.0, so
        /// both must change together.
        /// </summary>
        private readonly int _itemsCountPerPage = 5;

        public DevicesViewModel()
        {
            this._dispatcherObject = Application.Current;
            // Copies the manager's view into a new collection so that the ordering in
            // UpdateDeviceList never reorders DeviceManager's own list.
            var tDeviceList = new ObservableCollection<IDeviceData>(DeviceManager.DeviceListView);
            this.DeviceList = UpdateDeviceList(tDeviceList);
            DeviceManager.DeviceListChanged += new DeviceListChangeEventHandler(this.DeviceManager_DeviceListChanged);
        }

        /// <summary>
        /// Rebuilds DeviceList after DeviceManager reports added or removed devices, then decides
        /// whether the open settings page is still valid.
        /// </summary>
        private void DeviceManager_DeviceListChanged(bool bAdd, List<string> uniqueIds)
        {
            // When raised on a worker thread, the handler re-runs itself synchronously on the
            // dispatcher and returns, so everything below runs on the UI thread.
            if (!_dispatcherObject.CheckAccess())
            {
                _dispatcherObject.Dispatcher.Invoke(new Action(() => DeviceManager_DeviceListChanged(bAdd, uniqueIds)));
                return;
            }

            var tDeviceList = new ObservableCollection<IDeviceData>(DeviceManager.DeviceListView);
            DeviceList = UpdateDeviceList(tDeviceList);
            // Scans the whole list for the recorded UniqueId, because the event's own uniqueIds
            // are not consulted.
            bool uniqueExist = false;
            foreach (var devData in DeviceList)
            {
                if (UniqueId == devData.UniqueId)
                {
                    uniqueExist = true;
                }
            }
            // Only removals, or events without ids, can send the user home; an add event never
            // leaves the current page.
            if (!bAdd || uniqueIds == null)
            {
                // Example: settings for device X are open (UniqueId = X) and X is removed, so
                // uniqueExist stays false and HomeCommand runs. With no device ever chosen,
                // UniqueId is null and nothing happens.
                if ((null != UniqueId) && (!uniqueExist))
                {
                    ICommand command = MainWindowViewModel.Instance.HomeCommand;
                    command.Execute(null);
                }
            }

            // The page count may have changed, so the bound buttons are asked to re-query
            // CanExecLeft and CanExecRight. Reading the property creates the command if needed.
            var rightCmd = this.RightMoveCmd as DelegateCommand<object>;
            if (rightCmd != null)
            {
                rightCmd.RaiseCanExecuteChanged();
            }
            var leftCmd = this.LeftMoveCmd as DelegateCommand<object>;
            if (leftCmd != null)
            {
                leftCmd.RaiseCanExecuteChanged();
            }
            Utilities.Log.Loger.WriteLine("*Find NAS* DeviceManager_DeviceListChanged out.");
        }

        public ICommand SelectedChangeCmd
        {
            get
            {
                if (this._selectedChangeCmd == null)
                {
                    // Created on first access and cached, so bindings always receive the same
                    // command instance.
                    this._selectedChangeCmd = new DelegateCommand<object>(
                        new Action<object>(this.OnSelectedChangeCmd),
                        new Func<object, bool>(this.CanExcute));
                }

                return this._selectedChangeCmd;
            }
        }

        public ICommand AddCloudCmd
        {
            get
            {
                // Forwarded on every read from the shared sign-in/sign-out command manager, not
                // cached here.
                return DataManager.Instance.CloudSignInSignOutCommandsManager.AddCloudCmd;
            }
        }

        public ICommand RescanDeviceCommand
        {
            get
            {
                if (this._rescanDeviceCommand == null)
                {
                    this._rescanDeviceCommand = new DelegateCommand<object>(
                        new Action<object>(this.OnRescanDeviceCommand),
                        new Func<object, bool>(this.CanExcute));
                }

                return this._rescanDeviceCommand;
            }
        }

        public bool RescanEnable
        {
            get
            {
                return _rescanEnable;
            }
            set
            {
                this._rescanEnable = value;
                OnPropertyChanged("RescanEnable");
            }
        }
        public bool AddCloudIsEnable
        {
            get
            {
                return _addCloudIsEnable;
            }
            set
            {
                this._addCloudIsEnable = value;
                OnPropertyChanged("AddCloudIsEnable");
            }
        }

        public ICommand LeftMoveCmd
        {
            get
            {
                if (this._leftMoveCmd == null)
                {
                    this._leftMoveCmd = new DelegateCommand<object>(
                        new Action<object>(this.OnExecLeftCommand),
                        new Func<object, bool>(this.CanExecLeft));
                }

                return this._leftMoveCmd;
            }
        }

        public ICommand RightMoveCmd
        {
            get
            {
                if (this._rightMoveCmd == null)
                {
                    this._rightMoveCmd = new DelegateCommand<object>(
                        new Action<object>(this.OnExecRightCommand),
                        new Func<object, bool>(this.CanExecRight));
                }

                return this._rightMoveCmd;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }

        private int _currentPageIndex = 0;

        /// <summary>
        /// Counts pages of items that are connecting and not hidden, rounding up. Example: 7 such
        /// devices gives 7 / 5 = 1 plus 1 for the remainder 2, so 2 pages; 5 gives exactly 1; none
        /// gives 0.
        /// </summary>
        private int GetPageCount()
        {
            if (DeviceList == null)
            {
                return 0;
            }
            var tListAll = from i in DeviceList where !i.IsHidden && i.IsConnecting select i;
            if (tListAll == null || tListAll.Count() <= 0)
            {
                return 0;
            }
            return tListAll.Count() / _itemsCountPerPage + (tListAll.Count() % _itemsCountPerPage > 0 ? 1 : 0);
        }

        /// <summary>
        /// Enabled whenever there is more than one page, even when already on the first page;
        /// OnExecLeftCommand clamps the index instead.
        /// </summary>
        private bool CanExecLeft(object parameter)
        {
            int tPageCount = GetPageCount();
            return tPageCount > 1;
        }

        private System.Timers.Timer _EnableTimer;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so RescanEnable is set off
        /// the UI thread here. Stopping makes the 3-second lock one-shot.
        /// </summary>
        private void updateStatusTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            RescanEnable = true;
            _EnableTimer.Stop();
        }

        /// <summary>
        /// Disables the rescan button for 3000 ms so that repeated clicks cannot restart detection
        /// back to back.
        /// </summary>
        private void OnRescanDeviceCommand(object parameter)
        {
            RescanEnable = false;
            _EnableTimer = new System.Timers.Timer();
            _EnableTimer.Elapsed += new ElapsedEventHandler(updateStatusTimer_Elapsed);
            _EnableTimer.Interval = 3000;
            _EnableTimer.Enabled = true;
            _EnableTimer.Start();
            // Known NAS entries are removed before detection is stopped and restarted, so the list
            // fills again only from the new scan.
            DeviceManager.RemoveAllNasBeforeRescan();
            DeviceManager.StopDetectNas();
            DeviceManager.StartDetectNas();
        }


        /// <summary>
        /// Expects the XAML to pass a DependencyObject whose visual child at index 1 is the device
        /// ListBox, and throws if either is missing.
        /// </summary>
        private void OnExecLeftCommand(object parameter)
        {
            DependencyObject dObj = parameter as DependencyObject;

            if (dObj == null)
            {
                throw new ArgumentNullException("Please check XAML, you have to input correct parameter.");
            }
            var listBox = VisualTreeHelper.GetChild(dObj, 1) as ListBox;

            if (listBox == null)
            {
                throw new ArgumentNullException("Please check XAML, you have to input correct parameter.");
            }

            // Moves back one page, never below page 0. Example: from page 2 it goes to page 1 and
            // scrolls to ListBox item 1 * 5 = 5, the first item of that page.
            _currentPageIndex--;
            _currentPageIndex = _currentPageIndex < 0 ? 0 : _currentPageIndex;
            if (listBox.Items.Count > _currentPageIndex * _itemsCountPerPage)
            {
                listBox.ScrollIntoView(listBox.Items[_currentPageIndex * _itemsCountPerPage]);
            }
        }

        /// <summary>
        /// Same test as CanExecLeft: the button is enabled on any page as long as there are at
        /// least two pages.
        /// </summary>
        private bool CanExecRight(object parameter)
        {
            int tPageCount = GetPageCount();
            return tPageCount > 1;
        }

        /// <summary>
        /// Moves forward one page and scrolls so that the new page fills the view.
        /// </summary>
        private void OnExecRightCommand(object parameter)
        {
            if (DeviceList == null)
            {
                return;
            }
            DependencyObject dObj = parameter as DependencyObject;

            if (dObj == null)
            {
                throw new ArgumentNullException("Please check XAML, you have to input correct parameter.");
            }
            var listBox = VisualTreeHelper.GetChild(dObj, 1) as ListBox;

            if (listBox == null)
            {
                throw new ArgumentNullException("Please check XAML, you have to input correct parameter.");
            }
            // Floor of the visible count over 5 is the highest page index allowed. Example: 7
            // visible devices gives floor(1.4) = 1.
            int maxPageIndex = (int)Math.Floor(DeviceList.Count(i=>(!i.IsHidden) && i.IsConnecting) / 5.0);
            // The target item is picked from this filtered list, unlike OnExecLeftCommand, which
            // indexes the ListBox's own Items.
            List<IDeviceData> devs = DeviceList.Where(i => (!i.IsHidden) && i.IsConnecting).ToList();
            _currentPageIndex++;
            _currentPageIndex = _currentPageIndex > maxPageIndex ? maxPageIndex : _currentPageIndex;
            // No scroll happens when the new page would start past the last visible device.
            if (devs != null && devs.Count > _currentPageIndex * _itemsCountPerPage)
            {
                // Scrolls to the first item of the page after the new one, or to the last device
                // if that comes sooner, which pulls the whole new page into view. Example: 7
                // devices, page 0 to 1: Min(10, 6) = 6, the last device.
                int tIndex = Math.Min((_currentPageIndex + 1) * _itemsCountPerPage, devs.Count - 1);
                listBox.ScrollIntoView(devs[tIndex]);
            }
        }

        /// <summary>
        /// Handles a selection change in the device ListBox, which is passed as the Sender of an
        /// EventParameters.
        /// </summary>
        private void OnSelectedChangeCmd(object parameter)
        {
            EventParameters eventParameters = parameter as EventParameters;
            if (null != eventParameters)
            {
                ListBox lb = eventParameters.Sender as ListBox;
                // An empty list or a selection that is not a DeviceSettingInfo ends here without
                // navigating.
                if (!lb.HasItems)
                {
                    return;
                }
                DeviceSettingInfo deviceInfo = lb.SelectedItem as DeviceSettingInfo;
                if (null != deviceInfo)
                {
                    // Recorded before navigating so that a later removal of this device sends the
                    // user home.
                    UniqueId = deviceInfo.UniqueId;
                }
                if (deviceInfo == null)
                {
                    return;
                }
                ///here fill the user data
                if (deviceInfo.ProductID == UtilityFunctions.LoadString("IDS_DROPBOX"))
                {
                    MainWindowViewModel.Instance.CloudSelectName = NBEngineLib.Cloud_Type.eDropbox;
                    string str_emailaddress = MainWindowViewModel.Instance.DropboxObject.WebAccessBase.GetUserName();
                    MainWindowViewModel.Instance.DropBoxData.EmailAddress = str_emailaddress;
                    string str_username = MainWindowViewModel.Instance.DropboxObject.WebAccessBase.LoginUserName;
                    MainWindowViewModel.Instance.DropBoxData.UserName = str_username;
                    long lTotal = 0;
                    // TryParse leaves 0 when the reported total or used space is missing or not
                    // numeric, so the capacity text then shows zero.
                    long.TryParse(MainWindowViewModel.Instance.DropboxObject.WebAccessBase.LoginTotal, out lTotal);
                    long lValue = 0;
                    long.TryParse(MainWindowViewModel.Instance.DropboxObject.WebAccessBase.LoginUsedSpace, out lValue);
                    MainWindowViewModel.Instance.DropBoxData.Capacity = lTotal;
                    string reallyCapacityValue = Utilities.UtilityFunctions.CoverterCapacityToString(lValue, true, false);
                    string reallyCapacityTotal = Utilities.UtilityFunctions.CoverterCapacityToString(lTotal, true, false);
                    // The resource format receives the used space first and the total second, both
                    // already converted to display strings.
                    MainWindowViewModel.Instance.DropBoxData.StrCapacity = string.Format(UtilityFunctions.LoadString("IDS_CLOUD_CAPACITY_USED"), reallyCapacityValue, reallyCapacityTotal);
                }
                else if (deviceInfo.ProductID == UtilityFunctions.LoadString("IDS_ONEDRIVE"))
                {
                    MainWindowViewModel.Instance.CloudSelectName = NBEngineLib.Cloud_Type.eOnedrive;
                    string str_emailaddress = MainWindowViewModel.Instance.OneDriveObject.WebAccessBase.GetUserName();
                    MainWindowViewModel.Instance.OneDriveData.EmailAddress = str_emailaddress;
                    string str_username = MainWindowViewModel.Instance.OneDriveObject.WebAccessBase.LoginUserName;
                    MainWindowViewModel.Instance.OneDriveData.UserName = str_username;
                    long lTotal = 0;
                    long.TryParse(MainWindowViewModel.Instance.OneDriveObject.WebAccessBase.LoginTotal, out lTotal);
                    long lValue = 0;
                    long.TryParse(MainWindowViewModel.Instance.OneDriveObject.WebAccessBase.LoginUsedSpace, out lValue);
                    MainWindowViewModel.Instance.OneDriveData.Capacity = lTotal;
                    string reallyCapacityValue = Utilities.UtilityFunctions.CoverterCapacityToString(lValue, true, false);
                    string reallyCapacityTotal = Utilities.UtilityFunctions.CoverterCapacityToString(lTotal, true, false);
                    MainWindowViewModel.Instance.OneDriveData.StrCapacity = string.Format(UtilityFunctions.LoadString("IDS_CLOUD_CAPACITY_USED"), reallyCapacityValue, reallyCapacityTotal);
                }
                else if (deviceInfo.ProductID == "Google Drive")
                {
                    MainWindowViewModel.Instance.CloudSelectName = NBEngineLib.Cloud_Type.eGoogleDrive;
                    string str_emailaddress = MainWindowViewModel.Instance.GoogleDriveObject.WebAccessBase.GetUserName();
                    MainWindowViewModel.Instance.GoogleDriveData.EmailAddress = str_emailaddress;
                    string str_username = MainWindowViewModel.Instance.GoogleDriveObject.WebAccessBase.LoginUserName;
                    MainWindowViewModel.Instance.GoogleDriveData.UserName = str_username;
                    long lTotal = 0;
                    long.TryParse(MainWindowViewModel.Instance.GoogleDriveObject.WebAccessBase.LoginTotal, out lTotal);
                    long lValue = 0;
                    long.TryParse(MainWindowViewModel.Instance.GoogleDriveObject.WebAccessBase.LoginUsedSpace, out lValue);
                    MainWindowViewModel.Instance.GoogleDriveData.Capacity = lTotal;
                    string reallyCapacityValue = Utilities.UtilityFunctions.CoverterCapacityToString(lValue, true, false);
                    string reallyCapacityTotal = Utilities.UtilityFunctions.CoverterCapacityToString(lTotal, true, false);
                    MainWindowViewModel.Instance.GoogleDriveData.StrCapacity = string.Format(UtilityFunctions.LoadString("IDS_CLOUD_CAPACITY_USED"), reallyCapacityValue, reallyCapacityTotal);
                }
                // Opens the device settings page for every selected device, cloud or not, and
                // passes the selected DeviceSettingInfo as the step's user data.
                INavigationStep deviceDetailstep = new NavigationStep("Dalvetia.Dashboard.Devices.DeviceSettings", null, -1, null);
                deviceDetailstep.UserData = deviceInfo;

                ICommand cmd = DataManager.Instance.MainCommandsManager.OpenPageCommand;
                cmd.Execute(deviceDetailstep);
            }
        }

        /// <summary>
        /// UpdateDeviceList orders the device list by device type.
        /// </summary>
        /// <param name="UpdateList">
        ///     pass as the device list which need to order.
        /// </param>
        /// <returns>
        /// the ordered device list.
        /// </returns>
        public ObservableCollection<IDeviceData> UpdateDeviceList(ObservableCollection<IDeviceData> UpdateList)
        {
            // Each DeviceType gets its own bucket, and appending each item in turn keeps the
            // input's relative order within a group, so the result is a stable sort by group.
            // VirtualDisk holds the eDalvetiaDas items.
            ObservableCollection<IDeviceData> VirtualDisk = new ObservableCollection<IDeviceData>();
            ObservableCollection<IDeviceData> DalvetiaNas = new ObservableCollection<IDeviceData>();
            ObservableCollection<IDeviceData> DalvetiaCloud = new ObservableCollection<IDeviceData>();
            ObservableCollection<IDeviceData> OtherDevice = new ObservableCollection<IDeviceData>();
            ObservableCollection<IDeviceData> OtherCloud = new ObservableCollection<IDeviceData>();
            ObservableCollection<IDeviceData> ResultList = new ObservableCollection<IDeviceData>();
            // An empty input yields an empty new collection; the input collection is read and
            // never changed.
            foreach (IDeviceData dInfo in UpdateList)
            {
                // Groups are emitted in this order: Dalvetia DAS, Dalvetia NAS, Dalvetia cloud,
                // other device, then every remaining type.
                if (dInfo.DeviceType == DeviceType.eDalvetiaDas)
                {
                    VirtualDisk.Add(dInfo);
                }
                else if (dInfo.DeviceType == DeviceType.eDalvetiaNas)
                {
                    DalvetiaNas.Add(dInfo);
                }
                else if (dInfo.DeviceType == DeviceType.eDalvetiaCloud)
                {
                    DalvetiaCloud.Add(dInfo);
                }
                else if (dInfo.DeviceType == DeviceType.eOtherDevice)
                {
                    OtherDevice.Add(dInfo);
                }
                else//equals Other Cloud
                {
                    OtherCloud.Add(dInfo);
                }
            }
            // Concatenates the buckets in group order into a new collection, which callers assign
            // to DeviceList.
            foreach (IDeviceData deviceList in VirtualDisk)
            {
                ResultList.Add(deviceList);
            }
            foreach (IDeviceData deviceList in DalvetiaNas)
            {
                ResultList.Add(deviceList);
            }
            foreach (IDeviceData deviceList in DalvetiaCloud)
            {
                ResultList.Add(deviceList);
            }
            foreach (IDeviceData deviceList in OtherDevice)
            {
                ResultList.Add(deviceList);
            }
            foreach (IDeviceData deviceList in OtherCloud)
            {
                ResultList.Add(deviceList);
            }
            return ResultList;
        }
    }
}
