/*
 * Drives the sync wizard's target-selection step. It builds a list of connected device partitions
 * as selectable targets, lets the user check them, sign in to NAS shares and edit a target folder
 * name, and writes the checked targets back into the job data. Preprocessor stores the UIJobData,
 * subscribes to device events and calls LoadDASDeviceList, which filters devices, hides volumes
 * used by other sync jobs and restores earlier checks; Close undoes those subscriptions. NAS
 * entries are refreshed by UpdatePartitionDataForNAS, whose share names and per-drive sub
 * partitions UpdateSelectedTarget later resolves into paths. One shared instance comes from
 * Instance, so fields such as currentDeviceId live across visits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using BackItUp;
using BackItUp.Common;
using BackItUp.Common.Converters;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.Navigation;
using Ellemex.BackItUp.ViewModels;
using NBEngineLib;
using Ellemex.Framework.Wpf;
using Dalvetia.Dashboard.Devices;
using System.Windows;
using Utilities;


namespace Dalvetia.Dashboard.Sync
{
    
    /// <summary>
    /// View model for the target page. It implements the navigation step callbacks, and its bound
    /// properties serve both the page and the SyncAdvanceOptions window, which is given this same
    /// instance.
    /// </summary>
    class SelectTargetsPageViewModel : ViewModelBase, IHelpContextController, INavigationBarController, INavigationStepController
    {

        #region Local variable

        /// <summary>
        /// Default title, shown until UpdateTitle replaces it with the selected target's name or
        /// the multi-target text.
        /// </summary>
        private string _title = UtilityFunctions.LoadString("IDS_SELECT_TARGETS_DEFAULT_TITLE");

        public string _toolTipString;

        /// <summary>
        /// Created on first access to Instance and then reused, so lists, event subscriptions and
        /// advanced-option values persist between visits to the step.
        /// </summary>
        private static SelectTargetsPageViewModel _singleInstance = null;

        /// <summary>
        /// Backing list of selectable targets, rebuilt by LoadDASDeviceList. Set it through
        /// TargetItems so the view and IsNoDeviceConnected get notified.
        /// </summary>
        public ObservableCollection<IPartitionData> _targetItems;

        /// <summary>
        /// Set back to true whenever a check box changes.
        /// </summary>
        public bool _isTargetOK = true;

        /// <summary>
        /// The job being edited. Its TargetPaths decide which targets start checked and which
        /// volume counts as the job's own.
        /// </summary>
        public UIJobData _uiJobData;

        /// <summary>
        /// Holds the button Tag text from the last advanced-options open. The save handler compares
        /// it with each target's volume serial number, as text, to find the same entry again.
        /// </summary>
        public string currentDeviceId;

        /// <summary>
        /// True only while the advanced options show a NAS target, where a share must be picked.
        /// </summary>
        public bool _isShowTargetSharingPath;

        /// <summary>
        /// Share descriptions offered in the advanced options; on save they are copied back into
        /// the NAS entry's SubPaths.
        /// </summary>
        public List<string> _advancedOptionsSunPaths;

        public string _advancedOptionsSelectedSunPaths;

        public string _advancedOptionsFolderPaths;

        /// <summary>
        /// Folder name edited in the advanced options. It is trimmed of spaces and written to the
        /// entry's RootFolder on save.
        /// </summary>
        public string _targetFolderName;

        /// <summary>
        /// Device label followed by the partition's root path description.
        /// </summary>
        public string _advanceOptionsProductLabel;

        // The free space and capacity text of the partition
        public string _advanceOptionsFreeSpace;

        // Target path
        public List<string> _syncTargetPath;

        private ICommand _checkedChangedCommand;

        private ICommand _selectionChangedCommand;

        private ICommand _nasSignInCommand;

        private ICommand _advancedOptionsCommand;

        private ICommand _saveSyncAdvancedOptionsCommand;

        #endregion

        // Update the SubPaths propery of IPartitionData
        private void UpdatePartitionDataForNAS(IPartitionData _partitionData)
        {
            // Null input, or a device unknown to NasInfoHelper, leaves the entry unchanged.
            // Otherwise the entry gets sub paths from public shares, sizes from the device list,
            // and one sub partition per mapped drive letter.
            if (_partitionData == null)
                return;

            NasDeviceInfo nasInfo = NasInfoHelper.GetNasByID(_partitionData.DeviceUniqueId);
            if (nasInfo == null)
                return;

            List<NasMapPath> path = nasInfo.MapPaths;
            if (path != null)
            {
                List<NasMapPath> nasMapPaths = new List<NasMapPath>();
                foreach (NasMapPath item in path)
                {
                    // Only public shares are collected for the sub path list; private shares still
                    // get sub partitions further down.
                    if (item.PathType == NasPathType.Public)
                    {
                        nasMapPaths.Add(item);
                    }

                }

                // Only descriptions of public map paths that are non-empty become selectable sub
                // paths; with none the entry is disabled.
                var subPaths = from o in nasMapPaths select o.PathDescription into o where !String.IsNullOrEmpty(o) select o;
                // With at least one named public share the entry is enabled and its SubPaths
                // replaced. With none it is disabled and keeps its previous SubPaths.
                if (subPaths != null && subPaths.FirstOrDefault() != null)
                {
                    _partitionData.SubPaths = subPaths.ToList();
                    _partitionData.IsEnable = true;
                }
                else
                {
                    _partitionData.IsEnable = false;
                }
            }

            // Sizes come from the matching device in DeviceListView. For example, capacity 2000
            // with 500 free gives TotalSize 2000 and UsedSpace 1500. If no device matches, the old
            // sizes remain.
            IDeviceData item2 = DeviceManager.DeviceListView.FirstOrDefault(o => o.UniqueId == _partitionData.DeviceUniqueId);
            if (item2 != null)
            {
                ((PartitionData)_partitionData).TotalSize = item2.Capacity;
                ((PartitionData)_partitionData).UsedSpace = item2.Capacity - item2.FreeSpace;
            }

            // Default root folder for each sub partition: the Windows user name and machine name
            // joined by an underscore, such as "User_HOST".
            string str = Environment.UserName + "_" + Environment.MachineName;
            if (nasInfo.MapPaths != null)
            {
                List<IPartitionData> partitions = new List<IPartitionData>();
                foreach (NasMapPath item3 in nasInfo.MapPaths)
                {
                    string letter = item3.DriverLetter;
                    // Drive letters are normalized to end with a backslash, so "Z:" becomes "Z:\".
                    // A map path without a letter gets no sub partition.
                    if (!string.IsNullOrEmpty(letter) && !letter.EndsWith(@"\"))
                    {
                        letter += @"\";
                    }

                    if (!string.IsNullOrEmpty(letter))
                    {
                        // Each sub partition copies the parent's device identity and takes its own
                        // volume serial from its drive letter, which UpdateSelectedTarget later
                        // writes into the job.
                        PartitionData partition = new PartitionData(letter)
                        {
                            DeviceType = _partitionData.DeviceType,
                            DeviceUniqueId = _partitionData.DeviceUniqueId,
                            ProductLabel = _partitionData.ProductLabel,
                            ProductID = _partitionData.ProductID,
                            Image = _partitionData.Image,
                            VolumeSerialNumber = UtilityFunctions.GetVolumeSerialNumber(letter),
                            RootFolder = str,
                        };
                        if (item3.PathType == NasPathType.Public)
                        {
                            // The parent entry takes the volume serial of the public share's drive; with
                            // several public paths the last one wins.
                            _partitionData.VolumeSerialNumber = UtilityFunctions.GetVolumeSerialNumber(letter);

                        }

                        partitions.Add(partition);
                    }
                }

                // Sub partitions are rebuilt from all map paths, public or private, so the save
                // step can find any selected share's drive.
                _partitionData.SubPartitionDatas = partitions;
                List<string> subPath = _partitionData.SubPaths;
                // The first sub path whose text contains RootPathDescription becomes the
                // selection. If none matches, the previous SelectedSubPath stays.
                string str2 = subPath.FirstOrDefault((o => o.Contains(_partitionData.RootPathDescription)));
                if (!string.IsNullOrEmpty(str2))
                {
                    _partitionData.SelectedSubPath = str2;
                }
            }
        }

        private void OnNasSignCommand(object parameter)
        {
            // The button's Tag carries the NAS device unique id. A null Tag ends the handler
            // before any dialog appears.
            Button btn = parameter as Button;
            if (btn.Tag == null)
            {
                return;
            }

            string uniqueId = btn.Tag.ToString();
            NasLogin login = new NasLogin(uniqueId)
            {
                Owner = EllemexApplication.Current.MainWindow
            };
            // Execution continues only when the dialog returns true. A false or null result
            // returns here.
            bool? result = login.ShowDialog();
            if (!result == true || !result.HasValue)
            {
                return;
            }

            // The entry is found by device unique id, which LoadDASDeviceList sets from the
            // device's UniqueId for NAS entries.
            IPartitionData partitionData = TargetItems.FirstOrDefault(o => o.DeviceUniqueId == uniqueId);
            if (partitionData == null)
            {
                return;
            }

            // Re-reads the NAS info after sign-in so the share list, drive letters and sizes match
            // the current state.
            UpdatePartitionDataForNAS(partitionData);
            NasDeviceInfo nasInfo = NasInfoHelper.GetNasByID(partitionData.DeviceUniqueId);
            if (nasInfo != null)
            {
                // After a sign-in the private share becomes the selected sub path, overriding the
                // public one picked while refreshing.
                NasMapPath item = nasInfo.MapPaths.FirstOrDefault(o => o.PathType == NasPathType.Private);
                if (item != null)
                {
                    partitionData.SelectedSubPath = item.PathDescription;
                }
            }
        }

        private void OnAdvancedOptionsCommand(object parameter)
        {
            // Here the Tag holds the target's volume serial number as text, not a device id. It is
            // kept in currentDeviceId so the save command can find the same entry.
            Button btn = parameter as Button;
            if (btn.Tag == null)
            {
                return;
            }

            string uniqueId = btn.Tag.ToString();
            currentDeviceId = uniqueId;
            IPartitionData partitionData = TargetItems.FirstOrDefault(o => o.VolumeSerialNumber.ToString() == uniqueId);
            if (partitionData == null)
            {
                return;
            }
            // NAS targets show the share picker with the refreshed share list and display the
            // selected share as the folder path. Other targets display their root path.
            if (partitionData.DeviceType == DeviceType.eDalvetiaNas)
            {
                this.UpdatePartitionDataForNAS(partitionData);
                IsShowTargetSharingPath = true;
                AdvancedOptionsSunPaths = partitionData.SubPaths;
                AdvancedOptionsSelectedSunPaths = partitionData.SelectedSubPath;
                AdvancedOptionsFolderPaths = partitionData.SelectedSubPath;
            }
            else
            {
                IsShowTargetSharingPath = false;
                AdvancedOptionsFolderPaths = partitionData.RootPath;
            }

            AdvanceOptionsProductLabel = partitionData.ProductLabel + partitionData.RootPathDescription;

            // Free and total sizes are formatted into the capacity text resource, free first and
            // total second.
            string beforeTotal = FileSizeToStringConverter.Parse(partitionData.TotalSize);
            string beforeFree = FileSizeToStringConverter.Parse(partitionData.FreeSpace);
            this.AdvanceOptionsFreeSpace = string.Format(UtilityFunctions.LoadString("IDS_DRIVE_CAPACITY"), beforeFree, beforeTotal);


            string rootPath = string.Empty;
            // A NAS entry may have no RootPath of its own. In that case the root comes from the
            // sub partition whose DisplayName equals the selected share, and stays empty if none
            // matches.
            if (partitionData.RootPath == null)
            {
                IPartitionData data2 = partitionData.SubPartitionDatas.FirstOrDefault(o => o.DisplayName == partitionData.SelectedSubPath);
                if (data2 != null)
                {
                    rootPath = data2.RootPath;
                }
            }
            else
            {
                rootPath = partitionData.RootPath;
            }

            // The edit box starts with the entry's current folder name; it only changes below when
            // that folder already exists on the root.
            TargetFolderName = partitionData.RootFolder;
            if (!string.IsNullOrEmpty(rootPath))
            {
                string tempAFolder = rootPath.TrimEnd(new char[] { '\\' });
                tempAFolder = tempAFolder + "\\" + partitionData.RootFolder;

                // Finds the first unused numbered name. With root "E:\" and folder "User_HOST", if
                // "E:\User_HOST" exists it tries "E:\User_HOST_1", then "_2", and so on until one
                // is missing. It then stores that suffix in both TargetFolderName and the entry's
                // RootFolder. If the base folder is absent, nothing changes.
                int num = 1;

                String tempFolder;
                if (Directory.Exists(tempAFolder))
                {
                    while (true)
                    {
                        tempFolder = tempAFolder + "_" + num;
                        if (!Directory.Exists(tempFolder))
                        {
                            break;
                        }
                        num++;
                    }
                    TargetFolderName = partitionData.RootFolder = partitionData.RootFolder + "_" + num;
                }
            }

            // The window is opened modeless, with Show, and receives this view model and the
            // resolved root path, which may be empty.
            SyncAdvanceOptions win = new SyncAdvanceOptions(this, rootPath)
            {
                Owner = EllemexApplication.Current.MainWindow
            };
            win.Show();
        }

        private void OnCheckedChangedCommand(object parameter)
        {
            // After a check change, IsValidData is re-raised so bindings query it again. The title
            // is not refreshed here; SelectionChangedCommand does that.
            ChangeTargets();
            base.OnPropertyChanged("IsValidData");
            this.IsTargetOK = true;
        }

        private void OnSelectionChangedCommand(object parameter)
        {
            // The title and tooltip are recomputed from the checked targets before validity is
            // re-raised.
            UpdateTitle();
            base.OnPropertyChanged("IsValidData");
        }

        public string UserManualName
        {
            get { return "toc.html"; }
        }

        public string Title
        {
            get { return _title; }
            private set
            {
                _title = value;
                base.OnPropertyChanged("Title");
            }
        }

        public string ToolTipString
        {
            get { return _toolTipString; }
            private set
            {
                _toolTipString = value;
                base.OnPropertyChanged("ToolTipString");
            }
        }

        public bool IsValidData
        {
            get
            {
                // True when at least one target is checked; false for a null or empty list.
                if (TargetItems != null)
                {
                    var items = TargetItems.Where(item => item.IsChecked == true);
                    return items != null && items.Count() > 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Each command is created on first get and then reused, and every one uses CanExcute as
        /// its enablement check.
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

        public ICommand NasSignInCommand
        {
            get
            {
                if (_nasSignInCommand == null)
                {
                    _nasSignInCommand = new DelegateCommand<object>(OnNasSignCommand, CanExcute);
                }
                return this._nasSignInCommand;
            }
        }

        public ICommand AdvancedOptionsCommand
        {
            get
            {
                if (_advancedOptionsCommand == null)
                {
                    _advancedOptionsCommand = new DelegateCommand<object>(OnAdvancedOptionsCommand, CanExcute);
                }
                return this._advancedOptionsCommand;
            }
        }

        #region INavigationStepController interface 

        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            // Handlers are added on every call. Each Preprocessor therefore needs a matching
            // Close, or the shared instance would react to each device event more than once.
            DeviceManager.DeviceListChanged += DeviceManager_DeviceListChanged;
            MainWindow.DeviceChanged += OnVolumeChanged;
            UIJobData uiJobData = stepMyself.UserData as UIJobData;
            // The user data must be a UIJobData with Data set, otherwise ArgumentNullException. It
            // is stored before LoadDASDeviceList runs, because that method reads its TargetPaths.
            if (uiJobData == null || uiJobData.Data == null)
                throw new ArgumentNullException("userData", "should be class UIJobData");
            this.UiJobData = uiJobData;
            this.LoadDASDeviceList();
            UpdateTitle();
            base.OnPropertyChanged("IsValidData");
            return ResultCode.OK; ;
        }

        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            return ResultCode.OK;
        }

        public ResultCode SaveData(INavigationStep stepMyself)
        {
            // Requires the same UIJobData shape as Preprocessor, and overwrites its target paths
            // with the checked targets.
            UIJobData uiJobData = stepMyself.UserData as UIJobData;
            if (uiJobData == null || uiJobData.Data == null)
                throw new ArgumentNullException("userData", "should be class UIJobData");

            UpdateSelectedTarget(uiJobData);

            return ResultCode.OK;

        }

        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            return ResultCode.OK;
        }

        public ResultCode Close(INavigationStep stepMyself)
        {
            // Removes exactly the handlers that Preprocessor added.
            DeviceManager.DeviceListChanged -= DeviceManager_DeviceListChanged;
            MainWindow.DeviceChanged -= OnVolumeChanged;
            return ResultCode.OK;
        }

        /// <summary>
        /// Returns the shared instance, creating it on first use. Init runs on every access, not
        /// only on creation.
        /// </summary>
        public static SelectTargetsPageViewModel Instance
        {
            get
            {
                if (_singleInstance == null)
                {
                    _singleInstance = new SelectTargetsPageViewModel();
                }
                _singleInstance.Init();
                return _singleInstance;
            }
        }

        #endregion

        #region Port from MFC

        #region SelectTargetsPageViewModel info bind with View
        public string SelectTargetPageTitle
        {
            // Step text built from the IDS_STEP resource, with both placeholders set to "2".
            get { return string.Format(UtilityFunctions.LoadString("IDS_STEP"), "2", "2"); }
        }

        public ObservableCollection<IPartitionData> TargetItems
        {
            get { return _targetItems; }
            set
            {
                _targetItems = value;
                base.OnPropertyChanged("TargetItems");
                // IsNoDeviceConnected is raised together with the list because it derives from the
                // count. It reads TargetItems.Count directly, so it needs the list to be set.
                base.OnPropertyChanged("IsNoDeviceConnected");
            }
        }

        public bool IsNoDeviceConnected
        {
            get
            {
                return TargetItems.Count == 0;
            }
        }

        public UIJobData UiJobData
        {
            get { return _uiJobData; }
            set
            {
                _uiJobData = value;
                base.OnPropertyChanged("UiJobData");
            }
        }

        public bool IsShowTargetSharingPath
        {
            get { return _isShowTargetSharingPath; }
            set
            {
                this._isShowTargetSharingPath = value;
                base.OnPropertyChanged("IsShowTargetSharingPath");
            }
        }

        public List<string> AdvancedOptionsSunPaths
        {
            get
            {
                return _advancedOptionsSunPaths;
            }
            set
            {
                this._advancedOptionsSunPaths = value;
                base.OnPropertyChanged("AdvancedOptionsSunPaths");
            }
        }

        public string AdvancedOptionsSelectedSunPaths
        {
            get
            {
                return _advancedOptionsSelectedSunPaths;
            }
            set
            {
                this._advancedOptionsSelectedSunPaths = value;
                base.OnPropertyChanged("AdvancedOptionsSelectedSunPaths");
            }
        }

        public string AdvancedOptionsFolderPaths
        {
            get
            {
                return _advancedOptionsFolderPaths;
            }
            set
            {
                this._advancedOptionsFolderPaths = value;
                base.OnPropertyChanged("AdvancedOptionsFolderPaths");
            }
        }

        public string TargetFolderName
        {
            get { return _targetFolderName; }
            set
            {
                _targetFolderName = value;
                base.OnPropertyChanged("TargetFolderName");
            }
        }

        public string AdvanceOptionsProductLabel
        {
            get { return _advanceOptionsProductLabel; }
            set
            {
                _advanceOptionsProductLabel = value;
                base.OnPropertyChanged("AdvanceOptionsProductLabel");
            }
        }

        public string AdvanceOptionsFreeSpace
        {
            get
            {
                return _advanceOptionsFreeSpace;
            }
            set
            {
                this._advanceOptionsFreeSpace = value;
                base.OnPropertyChanged("AdvanceOptionsFreeSpace");
            }
        }

        public List<string> SyncTargetPath
        {
            get
            {
                return _syncTargetPath;
            }
            set
            {
                _syncTargetPath = value;
                base.OnPropertyChanged("SyncTargetPath");
            }
        }

        public bool IsTargetOK
        {
            get { return _isTargetOK; }
            set
            {
                _isTargetOK = value;
                base.OnPropertyChanged("IsTargetOK");
            }
        }
        #endregion

        public SelectTargetsPageViewModel()
        {
        }

        public ICommand SaveSyncAdvancedOptionsCommand
        {
            get
            {
                if (_saveSyncAdvancedOptionsCommand == null)
                {
                    _saveSyncAdvancedOptionsCommand = new DelegateCommand<object>(OnSaveSyncAdvancedOptionsCommand, CanExcute);
                }
                return this._saveSyncAdvancedOptionsCommand;
            }
        }

        /// <summary>
        /// True when another sync job already targets this volume. The current job's own first
        /// target volume is exempt so it stays selectable. For example, with the current job on
        /// 1234 and another job on 5678, partition 5678 is hidden, while 1234 stays even though a
        /// job lists it. A value of -1 means the current job has no target yet.
        /// </summary>
        private bool IsSyncPlanExistOnPatition(Int64 patitionVolumeNumber)
        {
            Int64 volumeNumberSelect = -1;
            if (UiJobData.TargetPaths != null && UiJobData.TargetPaths.Count > 0
                && UiJobData.TargetPaths[0].Paths != null && UiJobData.TargetPaths[0].Paths.Count > 0)
            {
                volumeNumberSelect = UiJobData.TargetPaths[0].Paths[0].VolumeSN;
            }

            //Get the sync Jos list from data manager.
            if (DataManager.Instance.SyncJobList != null && DataManager.Instance.SyncJobList.Count > 0)
            {
                foreach (UIJobData jobTemp in DataManager.Instance.SyncJobList)
                {
                    // Each existing sync job is read through its first target list and first path;
                    // a job without any target path is skipped here.
                    if (jobTemp.TargetPaths == null || jobTemp.TargetPaths.Count == 0
                        || jobTemp.TargetPaths[0].Paths == null || jobTemp.TargetPaths[0].Paths.Count == 0)
                    {
                        continue;
                    }
                    Int64 tagetVolumeNumber = (Int64)jobTemp.TargetPaths[0].Paths[0].VolumeSN;
                    //We need kick out the self volumenumber check option. It can be choose by self.
                    if (tagetVolumeNumber == patitionVolumeNumber
                        && patitionVolumeNumber != volumeNumberSelect)
                    {
                        return true;
                    }
                }
            }
            return false;

        }

        /// <summary>
        /// Rebuilds the target list from SyncDeviceListView, keeping only connected, non-hidden
        /// Dalvetia devices. A NAS device gives one entry; other types give one entry per non-empty
        /// partition root, and cloud devices give none. Entries whose volume another sync job uses
        /// are left out, and the rest are sorted by free space, largest first.
        /// </summary>
        public void LoadDASDeviceList()
        {
            PartitionData partitionData = null;

            ObservableCollection<IPartitionData> tempTargetItems = new ObservableCollection<IPartitionData>();

            foreach (IDeviceData device in DeviceManager.SyncDeviceListView)
            {
                if (device == null || !device.IsConnecting || device.IsHidden || !device.IsDalvetiaDevice)
                {
                    continue;
                }

                // Default folder name for new entries, user name and machine name joined by an
                // underscore; IsTargetSelected may replace it with a saved name.
                string str = Environment.UserName + "_" + Environment.MachineName;
                if (device.DeviceType == DeviceType.eDalvetiaNas)
                {
                    // A NAS entry takes the device's UniqueId as DeviceUniqueId, while partition
                    // entries below use SerialNumber. The NAS sign-in lookup relies on the
                    // UniqueId. Its volume serial is filled in by UpdatePartitionDataForNAS from
                    // the public share's drive.
                    partitionData = new PartitionData(device.PartitionsRootPath)
                    {
                        DeviceType = DeviceType.eDalvetiaNas,
                        DeviceUniqueId = device.UniqueId,
                        ProductLabel = device.ProductLabel,
                        ProductID = device.ProductID,
                        Image = device.MiddleImage,
                        DisplayName = device.ProductLabel,
                        RootFolder = str,
                        SerialNumber = device.SerialNumber
                    };

                    UpdatePartitionDataForNAS(partitionData);

                    if (!IsSyncPlanExistOnPatition(partitionData.VolumeSerialNumber))
                    {
                        tempTargetItems.Add(partitionData);
                    }
                }
                else
                {
                    IEnumerable<string> partitionRoots = device.PartitionsRootPath;
                    if (partitionRoots != null)
                    {
                        foreach (string rootPath in partitionRoots)
                        {
                            if (string.IsNullOrEmpty(rootPath))
                            {
                                continue;
                            }

                            if (device.DeviceType == DeviceType.eDalvetiaCloud)
                            {
                                continue;
                            }
                            // Each partition entry gets its volume serial from its root path,
                            // which both the used-volume check and restoring checks compare
                            // against.
                            partitionData = new PartitionData(rootPath)
                            {
                                DeviceType = device.DeviceType,
                                DeviceUniqueId = device.SerialNumber,
                                ProductLabel = device.ProductLabel,
                                ProductID = device.ProductID,
                                Image = device.MiddleImage,
                                VolumeSerialNumber = UtilityFunctions.GetVolumeSerialNumber(rootPath),
                                RootFolder = str,
                                SerialNumber = device.SerialNumber
                            };

                            if (!IsSyncPlanExistOnPatition(partitionData.VolumeSerialNumber))
                            {
                                tempTargetItems.Add(partitionData);
                            }
                        }
                    }
                }
            }

            // Sorting happens before the restore step below, so the fallback check lands on the
            // target with the most free space.
            TargetItems = new ObservableCollection<IPartitionData>(tempTargetItems.OrderByDescending(item => item.FreeSpace));

            #region For devices of the same model, show the serial number after the device name

            //1. Get different brand and model of devices
            ObservableCollection<IPartitionData> tempAllTarget = new ObservableCollection<IPartitionData>();
            // A copy of the list from which each entry is removed before comparing, so every pair
            // is compared once. Two entries of the same type and label but different
            // DeviceUniqueId both get IsShowSN. Partitions of one device share the id and stay
            // unmarked.
            foreach (PartitionData tempPd in TargetItems)
            {
                tempAllTarget.Add(tempPd);
            }

            //2. Compare every different model of target if has the same device name. 
            //3. Add the part of serial number in the behind of device name.
            foreach (PartitionData orginalTarget in TargetItems)
            {
                //2. Compare every different model of target if has the same device name. 
                DeviceType type = orginalTarget.DeviceType;
                String productLable = orginalTarget.ProductLabel;
                String uniqueId = orginalTarget.DeviceUniqueId;//use it to remove, it can't different with each new.
                tempAllTarget.Remove(orginalTarget);
                foreach (PartitionData tempPartition in tempAllTarget)
                {
                    if (type == tempPartition.DeviceType && productLable == tempPartition.ProductLabel && uniqueId != tempPartition.DeviceUniqueId)
                    {
                        //Same brand & same model of different devices            
                        orginalTarget.IsShowSN = tempPartition.IsShowSN = true;
                    }
                }
            }

            #endregion

            #region Restore the synchronize selected options

            // Each entry matched in UiJobData.TargetPaths is checked, its advanced-option flag is
            // cleared, and its saved folder name is applied when one exists. A null TargetPaths
            // skips the restore.
            bool isChecked = false;
            if (UiJobData.TargetPaths != null)
            {
                for (int i = 0; i < this.TargetItems.Count; i++)
                {
                    string rootFolderName = string.Empty;
                    if (IsTargetSelected(this.TargetItems[i].DeviceUniqueId, TargetItems[i].VolumeSerialNumber, ref rootFolderName))
                    {
                        isChecked = true;
                        this.TargetItems[i].IsChecked = true;//screen checked
                        this.TargetItems[i].IsAdvancedOption = false;

                        if (!string.IsNullOrEmpty(rootFolderName))
                        {
                            this.TargetItems[i].RootFolder = rootFolderName;
                        }
                    }
                }
            }

            //guaranteed at least one is checked
            if (isChecked == false && this.TargetItems.Count > 0)
            {
                // If nothing matched, the first entry is checked, so the page never starts with
                // nothing selected while targets exist.
                this.TargetItems[0].IsChecked = true;
            }


            #endregion
        }

        /// <summary>
        /// Matches by device id only when volSN is 0, otherwise by volume serial. Lists are scanned
        /// in order, and a list with null Paths makes the search return false at once. rootFolder
        /// changes only when the match has a non-empty RootFolderName. TargetPaths must not be
        /// null; LoadDASDeviceList checks this before calling.
        /// </summary>
        public bool IsTargetSelected(string deviceUid, Int64 volSN, ref string rootFolder)
        {
            List<PathListItemWrapper> targetPaths = UiJobData.TargetPaths;
            foreach (PathListItemWrapper item in targetPaths)
            {
                var paths = item == null ? null : item.Paths;
                if (paths == null)
                    return false;
                foreach (PathItemWrapper u in paths)
                {
                    if ((u.DeviceUId == deviceUid && volSN == 0)
                        || (u.VolumeSN == volSN))
                    {
                        if (!string.IsNullOrEmpty(u.RootFolderName))
                        {
                            rootFolder = u.RootFolderName;
                        }
                        return true;
                    }
                }
            }

            return false;

        }

        private void ChangeTargets()
        {
            if (this.TargetItems != null)
            {
                System.Linq.Enumerable.Where(this.TargetItems, item => item.IsChecked == true);
            }
        }

        #endregion

        #region Private methods

        private void Invoke(Action a)
        {
            // Runs the action on the view model's dispatcher and waits for it to finish, so the
            // list bound to the view is replaced on the dispatcher's thread.
            this.Dispatcher.Invoke(a);
        }

        private void DeviceManager_DeviceListChanged(bool bAdd, List<string> uniqueIds)
        {
            // The arguments are ignored. Any device change rebuilds the whole list, so checks come
            // back from UiJobData.TargetPaths rather than from the previous list.
            this.Invoke(delegate
            {
                LoadDASDeviceList();
                UpdateTitle();
                base.OnPropertyChanged("IsValidData");
            });
        }

        private void OnVolumeChanged()
        {
            if (TargetItems == null)
            {
                return;
            }
            foreach (PartitionData data in TargetItems)
            {
                // After a drive-letter change, the path currently found for the entry's volume
                // serial replaces the root in RootPath. An entry with no found path keeps its old
                // one.
                string rootPath = UtilityFunctions.QueryVolumeRootPath(data.VolumeSerialNumber);
                if (!string.IsNullOrEmpty(rootPath) && (rootPath != data.RootPath))
                {
                    data.RootPath = UtilityFunctions.ReplaceRootPath(data.RootPath, rootPath);
                }
            }
        }

        private void Init()
        {
        }

        #endregion

        #region Update selected targets

        /// <summary>
        /// Builds one path list holding a path item for each checked target that can be resolved,
        /// stores it in uiJobData.TargetPaths, and passes a converted collection to the job data.
        /// </summary>
        private void UpdateSelectedTarget(UIJobData uiJobData)
        {
            List<PathListItemWrapper> TargetPathsArray = new List<PathListItemWrapper>();

            PathListItemWrapper item = new PathListItemWrapper();
            item.Paths = new List<PathItemWrapper>();
            IEnumerable<IPartitionData> targetSelected = this.TargetItems.Where(o => o.IsChecked == true);
            if (targetSelected == null)
            {
                INBCollection ipathLists = NBCollectionWrapper.ConvertAll<PathListItemWrapper, IPathListItem>(TargetPathsArray, new Converter<PathListItemWrapper, IPathListItem>(PathListItemWrapper.Converter));
                if (ipathLists == null)
                    return;
                uiJobData.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGET_IPATHLISTITEM, ipathLists);
                UtilityFunctions.DisposeCOMObject(ipathLists);
                ipathLists = null;
            }
            else
            {
                // A NAS target is resolved in steps: selected share, then the map path with that
                // description, then the sub partition on that drive letter. The item uses the NAS
                // serial number with the sub partition's volume and root. If any step finds
                // nothing, the target adds no item.
                foreach (IPartitionData partitionData in targetSelected.ToList())
                {
                    if (partitionData.DeviceType == DeviceType.eDalvetiaNas)
                    {
                        string selectedPath = partitionData.SelectedSubPath;
                        NasDeviceInfo nasInfo = NasInfoHelper.GetNasByID(partitionData.DeviceUniqueId);
                        if (nasInfo != null)
                        {
                            NasMapPath mapPath = nasInfo.MapPaths.FirstOrDefault(o => o.IsPathDescriptionEqual(selectedPath));
                            if (mapPath != null)
                            {
                                IPartitionData subPartitionData = partitionData.SubPartitionDatas.FirstOrDefault(o => o.IsPathEqual(mapPath.DriverLetter));
                                if (subPartitionData != null)
                                {
                                    PathItemWrapper nasPathItem = new PathItemWrapper
                                    {
                                        DeviceUId = nasInfo.SerialNumber,
                                        VolumeSN = subPartitionData.VolumeSerialNumber,
                                        Name = subPartitionData.ProductLabel,
                                        ProductId = subPartitionData.ProductID,
                                        Path = subPartitionData.RootPath,
                                        RootFolderName = partitionData.RootFolder
                                    };
                                    // Paths are stored with a trailing backslash, e.g. "Z:"
                                    // becomes "Z:\".
                                    if (!nasPathItem.Path.EndsWith(@"\"))
                                    {
                                        nasPathItem.Path += @"\";
                                    }
                                    nasPathItem.MediaType = Medium_Type.eNetwork;
                                    // The target media property is set per item, so with several
                                    // targets the last item's media type is what the job keeps.
                                    uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA, nasPathItem.MediaType);

                                    item.Paths.Add(nasPathItem);
                                }
                            }
                        }
                    }
                    // A DAS target uses the partition's own serial number, volume and root path
                    // with media eHDD. Targets of other device types add nothing.
                    if (partitionData.DeviceType == DeviceType.eDalvetiaDas)
                    {
                        PathItemWrapper wrapper = new PathItemWrapper
                        {
                            DeviceUId = partitionData.SerialNumber,
                            VolumeSN = partitionData.VolumeSerialNumber,
                            Name = partitionData.ProductLabel,
                            ProductId = partitionData.ProductID,
                            Path = partitionData.RootPath,
                            RootFolderName = partitionData.RootFolder
                        };
                        if (!wrapper.Path.EndsWith(@"\"))
                        {
                            wrapper.Path += @"\";
                        }
                        wrapper.MediaType = Medium_Type.eHDD;
                        uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA, wrapper.MediaType);
                        item.Paths.Add(wrapper);
                    }
                }
                // An empty path list is not added, so the job then receives an empty collection.
                // TargetPaths is replaced either way before conversion.
                if (item.Paths.Count() > 0)
                {
                    TargetPathsArray.Add(item);
                }
                uiJobData.TargetPaths = TargetPathsArray;
                INBCollection ipathLists = NBCollectionWrapper.ConvertAll<PathListItemWrapper, IPathListItem>(TargetPathsArray, new Converter<PathListItemWrapper, IPathListItem>(PathListItemWrapper.Converter));
                if (ipathLists == null)
                    return;
                // The converted collection is handed to the job data and then released with
                // DisposeCOMObject. A null conversion returns early, with TargetPaths already
                // replaced.
                uiJobData.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGET_IPATHLISTITEM, ipathLists);
                UtilityFunctions.DisposeCOMObject(ipathLists);
                ipathLists = null;
            }
        }

        #endregion

        /// <summary>
        /// Applies the advanced options to the entry that was opened last, found through
        /// currentDeviceId.
        /// </summary>
        public void OnSaveSyncAdvancedOptionsCommand(object parameter)
        {
            // Only leading and trailing spaces are trimmed, so "  backup " becomes "backup"; tabs
            // and other whitespace stay.
            TargetFolderName = TargetFolderName.TrimStart(' ');
            TargetFolderName = TargetFolderName.TrimEnd(' ');
            IPartitionData partitionData = TargetItems.FirstOrDefault(o => o.VolumeSerialNumber.ToString() == this.currentDeviceId);
            // If no entry matches, nothing is saved and the window stays open.
            if (partitionData == null)
            {
                return;
            }

            if (partitionData.DeviceType == DeviceType.eDalvetiaNas)
            {
                // Only NAS entries take back the share list and the chosen share; every matched
                // entry takes the folder name.
                partitionData.SubPaths = AdvancedOptionsSunPaths;
                partitionData.SelectedSubPath = AdvancedOptionsSelectedSunPaths;
            }
            partitionData.RootFolder = TargetFolderName;
            // When the parameter is a Window, it is closed after saving.
            var win = parameter as Window;
            if (win != null)
                win.Close();
        }

        #region Update title and message

        private void UpdateTitle()
        {
            string title = null;
            string message = null;

            // The title and tooltip follow the checked count. None gives the no-target texts, one
            // uses its DisplayName, and several use the multi-target title with the names listed.
            IEnumerable<IPartitionData> targetSelected = TargetItems.Where(item => item.IsChecked == true);
            if (targetSelected == null || targetSelected.Count() <= 0)
            {
                title = UtilityFunctions.LoadString("IDS_NO_TARGETS_SELECTED");
                message = UtilityFunctions.LoadString("IDS_SYNC_NEW_SELECTTARGET_DESC");
            }
            else if (targetSelected.Count() == 1)
            {
                title = targetSelected.ElementAt(0).DisplayName;
                message = string.Format(UtilityFunctions.LoadString("IDS_NAVI_TARGET_SELECTED_SYNC_DESC"), targetSelected.ElementAt(0).DisplayName);
            }
            else
            {
                title = UtilityFunctions.LoadString("IDS_TARGET_MULLTITLE");
                // All names except the last are joined with ", ". With A, B and C checked, leading
                // is "A, B" and last is "C"; with two checked, leading is "A" and last is "B".
                string leadingNames = targetSelected.ElementAt(0).DisplayName;
                int length = targetSelected.Count();
                for (int i = 1; i < length - 1; i++)
                {
                    leadingNames += ", ";
                    leadingNames += targetSelected.ElementAt(i).DisplayName;
                }
                string lastName = targetSelected.ElementAt(length - 1).DisplayName;

                message = string.Format(UtilityFunctions.LoadString("IDS_BACKUP_NEW_TOMULTI_DESC"), leadingNames, lastName);
            }
            this.Title = title;
            this.ToolTipString = message;
        }

        #endregion
    }
}
