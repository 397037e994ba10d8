/*
 * Drives the wizard step where the user picks one or more backup targets (drives, partitions,
 * network storage or cloud accounts) for a backup job. The navigation framework calls Preprocessor
 * on entry. It subscribes to the static device-change events, reads the job's previous target from
 * UIJobData into _selectedDAS, and rebuilds TargetItems from DeviceManager.DeviceListView.
 * IsSelectedTarget uses _selectedDAS to re-tick the earlier choices. Checkbox and combo changes
 * come back through commands that refresh the title, tooltip and IsValidData. SaveData turns the
 * checked items back into _selectedDAS and writes it to the job, and Close removes the event
 * handlers that Preprocessor added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.BackItUp.Navigation;
using Ellemex.BackItUp.Models;
using NBEngineLib;
using Dalvetia.Dashboard.Devices;
using Ellemex.BackItUp.ViewModels;
using Ellemex.BackItUp.Commands;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using Dalvetia.Dashboard.DeviceSettings;
using BackItUp;
using BackItUp.Common;
using Utilities;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Implements both navigation controller interfaces, so its lifetime is tied to
    /// Preprocessor/Close pairs; it can be built directly or reached through the lazily created
    /// shared Instance.
    /// </summary>
    internal class SelectTargetsPageViewModel : ViewModelBase, INavigationBarController, INavigationStepController
    {
        /// <summary>
        /// Placeholder title from resources until Preprocessor calls UpdateTitle, which replaces it
        /// with the selected-target wording.
        /// </summary>
        private string _title = UtilityFunctions.LoadString("IDS_SELECT_TARGETS_DEFAULT_TITLE");

        #region Properties

        /// <summary>
        /// Backing field for ToolTipString; written only by UpdateTitle through the private setter
        /// so change notification is raised.
        /// </summary>
        public string _toolTipString;

        public string Title
        {
            get
            {
                return _title;
            }
            private set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string ToolTipString
        {
            get
            {
                return _toolTipString;
            }
            private set
            {
                _toolTipString = value;
                OnPropertyChanged("ToolTipString");
            }
        }

        // there is at least one selected target, then it can backup, so valid
        public bool IsValidData
        {
            // No setter raises a change for this value, so Preprocessor, the command handlers and
            // the device-list handler call OnPropertyChanged("IsValidData") themselves after the
            // checks change.
            get
            {
                if (TargetItems != null)
                {
                    // Deferred query; Count() walks TargetItems at the moment the binding reads
                    // IsValidData, so it reflects the current IsChecked values.
                    IEnumerable<IPartitionData> checkedItems = from item in TargetItems where
                                                                   item.IsChecked == true select
                                                                   item;
                    return checkedItems != null && checkedItems.Count() > 0;
                }
                return false;
            }
        }

        #endregion Properties

        /// <summary>
        /// When false, checking one item unchecks the rest and UpdateFromJobData narrows the listed
        /// device types to the job's medium type; set only by the constructor.
        /// </summary>
        private readonly bool _canMultiSelection = true;

        #region INavigationStepController
        /// <summary>
        /// Subscribes before building the list so a device change during the step triggers a
        /// rebuild; each subscription must be matched by the removal in Close, because the static
        /// events otherwise keep this instance referenced and calling it.
        /// </summary>
        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            DeviceManager.DeviceListChanged += DeviceManager_DeviceListChanged;
            CloudSignInSignOutViewModel.DeviceListChanged += DeviceManager_DeviceListChanged;
            MainWindowViewModel.DeviceListChanged += DeviceManager_DeviceListChanged;
            MainWindow.DeviceChanged += OnVolumeChanged;

            // The step's UserData must be a UIJobData with non-null Data; anything else stops the
            // step with ArgumentNullException rather than showing an empty list.
            var uiJobData = stepMyself.UserData as UIJobData;
            if (uiJobData == null || uiJobData.Data == null)
            {
                throw new ArgumentNullException("userData", "should be class UIJobData");
            }

            // Order matters: UpdateFromJobData sets _selectedDAS, _targetMediumType and
            // _supportedDeviceTypes, which LoadDASDeviceList and IsSelectedTarget read while
            // building the items.
            UpdateFromJobData(uiJobData);
            LoadDASDeviceList(_supportedDeviceTypes);

            // Picks a default only when the job data ticked nothing and there are items. The first
            // item flagged IsDefaultBackupDevice wins; otherwise the first item is used, which
            // after the free-space sort is the one with most free space (items with 10 GB and 50
            // GB free and no default: the 50 GB one is ticked).
            if (!IsValidData && TargetItems != null && TargetItems.Count > 0)
            {
                var hasDefaultTarget = false;
                foreach (var target in TargetItems)
                {
                    if (target.IsDefaultBackupDevice)
                    {
                        target.IsChecked = true;
                        hasDefaultTarget = true;
                        break;
                    }
                }
                if (!hasDefaultTarget)
                {
                    TargetItems[0].IsChecked = true;
                }
            }

            // Ticking items in code bypasses CheckedChangedCommand, so the title, tooltip and
            // IsValidData are refreshed here by hand.
            UpdateTitle();

            OnPropertyChanged("IsValidData");

            return ResultCode.OK;
        }

        /// <summary>
        /// The list is built in Preprocessor, so loading needs no extra work.
        /// </summary>
        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            return ResultCode.OK;
        }

        /// <summary>
        /// Same UserData precondition as Preprocessor; UpdateToJobData re-reads the current
        /// checkboxes, so whatever is ticked when the user leaves becomes the job's target.
        /// </summary>
        public ResultCode SaveData(INavigationStep stepMyself)
        {
            var uiJobData = stepMyself.UserData as UIJobData;
            if (uiJobData == null || uiJobData.Data == null)
            {
                throw new ArgumentNullException("userData", "should be class UIJobData");
            }

            UpdateToJobData(uiJobData);

            return ResultCode.OK;
        }

        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            return ResultCode.OK;
        }

        /// <summary>
        /// Removes exactly the four handlers added in Preprocessor; with C# events, two
        /// Preprocessor calls and one Close would leave one subscription active.
        /// </summary>
        public ResultCode Close(INavigationStep stepMyself)
        {
            DeviceManager.DeviceListChanged -= DeviceManager_DeviceListChanged;
            CloudSignInSignOutViewModel.DeviceListChanged -= DeviceManager_DeviceListChanged;
            MainWindowViewModel.DeviceListChanged -= DeviceManager_DeviceListChanged;
            MainWindow.DeviceChanged -= OnVolumeChanged;
            return ResultCode.OK;
        }
        #endregion INavigationStepController
        /// <summary>
        /// Formats the step resource with fixed step numbers 2 and 3.
        /// </summary>
        public string SelectTargetPageTitle
        {
            get
            {
                return string.Format(UtilityFunctions.LoadString("IDS_STEP"), "2", "3");
            }
        }

        /// <summary>
        /// Created on first read with multi-selection enabled; later reads return the same object.
        /// </summary>
        public static SelectTargetsPageViewModel Instance
        {

            get
            {
                if (_instance == null)
                {
                    _instance = new SelectTargetsPageViewModel();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Pass false to get single-target behaviour described on _canMultiSelection.
        /// </summary>
        public SelectTargetsPageViewModel(bool canMultiSelection = true)
        {
            _canMultiSelection = canMultiSelection;
        }

        #region Filelds

        /// <summary>
        /// Current selection as a path list. It comes from the job in UpdateFromJobData and is
        /// rebuilt from the checkboxes in UpdateSelectedTarget. Null means nothing is selected, and
        /// IsSelectedTarget then returns false for each item.
        /// </summary>
        private PathListItemWrapper _selectedDAS = null;
        /// <summary>
        /// Device type derived from the job's medium type; IsSelectedTarget uses it to decide
        /// whether a cloud item can match.
        /// </summary>
        private DeviceType _targetMediumType;
        /// <summary>
        /// Assigned only for online-storage jobs; otherwise it keeps its previous value.
        /// </summary>
        private Cloud_Type _cloudType;
        /// <summary>
        /// Stays null unless multi-selection is off. LoadDASDeviceList treats null as "accept all
        /// device types".
        /// </summary>
        private DeviceType[] _supportedDeviceTypes;

        /// <summary>
        /// Backing field for AddCloudIsEnable, which copies MainWindowViewModel.Instance.AddEnable.
        /// </summary>
        public bool _addCloudIsEnable = true;

        #endregion Filelds

        #region UI Data


        private static SelectTargetsPageViewModel _instance = null;

        public ObservableCollection<IPartitionData> _targetItems;
        /// <summary>
        /// The setter also raises IsNoDeviceConnected because that value is derived from the
        /// collection's count.
        /// </summary>
        public ObservableCollection<IPartitionData> TargetItems
        {
            get
            {
                return _targetItems;
            }
            set
            {
                _targetItems = value;
                OnPropertyChanged("TargetItems");
                OnPropertyChanged("IsNoDeviceConnected");
            }
        }

        public ObservableCollection<IPartitionData> _cloudItems;
        public ObservableCollection<IPartitionData> CloudItems
        {
            get
            {
                return _cloudItems;
            }
            set
            {
                _cloudItems = value;
                OnPropertyChanged("CloudItems");
            }
        }

        private CloudUserInfo _ellemexCloudUserInfo;
        /// <summary>
        /// The getter re-reads the main view model's cloud user info on each access and overwrites
        /// the field, so a value given to the setter lasts only until the next read.
        /// </summary>
        public CloudUserInfo EllemexCloudUserInfo
        {
            get
            {
                _ellemexCloudUserInfo = MainWindowViewModel.Instance.CloudUserInfo;
                return _ellemexCloudUserInfo;
            }
            set
            {
                _ellemexCloudUserInfo = value;
                OnPropertyChanged("EllemexCloudUserInfo");
            }
        }



        /// <summary>
        /// True when the list has no items; reads TargetItems directly, so it expects the list to
        /// have been built.
        /// </summary>
        public bool IsNoDeviceConnected
        {
            get
            {
                return TargetItems.Count == 0;
            }
        }

        /// <summary>
        /// Starts true from its field and is set false by LoadDASDeviceList when cloud types are
        /// allowed or a cloud device is listed.
        /// </summary>
        public bool IsTargetHasCloud
        {
            set
            {
                _isTargetHasCloud = value;
                OnPropertyChanged("IsTargetHasCloud");
            }
            get { return _isTargetHasCloud; }
        }
        #endregion UI Data


        #region Commands

        private ICommand _checkedChangedCommand;
        /// <summary>
        /// Built on first read and cached so the view binds to a single command object; the other
        /// commands below follow the same pattern.
        /// </summary>
        public ICommand CheckedChangedCommand
        {
            get
            {
                if (_checkedChangedCommand == null)
                {
                    _checkedChangedCommand = new DelegateCommand<object>(OnCheckedChangedCommand, CanExcute);
                }
                return _checkedChangedCommand;
            }
        }

        private ICommand _selectionChangedCommand;
        public ICommand SelectionChangedCommand
        {
            get
            {
                if (_selectionChangedCommand == null)
                {
                    _selectionChangedCommand = new DelegateCommand<object>(OnSelectionChangedCommand, CanExcute);
                }
                return _selectionChangedCommand;
            }
        }



        private ICommand _nasSignInCommand;
        public ICommand NasSignInCommand
        {
            get
            {
                if (_nasSignInCommand == null)
                {
                    _nasSignInCommand = new DelegateCommand<object>(OnNasSignCommand, CanExcute);
                }
                return _nasSignInCommand;
            }
        }

        private ICommand _nasSignOutCommand;
        public ICommand NasSignOutCommand
        {
            get
            {
                if (_nasSignOutCommand == null)
                {
                    _nasSignOutCommand = new DelegateCommand<object>(OnNasSignOutCommand, CanExcute);
                }
                return _nasSignOutCommand;
            }
        }

        /// <summary>
        /// Not cached here; it hands out the shared add-cloud command from DataManager so all pages
        /// use the same one.
        /// </summary>
        public ICommand AddCloudCmd
        {
            get
            {
                return DataManager.Instance.CloudSignInSignOutCommandsManager.AddCloudCmd;
            }
        }

        private ICommand _cloudSignOutCommand;
        public ICommand CloudSignOutCommand
        {
            get
            {
                if (_cloudSignOutCommand == null)
                {
                    _cloudSignOutCommand = new DelegateCommand<object>(OnCloudSignOutCommand, CanExcute);
                }
                return _cloudSignOutCommand;
            }
        }

        #endregion Commands

        /// <summary>
        /// Refreshes a network-storage item from NasInfoHelper, and returns early when the item or
        /// its device entry is missing. The item is enabled when at least one map path has a
        /// non-empty description, and SubPaths is filled only in that case. If MapPaths is null,
        /// IsEnable is left unchanged. Size comes from the matching DeviceListView entry, and one
        /// child partition is built for each mapped drive letter.
        /// </summary>
        private void UpdatePartitionDataForNAS(IPartitionData _partitionData)
        {
            if (_partitionData == null) return;
            var _nasDevice = NasInfoHelper.GetNasByID(_partitionData.DeviceUniqueId);
            if (_nasDevice == null) return;

            var paths = _nasDevice.MapPaths;
            // NAS is enabled only when it has at least one map path with a description
            IEnumerable<string> subPaths;
            if (paths != null)
            {
                subPaths = from o in paths
                           select o.PathDescription into o
                           where !string.IsNullOrEmpty(o)
                           select o;
                // FirstOrDefault returning a non-null description means at least one described map
                // path exists.
                if (subPaths != null && subPaths.FirstOrDefault() != null)
                {
                    _partitionData.SubPaths = subPaths.ToList<string>();
                    _partitionData.IsEnable = true;
                }
                else
                {
                    _partitionData.IsEnable = false;

                }
            }

            IDeviceData deviceData = DeviceManager.DeviceListView.FirstOrDefault(o => o.UniqueId == _partitionData.DeviceUniqueId);
            // Casts to PartitionData, so the item must be that concrete type; used space is
            // capacity minus free space, for example 2000 − 500 = 1500.
            if (deviceData != null)
            {
                (_partitionData as PartitionData).TotalSize = deviceData.Capacity;
                (_partitionData as PartitionData).UsedSpace = deviceData.Capacity - deviceData.FreeSpace;
            }

            // Child partitions are rebuilt from scratch on each call, one per map path that has a
            // drive letter.
            if (_nasDevice.MapPaths != null)
            {
                var partitionDatas = new List<IPartitionData>();
                string rootPath;
                foreach (var mapPath in _nasDevice.MapPaths)
                {
                    rootPath = mapPath.DriverLetter;
                    // Normalises drive letters to root form, for example "Z:" becomes "Z:\", so
                    // path comparisons and volume serial lookups use a root path.
                    if (!string.IsNullOrEmpty(rootPath) && !rootPath.EndsWith(@"\"))
                    {
                        rootPath = rootPath + @"\";
                    }
                    if (!string.IsNullOrEmpty(rootPath))
                    {
                        // Children carry the parent's SerialNumber as their DeviceUniqueId and
                        // look up their own volume serial, which OnVolumeChanged later uses to
                        // follow a changed drive letter.
                        PartitionData subPartition = new PartitionData(rootPath) { DeviceType = _partitionData.DeviceType, DeviceUniqueId = _partitionData.SerialNumber, SerialNumber = _partitionData.SerialNumber, ProductLabel = _partitionData.ProductLabel, ProductID = _partitionData.ProductID, Image = _partitionData.Image, VolumeSerialNumber = UtilityFunctions.GetVolumeSerialNumber(rootPath) };
                        subPartition.IsChecked = IsSelectedTarget(subPartition);
                        partitionDatas.Add(subPartition);
                    }
                }
                // Replacing the list drops earlier child checks; each child's IsChecked was just
                // recomputed from _selectedDAS, and IsSelectedTarget on the parent reads these
                // children.
                _partitionData.SubPartitionDatas = partitionDatas;
            }
        }

        /// <summary>
        /// The parameter is the clicked Button, whose Tag holds the device unique id. A modal login
        /// dialog owned by the main window is shown, and only a true result refreshes the item.
        /// </summary>
        private void OnNasSignCommand(object parameter)
        {
            var button = parameter as Button;
            if (button.Tag == null) return;

            var uniqueId = button.Tag.ToString();
            NasLogin logindlg = new NasLogin(uniqueId);
            logindlg.Owner = Application.Current.MainWindow;
            var ret = logindlg.ShowDialog();
            if (ret == true)
            {
                // Items that are not in the list, for example network storage left disabled
                // because it had no described paths, are ignored after sign-in.
                var _partitionData = TargetItems.FirstOrDefault(o => o.DeviceUniqueId == uniqueId);
                if (_partitionData == null) return;
                UpdatePartitionDataForNAS(_partitionData);

                var _nasDevice = NasInfoHelper.GetNasByID(_partitionData.DeviceUniqueId);
                if (_nasDevice != null)
                {
                    // After signing in, the private share's description becomes the selected sub
                    // path.
                    var firstMapPath = _nasDevice.MapPaths.FirstOrDefault(o => o.PathType == NasPathType.Private);
                    if (firstMapPath != null)
                    {
                        _partitionData.SelectedSubPath = firstMapPath.PathDescription;
                    }
                }
            }
        }

        /// <summary>
        /// The Tag holds the device unique id. Signing out works on the private map path: the
        /// stored user entry is updated with an empty string, the drive is unmapped and the path is
        /// removed. The item is then rebuilt and switched to the public share.
        /// </summary>
        private void OnNasSignOutCommand(object parameter)
        {
            var button = parameter as Button;
            if (button.Tag == null) return;

            var uniqueId = button.Tag.ToString();
            NasLogin loginOut = new NasLogin(uniqueId);
            loginOut.Owner = Application.Current.MainWindow;

            // Drive letter and network path are read from the private entry before it is removed
            // from MapPaths, since UnMapDrive needs both.
            var currentDriverLetter = string.Empty;
            var _nasDevice = NasInfoHelper.GetNasByID(uniqueId);
            var privateMapPath = _nasDevice.MapPaths.FirstOrDefault(o => o.PathType == NasPathType.Private);
            if (privateMapPath != null)
            {
                NasAccountHelper.UpdateUser(privateMapPath.LoginUserName, String.Empty, _nasDevice.UniqueId);

                currentDriverLetter = privateMapPath.DriverLetter;
                if (!string.IsNullOrEmpty(currentDriverLetter))
                {
                    NasMapHelper.UnMapDrive(currentDriverLetter, privateMapPath.NetWorkPath);
                }

                _nasDevice.MapPaths.Remove(privateMapPath);

                // The rebuild uses the reduced MapPaths. If no described path remains, the item is
                // marked disabled but stays in TargetItems until the next full rebuild.
                var _partitionData = TargetItems.FirstOrDefault(o => o.DeviceUniqueId == uniqueId);
                UpdatePartitionDataForNAS(_partitionData);

                // Looked up again after the rebuild so the public path is chosen from the current
                // map path list.
                _nasDevice = NasInfoHelper.GetNasByID(_partitionData.DeviceUniqueId);
                if (_nasDevice != null)
                {
                    var publicMapPath = _nasDevice.MapPaths.FirstOrDefault(o => o.PathType == NasPathType.Public);
                    if (publicMapPath != null)
                    {
                        _partitionData.SelectedSubPath = publicMapPath.PathDescription;
                    }
                }
            }
        }

        /// <summary>
        /// The Tag holds the cloud name and is compared with exact literals. Each recognised branch
        /// marks the shared login state false and signs out through MainWindowViewModel. The three
        /// web-drive branches also delete their device from DeviceManager, resync the devices
        /// page's add-cloud flag and refresh the backup plan list.
        /// </summary>
        private void OnCloudSignOutCommand(object parameter)
        {
            var button = parameter as Button;
            if (button.Tag == null) return;

            var CloudName = button.Tag.ToString();
            // The analytics event is sent before the name is checked, so it fires for any tag
            // value.
            AnalyticsHelper.TrackEvent("Cloud", 2, "Manage", "Sign out", "0");
            if (CloudName == "Cloud Storage")
            {
                MainWindowViewModel.Instance.CloudUserInfo.Passwords = null;
                MainWindowViewModel.Instance.CloudUserInfo.IsLogin = false;
                MainWindowViewModel.Instance.SignOutCloudAccountCommand.Execute(parameter);
            }
            else if (CloudName == "Dropbox")
            {
                MainWindowViewModel.Instance.DropBoxData.IsLogin = false;
                MainWindowViewModel.Instance.DropboxObject.WebAccessBase.LogOut();
                MainWindowViewModel.Instance.DropBoxData.IsLogin = false;
                DeviceManager.DeleteDropbox();
                MainWindowViewModel.Instance.DevicesViewModel.AddCloudIsEnable = MainWindowViewModel.Instance.AddEnable;
                MainWindowViewModel.Instance.UpdateBackupPlanlist();
            }
            else if (CloudName == "OneDrive")
            {
                MainWindowViewModel.Instance.OneDriveData.IsLogin = false;
                MainWindowViewModel.Instance.OneDriveObject.WebAccessBase.LogOut();
                MainWindowViewModel.Instance.OneDriveData.IsLogin = false;
                DeviceManager.DeleteOneDrive();
                MainWindowViewModel.Instance.DevicesViewModel.AddCloudIsEnable = MainWindowViewModel.Instance.AddEnable;
                MainWindowViewModel.Instance.UpdateBackupPlanlist();
            }
            else if (CloudName == "Google Drive")
            {
                MainWindowViewModel.Instance.GoogleDriveData.IsLogin = false;
                MainWindowViewModel.Instance.GoogleDriveObject.WebAccessBase.LogOut();
                MainWindowViewModel.Instance.GoogleDriveData.IsLogin = false;
                DeviceManager.DeleteGoogleDrive();
                MainWindowViewModel.Instance.DevicesViewModel.AddCloudIsEnable = MainWindowViewModel.Instance.AddEnable;
                MainWindowViewModel.Instance.UpdateBackupPlanlist();
            }
            // Finds the listed cloud item whose ProductID equals the tag text. If there is none,
            // Remove(null) finds nothing and the list is unchanged.
            var relatedCloud = TargetItems.Where(item => item.DeviceType == DeviceType.eDalvetiaCloud && item.ProductID.Equals(CloudName)).FirstOrDefault();
            TargetItems.Remove(relatedCloud);
        }

        /// <summary>
        /// The parameter is the IPartitionData whose checkbox changed and is cast directly. In
        /// single-selection mode only a check, not an uncheck, clears the others: with A ticked,
        /// ticking B unticks A, while unticking B leaves nothing ticked and IsValidData becomes
        /// false.
        /// </summary>
        private void OnCheckedChangedCommand(object parameter)
        {
            // if select new target and not support multi-selection, uncheck other ones
            if (_canMultiSelection == false)
            {
                if (((IPartitionData)parameter).IsChecked == true)
                {
                    foreach (var item in TargetItems)
                    {
                        if (item != ((IPartitionData)parameter))
                        {
                            item.IsChecked = false;
                        }
                    }
                }
            }

            UpdateTitle();
            OnPropertyChanged("IsValidData");
        }

        /// <summary>
        /// Used when a selection such as a sub-path choice changes without a checkbox change, so
        /// only the title and validity are refreshed.
        /// </summary>
        private void OnSelectionChangedCommand(object parameter)
        {
            UpdateTitle();
            OnPropertyChanged("IsValidData");
        }

        #region DataProcess

        /// <summary>
        /// Takes only the first target path list of the job as the current selection. Online
        /// storage maps to the cloud device type and records the cloud type; HDD, network and
        /// unrecognised medium types map to DAS, NAS and DAS respectively.
        /// </summary>
        private void UpdateFromJobData(UIJobData uiJobData)
        {
            if (uiJobData == null)
            {
                return;
            }

            _selectedDAS = null;
            if (uiJobData.TargetPaths != null && uiJobData.TargetPaths.Count != 0)
            {
                _selectedDAS = uiJobData.TargetPaths[0];
            }

            switch (uiJobData.MediumType)
            {
                case Medium_Type.eOnlineStorage:
                    _targetMediumType = DeviceType.eDalvetiaCloud;
                    _cloudType = uiJobData.CloudType;
                    break;
                case Medium_Type.eHDD:
                    _targetMediumType = DeviceType.eDalvetiaDas;
                    break;
                case Medium_Type.eNetwork:
                    _targetMediumType = DeviceType.eDalvetiaNas;
                    break;
                default:
                    _targetMediumType = DeviceType.eDalvetiaDas;
                    break;
            }

            // In multi-selection mode the field is left as it was, which is null for a new
            // instance, so all device types are listed.
            if (_canMultiSelection == false)
            {
                _supportedDeviceTypes = new DeviceType[] { _targetMediumType };
            }
        }

        /// <summary>
        /// Rebuilds _selectedDAS from the checkboxes first. The job then gets a list with zero or
        /// one PathListItemWrapper; an empty list, not null, when nothing is ticked.
        /// </summary>
        private void UpdateToJobData(UIJobData uiJobData)
        {
            if (uiJobData == null)
            {
                throw new ArgumentNullException("uiJobData", "Shouldn't be null.");
            }

            UpdateSelectedTarget();
            List<PathListItemWrapper> targets = new List<PathListItemWrapper>();

            if (_selectedDAS != null)
            {
                targets.Add(_selectedDAS);
            }
            uiJobData.TargetPaths = targets;
        }
        #endregion DataProcess

        #region UI Data Process

        /// <summary>
        /// Rebuilds TargetItems from the device manager. It first sets the add-cloud button state,
        /// then filters and converts each device, sorts by free space, and marks items that need a
        /// serial number shown. IsChecked on each new item comes from IsSelectedTarget, so
        /// _selectedDAS must already hold the wanted selection.
        /// </summary>
        private void LoadDASDeviceList(DeviceType[] deviceTypes)
        {
            // The button is Visible when the allowed types include the cloud type (the loop stops
            // there) and Collapsed otherwise. A null or empty array leaves visibility as it was at
            // this point.
            if (deviceTypes != null && deviceTypes.Count() != 0)
            {
                foreach (var tempType in deviceTypes)
                {
                    if (tempType == DeviceType.eDalvetiaCloud)
                    {
                        AddCloudIsVisible = Visibility.Visible;
                        IsTargetHasCloud = false;
                        break;
                    }
                    else
                    {
                        AddCloudIsVisible = Visibility.Collapsed;
                    }
                }
            }
            AddCloudIsEnable = MainWindowViewModel.Instance.AddEnable;
            var temp = new ObservableCollection<IPartitionData>();
            PartitionData partitionData;
            {
                var ishaveClound = false;
                foreach (var di in DeviceManager.DeviceListView)
                {
                    if (di == null) continue;
                    // Only connected, visible devices with the IsDalvetiaDevice flag are listed.
                    if (!(di.IsConnecting && !di.IsHidden && di.IsDalvetiaDevice)) continue;

                    // A null type filter accepts every device type.
                    if (deviceTypes != null && !deviceTypes.Contains(di.DeviceType)) continue;

                    // A cloud device that passes the filter marks the list as having a cloud even
                    // when it is skipped below for being signed out, so the add-cloud button is
                    // then not collapsed.
                    if (di.DeviceType == DeviceType.eDalvetiaCloud)
                    {
                        ishaveClound = true;
                        IsTargetHasCloud = false;
                        if (di.ProductName == "Cloud Storage")
                        {
                            if (MainWindowViewModel.Instance.CloudUserInfo.IsLogin == false)
                            {
                                continue;
                            }
                            // Cloud items have no root path, so IsSelectedTarget matches them by
                            // cloud type and ProductID instead of by path.
                            partitionData = new PartitionData(null) { TotalSize = di.Capacity, UsedSpace = di.Capacity - di.FreeSpace, DeviceType = di.DeviceType, DeviceUniqueId = di.UniqueId, ProductLabel = di.ProductLabel, ProductID = di.ProductID, CloudAccount = MainWindowViewModel.Instance.CloudUserInfo.EmailAddress, Image = DashboardUtilityFunctions.LoadResource("ico_cloudselection_ellemex.png").ToString(), IsDefaultBackupDevice = di.IsDefault };
                            partitionData.IsChecked = IsSelectedTarget(partitionData);
                            temp.Add(partitionData);
                        }
                        else if (di.ProductName == "Dropbox")
                        {
                            if (MainWindowViewModel.Instance.DropBoxData.IsLogin == false)
                            {
                                continue;
                            }
                            partitionData = new PartitionData(null) { TotalSize = di.Capacity, UsedSpace = di.Capacity - di.FreeSpace, DeviceType = di.DeviceType, DeviceUniqueId = di.UniqueId, ProductLabel = di.ProductLabel, ProductID = di.ProductID, CloudAccount = MainWindowViewModel.Instance.DropBoxData.EmailAddress, Image = DashboardUtilityFunctions.LoadResource("ico_cloudselection_dropbox.png").ToString(), IsDefaultBackupDevice = di.IsDefault };
                            partitionData.IsChecked = IsSelectedTarget(partitionData);
                            temp.Add(partitionData);
                        }
                        else if (di.ProductName == "OneDrive")
                        {
                            if (MainWindowViewModel.Instance.OneDriveData.IsLogin == false)
                            {
                                continue;
                            }
                            partitionData = new PartitionData(null) { TotalSize = di.Capacity, UsedSpace = di.Capacity - di.FreeSpace, DeviceType = di.DeviceType, DeviceUniqueId = di.UniqueId, ProductLabel = di.ProductLabel, ProductID = di.ProductID, CloudAccount = MainWindowViewModel.Instance.OneDriveData.EmailAddress, Image = DashboardUtilityFunctions.LoadResource("ico_cloudselection_skydrive.png").ToString(), IsDefaultBackupDevice = di.IsDefault };
                            partitionData.IsChecked = IsSelectedTarget(partitionData);
                            temp.Add(partitionData);
                        }
                        else if (di.ProductName == "Google Drive")
                        {
                            if (MainWindowViewModel.Instance.GoogleDriveData.IsLogin == false)
                            {
                                continue;
                            }
                            partitionData = new PartitionData(null) { TotalSize = di.Capacity, UsedSpace = di.Capacity - di.FreeSpace, DeviceType = di.DeviceType, DeviceUniqueId = di.UniqueId, ProductLabel = di.ProductLabel, ProductID = di.ProductID, CloudAccount = MainWindowViewModel.Instance.GoogleDriveData.EmailAddress, Image = DashboardUtilityFunctions.LoadResource("ico_cloudselection_gdrive.png").ToString(), IsDefaultBackupDevice = di.IsDefault };
                            partitionData.IsChecked = IsSelectedTarget(partitionData);
                            temp.Add(partitionData);
                        }
                    }

                    // Network storage becomes one item whose children and sub paths come from
                    // UpdatePartitionDataForNAS; it is listed only when enabled.
                    if (di.DeviceType == DeviceType.eDalvetiaNas)
                    {
                        partitionData = new PartitionData(di.PartitionsRootPath) { DeviceType = DeviceType.eDalvetiaNas, DeviceUniqueId = di.UniqueId, ProductLabel = di.ProductLabel, ProductID = di.ProductID, Image = di.MiddleImage, DisplayName = di.ProductLabel, SerialNumber = di.SerialNumber, IsDefaultBackupDevice = di.IsDefault };
                        UpdatePartitionDataForNAS(partitionData);
                        if (partitionData.IsEnable)
                        {
                            temp.Add(partitionData);
                            partitionData.IsChecked = IsSelectedTarget(partitionData);
                            // If IsSelectedTarget did not choose a sub path, the first described
                            // path is used, so the combo never starts empty.
                            if (string.IsNullOrEmpty(partitionData.SelectedSubPath))
                            {
                                partitionData.SelectedSubPath = partitionData.SubPaths.FirstOrDefault();
                            }
                        }
                    }
                    else
                    {
                        if (di.PartitionsRootPath != null)
                        {
                            foreach (string rootPath in di.PartitionsRootPath)
                            {
                                if (!string.IsNullOrEmpty(rootPath))
                                {
                                    // Cloud devices also reach this branch and are skipped here
                                    // because they were handled above; other devices give one item
                                    // per non-empty partition root.
                                    if (di.DeviceType != DeviceType.eDalvetiaCloud)
                                    {
                                        partitionData = new PartitionData(rootPath) { DeviceType = di.DeviceType, DeviceUniqueId = di.UniqueId, ProductLabel = di.ProductLabel, ProductID = di.ProductID, Image = di.MiddleImage, SerialNumber = di.SerialNumber, VolumeSerialNumber = UtilityFunctions.GetVolumeSerialNumber(rootPath), IsDefaultBackupDevice = di.IsDefault };
                                        partitionData.IsChecked = IsSelectedTarget(partitionData);
                                        temp.Add(partitionData);
                                    }
                                }
                            }
                        }
                    }
                   
                }
                // Sorted by free space, largest first. Assigning through the property raises
                // TargetItems and IsNoDeviceConnected notifications.
                TargetItems = new ObservableCollection<IPartitionData>(temp.OrderByDescending(item => item.FreeSpace));

                // Collapses the add-cloud button when no cloud device passed the filter,
                // overriding the earlier visibility decision.
                if (ishaveClound == false)
                {
                    AddCloudIsVisible = Visibility.Collapsed;
                }

                {
                    // Each item is removed from a working copy and then compared only with the
                    // items still in it, so it is never compared with itself and each pair is
                    // checked once. Items with the same type and label but different
                    // DeviceUniqueId both show their serial: two drives of one model with ids X
                    // and Y are both flagged, while two partitions of one drive share an id and
                    // are not.
                    var partitionDatas = new ObservableCollection<IPartitionData>();

                    foreach (var part in TargetItems)
                    {
                        partitionDatas.Add(part);
                    }

                    foreach (var targetItem in TargetItems)
                    {
                        var type = targetItem.DeviceType;
                        var title = targetItem.ProductLabel;
                        var serial = targetItem.DeviceUniqueId;
                        partitionDatas.Remove(targetItem);
                        foreach (var part in partitionDatas)
                        {
                            if (type == part.DeviceType && title == part.ProductLabel && serial != part.DeviceUniqueId)
                            {
                                targetItem.IsShowSN = part.IsShowSN = true;//SN should be shown
                            }
                        }
                    }
                }
            }
        }
        #endregion UI Data Process
        #region EventHandler

        /// <summary>
        /// Runs the action synchronously on the view model's Dispatcher, because the rebuild
        /// replaces collections bound to the view.
        /// </summary>
        private void Invoke(Action action)
        {
            Dispatcher.Invoke(action);
        }

        /// <summary>
        /// The added/removed flag and id list are not used; any change triggers a full rebuild. The
        /// current ticks are captured into _selectedDAS first so the rebuilt items tick the same
        /// targets; for example, a ticked E:\ stays ticked when another drive is plugged in.
        /// </summary>
        private void DeviceManager_DeviceListChanged(bool bAdd, List<string> uniqueIds)
        {
            {
                Invoke(() =>
                {
                    UpdateSelectedTarget();
                    LoadDASDeviceList(_supportedDeviceTypes);
                    AddCloudIsEnable = MainWindowViewModel.Instance.AddEnable;
                    UpdateTitle();
                });
                // Raised in a separate dispatch after the rebuild so the view re-reads validity
                // against the new list.
                Dispatcher.Invoke(new Action(() => { OnPropertyChanged("IsValidData"); }));
            }
        }

        /// <summary>
        /// After a reconnect a volume can come back under a new root. Each item's volume serial is
        /// looked up again, and only a non-empty root that differs from the current one is
        /// rewritten. Items must be PartitionData for the cast.
        /// </summary>
        private void OnVolumeChanged()
        {
            if (TargetItems == null)
            {
                return;
            }

            foreach (var item in TargetItems)
            {
                var partitionData = item as PartitionData;
                //Device maybe reconnect,So the partitonsrootpath may be change
                string newVolumePath = UtilityFunctions.QueryVolumeRootPath(partitionData.VolumeSerialNumber);
                if (!string.IsNullOrEmpty(newVolumePath) && newVolumePath != partitionData.RootPath)
                {
                    partitionData.RootPath = UtilityFunctions.ReplaceRootPath(partitionData.RootPath, newVolumePath);
                }
            }
        }

        #endregion EventHandler

        #region Private Function

        /// <summary>
        /// Decides whether a freshly built item should start ticked, based on _selectedDAS. A cloud
        /// item is ticked only for a cloud job whose cloud type matches the item's ProductID. A
        /// network-storage item is ticked when one of its children was ticked. Other items are
        /// ticked when a saved path passes IsPathIncluded against the item's root path.
        /// </summary>
        private bool IsSelectedTarget(PartitionData partition)
        {
            if (_selectedDAS == null)
            {
                return false;
            }

            if (partition.DeviceType == DeviceType.eDalvetiaCloud)
            {
                if (_targetMediumType == DeviceType.eDalvetiaCloud)
                {
                    if (_cloudType == Cloud_Type.eDropbox && partition.ProductID == UtilityFunctions.LoadString("IDS_DROPBOX"))
                    {
                        return true;
                    }
                    if (_cloudType == Cloud_Type.eOnedrive && partition.ProductID == UtilityFunctions.LoadString("IDS_ONEDRIVE"))
                    {
                        return true;
                    }
                    if (_cloudType == Cloud_Type.eGoogleDrive && partition.ProductID == "Google Drive")
                    {
                        return true;
                    }
                }

                return false;
            }
            // The children were ticked by path match in UpdatePartitionDataForNAS; the first
            // ticked child also picks the first sub path whose text contains that child's root
            // path description.
            if (partition.DeviceType == DeviceType.eDalvetiaNas)
            {
                if (partition.SubPartitionDatas != null)
                {
                    var selectedPartition = partition.SubPartitionDatas.FirstOrDefault(o => o.IsChecked == true);
                    if (selectedPartition != null)
                    {
                        var selectPath = partition.SubPaths.FirstOrDefault(o => o.Contains(selectedPartition.RootPathDescription));
                        if (!string.IsNullOrEmpty(selectPath))
                        {
                            partition.SelectedSubPath = selectPath;
                        }
                        return true;
                    }
                }
            }
            // Cloud and unmatched network items have nothing to compare, so an empty root path or
            // an empty saved selection gives false.
            var rootPath = partition.RootPath;
            if (string.IsNullOrEmpty(rootPath) || _selectedDAS.Paths == null)
            {
                return false;
            }

            var selectedTarget = from item in _selectedDAS.Paths where
                                     UtilityFunctions.IsPathIncluded(rootPath, item.Path) select
                                     item;

            if (selectedTarget != null && selectedTarget.Count() > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts the ticked items into a new _selectedDAS, or leaves it null when nothing is
        /// ticked. A network-storage item adds only the child whose drive letter belongs to the map
        /// path chosen by SelectedSubPath, recording whether that path is public. Other items are
        /// wrapped whole.
        /// </summary>
        private void UpdateSelectedTarget()
        {
            _selectedDAS = null;
            var paths = new List<PathItemWrapper>();
            foreach (var item in TargetItems)
            {
                if (item.IsChecked == true)
                {
                    if (item.DeviceType == DeviceType.eDalvetiaNas)
                    {
                        try
                        {

                            // select the one by the private or public, not select all sub paths under
                            var selectedPath = item.SelectedSubPath;
                            var nasdeviceInfo = NasInfoHelper.GetNasByID(item.DeviceUniqueId);
                            if (nasdeviceInfo != null)
                            {
                                // The chosen sub path description finds the map path, and that map
                                // path's drive letter finds the matching child partition.
                                var mapPath = nasdeviceInfo.MapPaths.FirstOrDefault(o => o.IsPathDescriptionEqual(selectedPath));
                                if (mapPath != null)
                                {
                                    var selectedPartition = item.SubPartitionDatas.FirstOrDefault(o => o.IsPathEqual(mapPath.DriverLetter));
                                    var targetItem = new PathItemWrapper(selectedPartition);
                                    targetItem.Name = selectedPartition.ProductLabel;
                                    targetItem.deviceType = item.DeviceType;
                                    targetItem.bPublic = mapPath.PathType == NasPathType.Public;
                                    targetItem.DeviceUId = item.SerialNumber;
                                    paths.Add(targetItem);
                                }
                            }
                            // Skips the whole-item wrapping below, so a network-storage item never
                            // adds its parent path.
                            continue;
                        }
                        catch (Exception)
                        {

                            continue;
                        }
                    }
                    var addItem = new PathItemWrapper(item);
                    addItem.Name = item.ProductLabel;
                    addItem.deviceType = item.DeviceType;
                    paths.Add(addItem);
                }
            }

            if (paths.Count > 0)
            {
                _selectedDAS = new PathListItemWrapper();
                _selectedDAS.Paths = paths;
            }
        }

        /// <summary>
        /// Builds the title and tooltip from the ticked items; TargetItems must not be null. With
        /// none ticked, the "no targets" texts are used; with one, its DisplayName fills both
        /// formats.
        /// </summary>
        private void UpdateTitle()
        {
            string Title = null;
            string ToolTip = null;

            var targetCount = TargetItems.Where(item => item.IsChecked == true);
            if (targetCount == null || targetCount.Count() <= 0)
            {
                Title = UtilityFunctions.LoadString("IDS_NO_TARGETS_SELECTED");
                ToolTip = UtilityFunctions.LoadString("IDS_BACKUP_NEW_SELECTTARGET_DESC");
            }
            else if (targetCount.Count() == 1)
            {
                Title = string.Format(UtilityFunctions.LoadString("IDS_ONE_TARGET_SELECTED"), targetCount.ElementAt(0).DisplayName);
                ToolTip = string.Format(UtilityFunctions.LoadString("IDS_BACKUP_NEW_TOSINGLETARGET_DESC"), targetCount.ElementAt(0).DisplayName);
            }
            else
            {
                // The tooltip joins every name but the last with ", " and passes the last one
                // separately. For A, B, C this gives "A, B" and "C"; for two items the loop does
                // not run, giving "A" and "B".
                Title = UtilityFunctions.LoadString("IDS_TARGET_MULLTITLE");

                var selectedString = targetCount.ElementAt(0).DisplayName;
                var count = targetCount.Count();
                for (int i = 1; i < count - 1; i++)
                {
                    selectedString += ", ";
                    selectedString += targetCount.ElementAt(i).DisplayName;
                }

                var endString = targetCount.ElementAt(count - 1).DisplayName;
                ToolTip = string.Format(UtilityFunctions.LoadString("IDS_BACKUP_NEW_TOMULTI_DESC"), selectedString, endString);
            }

            this.Title = Title;
            ToolTipString = ToolTip;
        }

        #endregion Private Function
        /// <summary>
        /// Starts true; LoadDASDeviceList clears it once cloud types are in play.
        /// </summary>
        private bool _isTargetHasCloud = true;

        /// <summary>
        /// Mirrors MainWindowViewModel.Instance.AddEnable; copied in LoadDASDeviceList and on each
        /// device-list change so the button follows the main window's state.
        /// </summary>
        public bool AddCloudIsEnable
        {
            get { return _addCloudIsEnable; }
            set
            {
                _addCloudIsEnable = value;
                OnPropertyChanged("AddCloudIsEnable");
            }
        }
        public Visibility _addCloudIsVisible;
        /// <summary>
        /// Set by LoadDASDeviceList from the allowed device types and from whether any cloud device
        /// was listed.
        /// </summary>
        public Visibility AddCloudIsVisible
        {
            get
            {
                return _addCloudIsVisible;
            }
            set
            {
                _addCloudIsVisible = value;
                OnPropertyChanged("AddCloudIsVisible");
            }
        }
    }
}
