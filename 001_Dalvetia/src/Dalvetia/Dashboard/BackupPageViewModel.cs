/*
 * Backs the dashboard's backup page. A single, lazily created view model builds a sorted, striped
 * list of plan rows from the job list held by DataManager. It enables or disables each cloud plan
 * by comparing the plan's account with the signed-in cloud accounts, and it picks a default target
 * partition from the connected devices. Engine events for job status and progress update the rows
 * whose owner job name matches. Navigation calls drive the life cycle: Preprocessor subscribes to
 * device events, LoadData rebuilds the list and the target, and Close unsubscribes. The page
 * commands read the default target and whether any visible plan exists to decide whether they are
 * enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using BackItUp;
using BackItUp.Common;
using BackItUp.NotifyingAndUpdating;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.Navigation;
using Ellemex.BackItUp.ViewModels;
using NBEngineLib;
using Dalvetia.Dashboard.Devices;
using Utilities;
using Log = Utilities.Log;
using Window = System.Windows.Window;
using NasInfoHelper = Dalvetia.Dashboard.NasInfoHelper;
using UserDataCollection;

namespace Dalvetia.Dashboard{
    /// <summary>
    /// Singleton view model for the backup page. It can only be obtained through Instance because
    /// the constructor is private. It acts as a navigation step, a help context and a task page at
    /// once.
    /// </summary>
    class BackupPageViewModel : ViewModelBase, IHelpContextController, INavigationStepController, ITaskPageViewModel
    {
        #region HelpContentController
        /// <summary>
        /// Returns the same fixed help page name for every request, whatever the page state.
        /// </summary>
        public string UserManualName
        {
            get { return "toc.html"; }
        }
        #endregion

        #region Implement INavigationStepController
        /// <summary>
        /// Subscribes to device list changes and window device changes, and Close removes both
        /// handlers. C# events accept duplicate handlers, so a second Preprocessor call without a
        /// Close between them would attach each handler twice, and each event would then be handled
        /// twice.
        /// </summary>
        public BackItUp.Common.ResultCode Preprocessor(INavigationStep stepMyself)
        {
            DeviceManager.DeviceListChanged += DeviceManager_DeviceListChanged;

            MainWindow.DeviceChanged+=OnWindowsDeviceChanged;
            
            return BackItUp.Common.ResultCode.OK;
        }

        /// <summary>
        /// Rebuilds the plan list with no device filter, then recomputes the default target by
        /// calling the device handler directly; that handler ignores both arguments. This order
        /// matters because the handler raises CanRestore on every row, so the new rows must exist
        /// first.
        /// </summary>
        public BackItUp.Common.ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            RefreshPlanListCollectionManually(null);
            DeviceManager_DeviceListChanged(false, null);

            return BackItUp.Common.ResultCode.OK;
        }

        /// <summary>
        /// Returns OK without saving anything, so navigation away from this page is never refused
        /// here.
        /// </summary>
        public BackItUp.Common.ResultCode SaveData(INavigationStep stepMyself)
        {
            return BackItUp.Common.ResultCode.OK;
        }

        public BackItUp.Common.ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            return BackItUp.Common.ResultCode.OK;
        }

        /// <summary>
        /// Detaches only the handlers added in Preprocessor. The job status and progress handlers
        /// added in the constructor stay attached for the singleton's whole lifetime.
        /// </summary>
        public BackItUp.Common.ResultCode Close(INavigationStep stepMyself)
        {
            DeviceManager.DeviceListChanged -= DeviceManager_DeviceListChanged;
            MainWindow.DeviceChanged -= OnWindowsDeviceChanged;
            return BackItUp.Common.ResultCode.OK;
        }
        #endregion
        #region Implement ITaskPageViewModel

        /// <summary>
        /// Returns the same collection instance as PlanListCollection, so after that property is
        /// replaced, callers of PlanList see the new list on their next read.
        /// </summary>
        public IEnumerable<PlanListItemViewModel> PlanList
        {
            get
            {
                return PlanListCollection;
            }
        }

        /// <summary>
        /// Removes a single row by its position. A null item, a missing collection or an item that
        /// is not in the list is ignored. A removal raises CollectionChanged, which
        /// OnNotifyPlanListCollectionChanged uses to detect when the last visible plan has gone.
        /// </summary>
        public void Remove(PlanListItemViewModel item)
        {
            if (item == null||PlanListCollection==null) return;
            var idx = PlanListCollection.IndexOf(item);
            if (idx >= 0 && idx < PlanListCollection.Count)
            {
                PlanListCollection.RemoveAt(idx);
            }
        }

        /// <summary>
        /// Rebuilds the whole plan list from DataManager.Instance.JobList into a new collection and
        /// assigns it once at the end, so bindings see one replacement instead of many item
        /// changes. Each job becomes a row carrying its backup versions, its halted progress and
        /// its cloud enable state. The rows are then optionally updated for a device, sorted newest
        /// first and given alternating stripes. If an exception is thrown before the assignment,
        /// the previous collection stays in place.
        /// </summary>
        public void RefreshPlanListCollectionManually(IDeviceData deviceData)
        {
            try
            {
                var planList = new ObservableCollection<PlanListItemViewModel>();

                // The engine job list is filled only on first use; later refreshes reuse whatever
                // DataManager already holds.
                if (!DataManager.Instance.BackJobListInitialized)
                {
                    DataManager.Instance.FillBackupJobList(NBHistoryListType.eNBListJob);
                }
                
                // Stripe flag used by the shading pass below. It starts true so that the first
                // visible row is shaded.
                bool showBackground = true;
                foreach (var tmp in DataManager.Instance.JobList) 
                {
                    PlanListItemViewModel item = new PlanListItemViewModel
                    {
                        UIJobData = tmp
                    };

                    // A halted job gets back its last saved progress, so its row shows where the
                    // job stopped instead of zero.
                    if (item.UIJobData.JobExecutionStatus == NBEngineLib.JobStatus.eJobHalted)
                    {
                        item.JobProgress = item.UIJobData.LastHaltedProgress;
                    }
                    // Attaches this job's backup versions to the row before any sorting takes
                    // place.
                    InitBackupDataList(item);

                    #region Add cloud plan  
                    // The target medium and the cloud type are read as engine property values and
                    // cast to their enums. Only jobs whose target is online storage are checked
                    // against cloud accounts.
                    var vMedium = tmp.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA);
                    Medium_Type medium = (Medium_Type)vMedium;
                        if (medium == Medium_Type.eOnlineStorage)
                        {
                            
                            var vCloudType=tmp.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRG_CLOUD_TYPE);
                            Cloud_Type cloudType = (Cloud_Type)vCloudType;
                            // The target profile supplies the plan's account name. A plan with no
                            // profile, or with an empty user name, keeps whatever enable state its
                            // job data already had.
                            var pr = tmp.Data.GetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE);
                            NBEngineLib.INBProfile profile = pr;
                            
                            if (profile != null)
                            {
                                var vAccount = profile.GetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME);
                                string account = vAccount;
                                if (!string.IsNullOrEmpty(account))
                                {
                                    // A plan of the eEllemex cloud type that carries an account
                                    // name is disabled in two places: in its row state and in its
                                    // scheduled task, through EnableTask with false.
                                    if (cloudType == Cloud_Type.eEllemex)
                                    {
                                        var taskName = item.UIJobData.BackupName;
                                        item.UIJobData.JobEnableState = EnableState.Disabled;
                                        item.UIJobData.IsNotEllemexCloudPlan = false;
                                        item.UIJobData.TaskScheduler.EnableTask(taskName, false);//disable
                                    }
                                    // For the Dropbox, OneDrive and Google Drive types, a plan is
                                    // enabled only when the matching account data exists, has a
                                    // non-empty address equal to the plan's user name, and reports
                                    // IsLogin. For example, a plan saved under one address stays
                                    // disabled while a different address is signed in.
                                    if (cloudType == Cloud_Type.eDropbox)
                                    {
                                        if (MainWindowViewModel.Instance.DropBoxData != null &&
                                            !string.IsNullOrEmpty(MainWindowViewModel.Instance.DropBoxData.EmailAddress) &&
                                            MainWindowViewModel.Instance.DropBoxData.EmailAddress == account &&
                                            MainWindowViewModel.Instance.DropBoxData.IsLogin)
                                        {
                                            item.UIJobData.JobEnableState = EnableState.Enabled;
                                        }
                                        else
                                        {
                                            item.UIJobData.JobEnableState = EnableState.Disabled;
                                        }
                                    }
                                    if (cloudType == Cloud_Type.eOnedrive)
                                    {
                                        if (MainWindowViewModel.Instance.OneDriveData != null &&
                                            !string.IsNullOrEmpty(MainWindowViewModel.Instance.OneDriveData.EmailAddress) &&
                                            MainWindowViewModel.Instance.OneDriveData.EmailAddress == account &&
                                            MainWindowViewModel.Instance.OneDriveData.IsLogin)
                                        {
                                            item.UIJobData.JobEnableState = EnableState.Enabled;
                                        }
                                        else
                                        {
                                            item.UIJobData.JobEnableState = EnableState.Disabled;
                                        }
                                    }
                                    if (cloudType == Cloud_Type.eGoogleDrive)
                                    {
                                        if (MainWindowViewModel.Instance.GoogleDriveData != null &&
                                            !string.IsNullOrEmpty(MainWindowViewModel.Instance.GoogleDriveData.EmailAddress) &&
                                            MainWindowViewModel.Instance.GoogleDriveData.EmailAddress == account &&
                                            MainWindowViewModel.Instance.GoogleDriveData.IsLogin)
                                        {
                                            item.UIJobData.JobEnableState = EnableState.Enabled;
                                        }
                                        else
                                        {
                                            item.UIJobData.JobEnableState = EnableState.Disabled;
                                        }
                                    }                                   
                                }
                            }
                        }
                    #endregion
                    planList.Add(item);
                }

                // When a device is given, every row is updated against it before sorting and
                // shading.
                if ( deviceData!= null)
                {
                    planList.ToList().ForEach(p => p.UpdateUIJobData(deviceData));
                }

                // Sorts by LastExecuted in descending order, so the most recently run plan comes
                // first. OrderByDescending is a stable sort, so plans with equal times keep their
                // job list order.
                planList = new ObservableCollection<PlanListItemViewModel>(planList.OrderByDescending(p => p.UIJobData.LastExecuted));

                // Hidden rows are skipped and do not flip the flag, so visible rows keep
                // alternating Shader, NoColor, Shader even with hidden rows between them. For
                // example, with visible A, hidden B and visible C: A gets Shader, B is left
                // untouched and C gets NoColor.
                planList.ToList().ForEach(p =>
                                              {
                                                  if (!p.IsHidden)
                                                  {
                                                      p.ShowBackground = showBackground ? CellColor.Shader : CellColor.NoColor;
                                                      showBackground = showBackground ? false : true;
                                                      
                                                  }
                                              }
                    );

                // Assigning through the setter moves the CollectionChanged handler onto the new
                // collection and raises the dependent property notifications.
                PlanListCollection = planList;

                // This runs after the assignment because it walks PlanListCollection rather than
                // the local list. A parse error inside it is absorbed by the catch below, with the
                // new list already in place.
                InitRunningJobList();
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Ensures the collection is not null even when the very first build threw before
                // reaching the assignment.
                if (PlanListCollection == null) PlanListCollection = new ObservableCollection<PlanListItemViewModel>();
            }
        }

        /// <summary>
        /// Returns a new collection sorted newest first, with stripes recomputed by the same rule
        /// as the refresh method, and logs each plan's CanRestore value. The argument itself is not
        /// reordered, so the caller must assign the result.
        /// </summary>
        private ObservableCollection<PlanListItemViewModel> ReOrderPlanList(ObservableCollection<PlanListItemViewModel> planListCollection)
        {
            bool showBackground = true;
            planListCollection = new ObservableCollection<PlanListItemViewModel>(planListCollection.OrderByDescending(p => p.UIJobData.LastExecuted));
            
            planListCollection.ToList().ForEach(p =>
            {
                Log.Loger.WriteLine("[ReOrderPlanList]" + p.UIJobData.BackupName + "---CanRestore =" + p.CanRestore.ToString());
                if (!p.IsHidden)
                {
                    p.ShowBackground = showBackground ? CellColor.Shader : CellColor.NoColor;
                    showBackground = showBackground ? false : true;
                }
            }
                );
            return planListCollection;
        }

        /// <summary>
        /// Control AddCloud button status
        /// </summary>
        public bool _addCloudIsEnable = true;
        /// <summary>
        /// Every read copies MainWindowViewModel.Instance.AddEnable into the field, so a value
        /// written through the setter lasts only until the next read. The setter's lasting effect
        /// is the change notification, which makes bindings read the property again.
        /// </summary>
        public bool AddCloudIsEnable
        {
            get
            {
                 _addCloudIsEnable = MainWindowViewModel.Instance.AddEnable;
                return _addCloudIsEnable;
            }
            set
            {
                _addCloudIsEnable = value;

                OnPropertyChanged("AddCloudIsEnable");
            }
        }
        #endregion

        #region ITaskPageViewModel Implement

        /// <summary>
        /// Creates the single instance on first read. Construction subscribes to the engine job
        /// events and builds the plan list immediately.
        /// </summary>
        public static ITaskPageViewModel Instance
        {
            get
            {
                if (_singleInstance == null)
                {
                    _singleInstance = new BackupPageViewModel();
                }

                return _singleInstance;
            }
        }

        /// <summary>
        /// The setter moves the CollectionChanged subscription from the old collection to the new
        /// one, so only the current collection reports removals. It then raises notifications for
        /// the list and for the values derived from it.
        /// </summary>
        public ObservableCollection<PlanListItemViewModel> PlanListCollection
        {
            get { return _planListCollection; }
            set
            {
                if (_planListCollection != null)
                {
                    _planListCollection.CollectionChanged -= OnNotifyPlanListCollectionChanged;
                }
                
                _planListCollection = value;

                if (_planListCollection != null)
                {
                    _planListCollection.CollectionChanged += OnNotifyPlanListCollectionChanged;
                }

                OnPropertyChanged("PlanListCollection");
                OnPropertyChanged("HasJobExisted");
                OnPropertyChanged("CanRestore");
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Assigned only by DeviceManager_DeviceListChanged, using the result of GetDefaultTarget.
        /// Changing it raises ProtectNowDescription because that text includes the target's display
        /// name.
        /// </summary>
        public PartitionData DefaultPartitionData
        {
            get { return _defaultPartitionData; }
            private set
            {
                _defaultPartitionData = value;
                OnPropertyChanged("ProtectNowDescription");
            }
        }

        /// <summary>
        /// True when at least one row is not hidden. A null list, an empty list, or a list holding
        /// only hidden rows all count as having no job.
        /// </summary>
        public bool HasJobExisted
        {
            get
            {
                if (PlanListCollection == null || PlanListCollection.Count <= 0)
                {
                    return false;
                }

                // if one job isn't hidden, we think there alreay exist 1 job.
                var jobs = from Item in PlanListCollection where (Item.IsHidden == false) select Item;

                if (jobs == null || jobs.Count() <= 0)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Formats the resource template with the default target's display name as the single
        /// argument. When there is no target, a separate resource string is returned instead.
        /// </summary>
        public string ProtectNowDescription
        {
            get
            {
                if (DefaultPartitionData != null)
                {
                    var templateString = UtilityFunctions.LoadString("IDS_BACKUP_NOW_DESC");
                    return string.Format(templateString, DefaultPartitionData.DisplayName);
                }
                else
                {
                    return UtilityFunctions.LoadString("IDS_BACKUP_NOW_NO_TARGET_DESC");
                }
            }
        }


        #endregion

        #region Commands

        /// <summary>
        /// Created once on first read. The command is allowed only while a default target exists.
        /// </summary>
        public ICommand UpdateBackupsCommand
        {
            get
            {
                if (_updateBackupsCommand == null)
                {
                    _updateBackupsCommand = new DelegateCommand(OnUpdateBackups, CanUpdateBackups);
                }
                return _updateBackupsCommand;
            }
        }

        /// <summary>
        /// Takes a string parameter that chooses which analytics event is sent before the backup
        /// page opens. The command is allowed while a target exists or while adding a cloud is
        /// enabled.
        /// </summary>
        public ICommand NewPlanCommand
        {
            get
            {
                if (_newPlanCommand == null)
                {
                    _newPlanCommand = new DelegateCommand<object>(OnNewPlan, CanNewPlan);
                }
                return _newPlanCommand;
            }
        }

        /// <summary>
        /// Allowed only when there is both a visible plan and a default target.
        /// </summary>
        public ICommand RestoreFilesCommand
        {
            get
            {
                if (_restoreFilesCommand == null)
                {
                    _restoreFilesCommand = new DelegateCommand(OnRestoreFiles, CanRestoreFiles);
                }
                return _restoreFilesCommand;
            }
        }

        /// <summary>
        /// Enabled when there is a visible plan or a default target. When no target exists,
        /// OnProtectNow stops right after sending its analytics event.
        /// </summary>
        public ICommand ProtectNowCommand
        {
            get
            {
                if (_protectNowCommand == null)
                {
                    _protectNowCommand = new DelegateCommand(OnProtectNow, CanProtectNow);
                }
                return _protectNowCommand;
            }
        }

        public ICommand BackupLogCommand
        {
            get
            {
                if (_backupLogCommand == null)
                {
                    _backupLogCommand = new DelegateCommand(ExecBackupLog, CanExcute);
                }
                return _backupLogCommand;
            }
        }

        /// <summary>
        /// Sends an analytics event, then shows the log window modally over the application's main
        /// window, so this call returns only after that window closes.
        /// </summary>
        private void ExecBackupLog()
        {
            string action = "Protect Log";
            AnalyticsHelper.TrackEvent("Protect", 3, "Plans", action, "0");
            var backupHistoryView = new BackupLogWindow()
            {
                Owner = Application.Current.MainWindow
            };
            backupHistoryView.ShowDialog();
        }
        #endregion

        #region Private fields

        /// <summary>
        /// Holds the single instance that Instance creates and returns.
        /// </summary>
        private static BackupPageViewModel _singleInstance;

        /// <summary>
        /// Backing field for PlanListCollection. Assign through the property so that the
        /// CollectionChanged handler follows the current collection.
        /// </summary>
        private ObservableCollection<PlanListItemViewModel> _planListCollection;

        private PartitionData _defaultPartitionData;

        /// <summary>
        /// Each command is created once, on first read, and then reused, so bindings keep the same
        /// command objects.
        /// </summary>
        private ICommand _updateBackupsCommand;
        private ICommand _newPlanCommand;
        private ICommand _restoreFilesCommand;
        private ICommand _protectNowCommand;
        private ICommand _backupLogCommand;
        #endregion

        #region Construction and destruction

        /// <summary>
        /// Subscribes to job status and progress events from DataManager.InstanceManager, then
        /// builds the initial plan list.
        /// </summary>
        private BackupPageViewModel()
        {
            DataManager.InstanceManager.JobStatusChanged += OnJobStatusChangedEvent;
            DataManager.InstanceManager.JobProgressChanged += OnJobProgressChangedEvent;

            RefreshPlanListCollectionManually(null);
        }

        /// <summary>
        /// Detaches the job event handlers added in the constructor when this object is finalized.
        /// </summary>
        ~BackupPageViewModel()
        {
            DataManager.InstanceManager.JobStatusChanged -= OnJobStatusChangedEvent;
            DataManager.InstanceManager.JobProgressChanged -= OnJobProgressChangedEvent;
        }

        #endregion

        #region Event responder

        /// <summary>
        /// Chooses the partition that protect-now and new plans target, scanning only devices that
        /// are connected, visible and flagged IsDalvetiaDevice. A device marked IsDefault wins
        /// outright: its best partition is taken and the scan stops. Otherwise, the candidate with
        /// the most FreeSpace across all devices is kept. Returns null when no device qualifies.
        /// </summary>
        private PartitionData GetDefaultTarget()
        {
            PartitionData target = null;
            foreach (var deviceData in DeviceManager.DeviceListView)
            {
                if (deviceData != null && deviceData.IsConnecting && !deviceData.IsHidden && deviceData.IsDalvetiaDevice)
                {
                    // A NAS contributes its public mapped path, but only when the mapping exists
                    // and its drive letter exists as a directory on this machine. A missing NAS
                    // record, mapping list or public mapping skips the device.
                    if (deviceData.DeviceType == DeviceType.eDalvetiaNas)
                    {
                        var nas = NasInfoHelper.GetNasByID(deviceData.UniqueId);
                        if (nas == null)
                        {
                            continue;
                        }
                        var maps = nas.MapPaths;
                        if (maps == null)
                        {
                            continue;
                        }
                        var map = maps.FirstOrDefault(o => o.PathType == NasPathType.Public);

                        if (map == null ||
                            !System.IO.Directory.Exists(map.DriverLetter))
                        {
                            continue;
                        }

                        // A backslash is appended so the mapping names a root path; for example, a
                        // DriverLetter of "Z:" becomes "Z:\".
                        string path = map.DriverLetter + "\\";
                        var nasTarget = new PartitionData(path)
                        {
                            DeviceType = deviceData.DeviceType,
                            DeviceUniqueId = deviceData.SerialNumber,
                            SerialNumber = deviceData.SerialNumber,
                            ProductLabel = deviceData.ProductLabel,
                            ProductID = deviceData.ProductID,
                            VolumeSerialNumber = UtilityFunctions.GetVolumeSerialNumber(path)
                        };
                        // A default NAS ends the scan immediately with its public path. A
                        // non-default NAS competes on free space; for example, 50 GB free replaces
                        // a current candidate with 20 GB.
                        if (deviceData.IsDefault)
                        {
                            target = nasTarget;
                            break;
                        }
                        else if (target == null || nasTarget.FreeSpace > target.FreeSpace)
                        {
                            target = nasTarget;
                        }
                    }
                    // After the NAS branch, every device, NAS included, goes on to the partition
                    // pass below. A cloud device is skipped only when its matching account is not
                    // logged in; the account is found by comparing ProductID with the resource
                    // names or with the literal "Google Drive".
                    if (deviceData.DeviceType != DeviceType.eDalvetiaCloud)
                    {
                    }
                    else //DeviceType.eDalvetiaCloud
                        if (deviceData.ProductID == UtilityFunctions.LoadString("IDS_DROPBOX") && MainWindowViewModel.Instance.DropBoxData.IsLogin == false
                            ||
                            deviceData.ProductID == UtilityFunctions.LoadString("IDS_ONEDRIVE") && MainWindowViewModel.Instance.OneDriveData.IsLogin == false
                            ||
                            deviceData.ProductID == "Google Drive" && MainWindowViewModel.Instance.GoogleDriveData.IsLogin == false)
                        {
                            continue;
                        }
                    // For a default device that has a partition list, the current best is cleared
                    // first so that only its own partitions compete, and the scan ends after them.
                    // For example, roots with 10 GB and 40 GB free give the 40 GB root even if an
                    // earlier device offered more.
                    var list = deviceData.PartitionsRootPath;
                    if (list != null)
                    {
                        if (deviceData.IsDefault)
                        {
                            target = null;
                        }
                        foreach (var root in list)
                        {
                            // Empty root paths are ignored. Each other root becomes a candidate
                            // carrying the device's identity and its own volume serial number.
                            if (!string.IsNullOrEmpty(root))
                            {
                                var localTarget = new PartitionData(root)
                                                      {
                                                          DeviceType = deviceData.DeviceType,
                                                          DeviceUniqueId = deviceData.SerialNumber,
                                                          SerialNumber = deviceData.SerialNumber,
                                                          ProductLabel = deviceData.ProductLabel,
                                                          ProductID = deviceData.ProductID,
                                                          VolumeSerialNumber =
                                                              UtilityFunctions.GetVolumeSerialNumber(root)
                                                      };
                                if (target == null || localTarget.FreeSpace > target.FreeSpace)
                                {
                                    target = localTarget;
                                }
                            }
                        }
                        if (deviceData.IsDefault)
                        {
                            break;
                        }
                    }
                }
            }

            return target;
        }

        /// <summary>
        /// Replaces the row's backup versions with the BackUpList entries that are flagged
        /// IsBackupList and whose JobGuid matches the row's job. A job with no versions gets an
        /// empty collection.
        /// </summary>
        private void InitBackupDataList(PlanListItemViewModel planListItemViewModel)
        {
            planListItemViewModel.BackUpDataList =
                new ObservableCollection<UIJobData>(DataManager.Instance.BackUpList.Where(
                        backupData => backupData.IsBackupList &&
                                      backupData.JobGuid == planListItemViewModel.UIJobData.JobGuid));
        }

        /// <summary>
        /// Reacts only to removals and resets on the current collection. The sender check ignores
        /// events from a collection that has already been replaced.
        /// </summary>
        private void OnNotifyPlanListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (sender != PlanListCollection || e == null)
            {
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Remove ||
                e.Action == NotifyCollectionChangedAction.Reset)
            {
                // When the last visible plan disappears, the HasJobExisted binding is refreshed
                // and the default target is recomputed, which also re-raises CanRestore on the
                // remaining rows. A Reset raised by ObservableCollection.Clear carries null
                // OldItems, so it does not pass this check.
                if (!HasJobExisted && e.OldItems != null && e.OldItems.Count > 0)
                {
                    OnPropertyChanged("HasJobExisted");
                    DeviceManager_DeviceListChanged(false, null);
                }
            }
        }

        /// <summary>
        /// Marks the rows whose jobs already run in core windows, reading one string per window
        /// from the engine. A string counts only if it splits on '?' into exactly five fields.
        /// Field 0 is matched with the row's Name, field 1 is parsed as the progress and field 4 as
        /// a JobStatus number; the other fields are not used. A paused status is copied to both the
        /// row and the job data. Any other status shows the row as started while the job data keeps
        /// the real status. Every matching row is enabled.
        /// </summary>
        private void InitRunningJobList()
        {
            NBEngineLib.IHideWindowManager devManager = BackItUp.App.NBInstanceManager as NBEngineLib.IHideWindowManager;
            // Continues only when IsCoreWindowExist returns a nonzero value.
            if (devManager != null && 0 != devManager.IsCoreWindowExist())
            {
                var jobNames = devManager.GetNBCoreWindowExistNameProgressList() as Array;
                if (jobNames == null)
                {

                    return;
                }
                int size = jobNames.Length;
                if (0 < jobNames.Length)
                {
                    for (int i = 0; i < PlanListCollection.Count; i++)
                    {
                        var item = PlanListCollection[i];
                        for (int j = 0; j < size; j++)
                        {
                            var nameProgress = jobNames.GetValue(j).ToString();
                            var splitDatas = nameProgress.Split('?');
                            if (splitDatas.Length == 5 && splitDatas[0].Equals(item.UIJobData.Name))
                            {
                                item.JobProgress = int.Parse(splitDatas[1]);
                                JobStatus status = (JobStatus)int.Parse(splitDatas[4]);
                                if (status == JobStatus.eJobPaused)
                                {
                                    item.JobExecutionStatus = status;
                                    item.UIJobData.JobExecutionStatus = status;
                                }
                                else
                                {
                                    item.JobExecutionStatus = JobStatus.eJobStarted;
                                    item.UIJobData.JobExecutionStatus = status;
                                }
                                item.UIJobData.JobEnableState = EnableState.Enabled;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the default target on every device list change, whichever device was added or
        /// removed. It then raises CanRestore on each row so bindings read it again against the new
        /// device set.
        /// </summary>
        private void DeviceManager_DeviceListChanged(bool bAdd, List<string> uniqueIds)
        {
            DefaultPartitionData = GetDefaultTarget();
            if (PlanListCollection != null)
            {
                foreach (var item in PlanListCollection)
                {
                    item.RaisePropertyChanged("CanRestore");
                }
            }
        }

        public void OnWindowsDeviceChanged()
        {
            if (PlanListCollection == null) return;
            // The lock is taken on the collection object itself, so it only serializes with other
            // code that locks that same instance.
            lock (PlanListCollection)
            {
                foreach (var item in PlanListCollection)
                {
                    item.RaiseDeviceChanged();
                }
            }
        }

        #endregion

        #region Private method

        private bool CanUpdateBackups()
        {
            return DefaultPartitionData != null;
        }

        /// <summary>
        /// Starts every enabled plan that is not paused, halted, running or started, and resumes
        /// every paused plan whatever its enable state, then signals the task event once. Halted
        /// plans are left alone. For each plan that has a target path, BackupManual is called first
        /// with the job file, the job GUID and the device id of the first path in the first target
        /// list.
        /// </summary>
        private void OnUpdateBackups()
        {
            PlanListCollection.Where(planListItemViewModel => planListItemViewModel.UIJobData.MediumType ==
                                             NBEngineLib.Medium_Type.eOnlineStorage && planListItemViewModel.UIJobData.CloudType == Cloud_Type.eEllemex)
                .ToList();

            PlanListCollection.Where(
                            planListItemViewModel =>
                            (planListItemViewModel.UIJobData.JobExecutionStatus != NBEngineLib.JobStatus.eJobPaused &&
                             planListItemViewModel.UIJobData.JobExecutionStatus != NBEngineLib.JobStatus.eJobHalted &&
                             planListItemViewModel.UIJobData.JobExecutionStatus != NBEngineLib.JobStatus.eJobRunning &&
                             planListItemViewModel.UIJobData.JobExecutionStatus != NBEngineLib.JobStatus.eJobStarted) &&
                             planListItemViewModel.UIJobData.JobEnableState != EnableState.Disabled)
                        .ToList().ForEach(planListItemViewModel =>
                        {
                            if (planListItemViewModel.UIJobData.TargetPaths != null &&
                            planListItemViewModel.UIJobData.TargetPaths.Count > 0 &&
                            planListItemViewModel.UIJobData.TargetPaths[0].Paths != null &&
                            planListItemViewModel.UIJobData.TargetPaths[0].Paths.Count > 0)
                            {
                                NewUserDataHelper.Instance.BackupManual(
                                planListItemViewModel.UIJobData.JobFilePath,
                                planListItemViewModel.UIJobData.JobGuid,
                                planListItemViewModel.UIJobData.TargetPaths[0].Paths[0].DeviceUId);
                            }
                            planListItemViewModel.UIJobData.Run();
                        });

            PlanListCollection.Where(
                                        planListItemViewModel =>
                                        planListItemViewModel.UIJobData.JobExecutionStatus == NBEngineLib.JobStatus.eJobPaused)
                        .ToList().ForEach(planListItemViewModel =>
                        {
                            if (planListItemViewModel.UIJobData.TargetPaths != null &&
                            planListItemViewModel.UIJobData.TargetPaths.Count > 0 &&
                            planListItemViewModel.UIJobData.TargetPaths[0].Paths != null &&
                            planListItemViewModel.UIJobData.TargetPaths[0].Paths.Count > 0)
                            {

                                NewUserDataHelper.Instance.BackupManual(
                                planListItemViewModel.UIJobData.JobFilePath,
                                planListItemViewModel.UIJobData.JobGuid,
                                planListItemViewModel.UIJobData.TargetPaths[0].Paths[0].DeviceUId);
                            }
                            // The row is marked started before ContinueRunningJob is called with
                            // the job name, and then its status text is cleared.
                            planListItemViewModel.UIJobData.JobExecutionStatus = NBEngineLib.JobStatus.eJobStarted;
                            DashboardUtilityFunctions.ContinueRunningJob(planListItemViewModel.UIJobData.Name,false);
                            planListItemViewModel.TaskStatusString = "";
                        });
            NewUserDataHelper.Instance.SetTaskEvent();
        }

        /// <summary>
        /// Opens the restore sub-page through the shared open-page command.
        /// </summary>
        private void OnRestoreFiles()
        {
            DataManager.Instance.MainCommandsManager.OpenPageCommand.Execute(NavigationSourceType.RestoreSubNavigation);
        }

        private bool CanRestoreFiles()
        {
            return HasJobExisted && DefaultPartitionData != null;
        }

        private bool CanProtectNow()
        {
            return HasJobExisted || DefaultPartitionData != null;
        }

        /// <summary>
        /// Creates a backup plan directly through a navigation host. The host is prepared, its job
        /// data is given one target list holding the default partition, and SaveData stores the
        /// plan. On OK, the plan list is rebuilt so the new plan appears. The analytics event is
        /// sent even when there is no target and the method stops early.
        /// </summary>
        private void OnProtectNow()
        {
            string action = "Protect Now";
            AnalyticsHelper.TrackEvent("Protect", 1, "Smart", action, "0");

            if (DefaultPartitionData == null)
            {
                return;
            }
            var navigationHost = new NewBackupNavigationHost();
            navigationHost.Preprocessor();
            navigationHost.isProtectNow = true;// for "protect now" should not check cloud is login.
            
            var target = new PathListItemWrapper()
            {
                Paths = new List<PathItemWrapper>()
            };

            // The target item copies the default partition's identity and root path. Its DeviceUId
            // is the device serial number.
            var targetItem = new PathItemWrapper()
                    {
                        DeviceUId = DefaultPartitionData.SerialNumber,
                        VolumeSN = DefaultPartitionData.VolumeSerialNumber,
                        ProductId = DefaultPartitionData.ProductID,
                        Name = DefaultPartitionData.VolumeLabel,
                        Path = DefaultPartitionData.RootPath
                    };
            // Maps the device type to an engine medium: cloud to online storage, NAS to network,
            // and DAS or any other type to hard disk.
            switch (DefaultPartitionData.DeviceType)
            {
                case DeviceType.eDalvetiaCloud:
                    targetItem.MediaType = NBEngineLib.Medium_Type.eOnlineStorage;
                    break;
                case DeviceType.eDalvetiaDas:
                    targetItem.MediaType = NBEngineLib.Medium_Type.eHDD;
                    break;
                case DeviceType.eDalvetiaNas:
                    targetItem.MediaType = NBEngineLib.Medium_Type.eNetwork;
                    break;
                default:
                    targetItem.MediaType = NBEngineLib.Medium_Type.eHDD;
                    break;
            }

            target.Paths.Add(targetItem);

            var uiJobData = navigationHost.UiJobData;
            uiJobData.TargetPaths = new List<PathListItemWrapper>();
            uiJobData.TargetPaths.Add(target);

            if (ResultCode.OK == navigationHost.SaveData())
            {
                RefreshPlanListCollectionManually(null);
            }
        }

        /// <summary>
        /// With a default target, a new plan is always allowed. Without one, the answer comes from
        /// AddCloudIsEnable, whose getter reads MainWindowViewModel.Instance.AddEnable again.
        /// </summary>
        private bool CanNewPlan(object parmas)
        {
            if (DefaultPartitionData != null)
            {
                return true;
            }
            else
            {
                return AddCloudIsEnable;
            }

        }

        /// <summary>
        /// A parameter of "0" sends the smart-protect analytics event. Any other value, including
        /// null or a non-string, sends the plans event. Both paths then open the backup sub-page.
        /// </summary>
        private void OnNewPlan(object parmas)
        {
            string type = parmas as string;
            if (type == "0")
            {
                string actionName = "New Protect Plan";
                AnalyticsHelper.TrackEvent("Protect", 1, "Smart", actionName, "0");
            }
            else
            {
                string actionName = "New Backup Plan";
                AnalyticsHelper.TrackEvent("Protect", 2, "Plans", actionName, "0");
            }
            DataManager.Instance.MainCommandsManager.OpenPageCommand.Execute(NavigationSourceType.BackupSubNavigation);
        }

        /// <summary>
        /// Applies a status change to the rows whose job Name equals the owner job name parsed from
        /// the event, then re-sorts and re-stripes the whole list. Restore jobs, a null event and a
        /// null list are ignored. A merge job only updates MergeJobStatus. Other job types set the
        /// row status and the job status and, on halt, store the event's progress. First() throws
        /// if the job is no longer in JobList.
        /// </summary>
        private void Refresh(JobStatusChangedEventArgs e)
        {
            if (e == null || PlanListCollection == null)
            {
                return;
            }

            if (UIJobData.IsRestoreJob(e.JobType))
            {
                return;
            }

            var jobName = UIJobData.ParseOwnerJobName(e.JobName, e.JobType);
            Log.Loger.WriteLine("BackupPageViewModel.Refresh(JobStatusChangedEventArgs e)" + e.JobName + e.JobStatus);
            var showBackground = true;
            PlanListCollection
                .Where(planListItemViewModel => planListItemViewModel.UIJobData.Name == jobName)
                .ToList().ForEach(
                planListItemViewModel =>
                {
                    Log.Loger.WriteLine("[Refresh(JobStatusChangedEventArgs e)]" + planListItemViewModel.UIJobData.BackupName + "---CanRestore =" + planListItemViewModel.CanRestore.ToString());
                    if(UIJobData.IsMergeJob(e.JobType))
                    {
                        planListItemViewModel.MergeJobStatus = e.JobStatus;
                    }
                    else
                    {
                        planListItemViewModel.ShowBackground = showBackground ? CellColor.Shader : CellColor.NoColor;
                        showBackground = showBackground ? false : true;
                        planListItemViewModel.JobExecutionStatus = e.JobStatus;
                        planListItemViewModel.UIJobData.JobExecutionStatus = e.JobStatus;
                        if (planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobHalted)
                        {
                            planListItemViewModel.UIJobData.LastHaltedProgress = e.ProgressValue;
                        }
                    }
                    // Looks the job up again by JobGuid among the entries that are not backup
                    // versions, so the row points at the entry JobList holds now. The backup
                    // versions are then reloaded for that job.
                    planListItemViewModel.UIJobData = DataManager.Instance.JobList.Where(
                                        backupData => backupData.IsBackupList == false &&
                                                      backupData.JobGuid == planListItemViewModel.UIJobData.JobGuid).First();
                    planListItemViewModel.BackUpDataList =
                    new ObservableCollection<UIJobData>(DataManager.Instance.BackUpList.Where(
                            backupData => backupData.IsBackupList &&
                                          backupData.JobGuid == planListItemViewModel.UIJobData.JobGuid));

                });

            // Reassigning the sorted copy raises the list notifications, and a job whose
            // LastExecuted changed moves to its new place.
            PlanListCollection = ReOrderPlanList(PlanListCollection);
        }

        /// <summary>
        /// Updates progress for the rows owned by the event's job; restore jobs are ignored. A
        /// merge job only marks MergeJobStatus as started. Other jobs show the progress panel and,
        /// unless paused, take ProgressPreviousValue as their progress. When that value equals 100
        /// the row is marked completed; otherwise it is marked started. For example, 37 shows 37
        /// and Started.
        /// </summary>
        private void OnJobProgressChangedEvent(object sender, JobProgressChangedEventArgs e)
        {
            if (PlanListCollection == null)
            {
                return;
            }

            if (UIJobData.IsRestoreJob(e.JobType))
            {
                return;
            }

            var jobName = UIJobData.ParseOwnerJobName(e.JobName, e.JobType);
            var plans = PlanListCollection.Where(
                planListItemViewModel => planListItemViewModel.UIJobData != null &&
                                 planListItemViewModel.UIJobData.Name == jobName
                );

            if (plans != null && plans.Count() > 0)
            {
                foreach (var item in plans.ToList())
                {
                    if(UIJobData.IsMergeJob(e.JobType))
                    {
                        item.MergeJobStatus = JobStatus.eJobStarted;
                    }
                    else
                    {
                        item.IsProgressBarPanelVisible = Visibility.Visible;
                        // A paused row keeps the progress and status it shows, so later progress
                        // events do not switch it back to started.
                        if (item.UIJobData.JobExecutionStatus != JobStatus.eJobPaused)
                        {
                            item.JobProgress = e.ProgressPreviousValue;
                            if (e.ProgressPreviousValue.Equals(100))
                            {
                                item.UIJobData.JobExecutionStatus = JobStatus.eJobCompleted;
                                item.JobExecutionStatus = JobStatus.eJobCompleted;
                            }
                            else
                            {
                                item.UIJobData.JobExecutionStatus = JobStatus.eJobStarted;
                                item.JobExecutionStatus = JobStatus.eJobStarted;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Queues the action on this object's dispatcher and returns without waiting for it to run.
        /// </summary>
        private void invoke(Action a)
        {
            this.Dispatcher.BeginInvoke(a);
        }

        /// <summary>
        /// Lists the statuses that end a backup run: canceled, completed, failed and partially
        /// completed. Paused and halted are not treated as finished here.
        /// </summary>
        private bool backupFinished(JobStatus status)
        {
            return status == JobStatus.eJobCanceled || status == JobStatus.eJobCompleted
                || status == JobStatus.eJobFailed || status == JobStatus.eJobPartialCompleted;
        }

        /// <summary>
        /// Handles an engine status event. Restore jobs are ignored, and an analytics event is sent
        /// for the six tracked statuses. Matching rows are refreshed unless the first match is a
        /// sync plan. The first finished backup sets BackupRated in the settings.
        /// </summary>
        private void OnJobStatusChangedEvent(object sender, JobStatusChangedEventArgs e)
        {
            if (UIJobData.IsRestoreJob(e.JobType))
            {
                return;
            }

            #region Analytics event
            string Action = string.Empty;
            int actionType = 1;
            // Action types group the statuses: 1 for started, 2 for completed or failed, and 3 for
            // paused, halted or canceled. Any other status leaves Action empty and sends no event.
            switch (e.JobStatus)
            {
                case NBEngineLib.JobStatus.eJobStarted:
                    Action = "Started";
                    actionType = 1;
                    break;
                case NBEngineLib.JobStatus.eJobCompleted:
                    Action = "Succeed";
                    actionType = 2;
                    break;
                case NBEngineLib.JobStatus.eJobFailed:
                    Action = "Failed";
                    actionType = 2;
                    break;
                case NBEngineLib.JobStatus.eJobPaused:
                    Action = "Paused";
                    actionType = 3;
                    break;
                case NBEngineLib.JobStatus.eJobHalted:
                    Action = "Halted";
                    actionType = 3;
                    break;
                case NBEngineLib.JobStatus.eJobCanceled:
                    Action = "Canceled";
                    actionType = 3;
                    break;
                default:
                    break;
            }

            if (!string.IsNullOrEmpty(Action))
            {
                AnalyticsHelper.TrackEvent("Protect Plan", actionType, "Status", Action, "0");
            }
            #endregion

           var jobName = UIJobData.ParseOwnerJobName(e.JobName, e.JobType);
            var plans = PlanListCollection.Where(
                planListItemViewModel => planListItemViewModel.UIJobData != null &&
                                 planListItemViewModel.UIJobData.Name == jobName
                );
            // Only the first matching row's IsDalvetiaSync flag decides. When it is set, neither
            // Refresh nor BackupTask.Instance.RefreshStatus runs.
            if (plans != null && plans.Count() > 0 && !(plans.FirstOrDefault().UIJobData.IsDalvetiaSync))
            {
                var strategy = new NotifyUpdating(e.JobStatus, e.JobType, e.BackupTyp, e.FilePath);
                Refresh(e);
                Log.Loger.WriteLine("OnJobStatusChangedEvent:" + e.JobStatus);
                BackupTask.Instance.RefreshStatus();
            }

            // Records that a backup finished, but only while FeturesSettings shows no rating and
            // no earlier record. The settings are saved right after the flag is set, so this
            // happens at most once while the flag stays set.
            if(SettingsViewModel.Instance.FeturesSettings != null && !SettingsViewModel.Instance.FeturesSettings.IsRated 
                && !SettingsViewModel.Instance.FeturesSettings.BackupRated && backupFinished(e.JobStatus))
            {
                SettingsViewModel.Instance.FeturesSettings.BackupRated = true;
                SettingsViewModel.Instance.Save();
            }
        }
           
        #endregion
    }
}
