/*
 * Serves as the view model for the sync plan page. It builds plan items from the data manager's
 * sync job list, sorts them by last run (newest first) and shades every other visible row. Job
 * status events, job progress events and device changes keep those items current. It also picks a
 * default target partition on a connected device that has no sync plan yet, and that choice drives
 * the copy-now command, its description text and the can-execute checks. Job events are hooked in
 * the constructor, while device events are hooked in Preprocessor and removed in Close. One shared
 * instance is handed out through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Ellemex.BackItUp.ViewModels;
using BackItUp.Common;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.Navigation;
using Dalvetia.Dashboard.Devices;
using NBEngineLib;
using System.Collections;
using BackItUp;
using System.IO;
using System.Management;
using System.Collections.Specialized;
using BackItUp.NotifyingAndUpdating;
using Utilities;


namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Implements the task-page, help and navigation-step contracts, so the navigation framework
    /// calls Preprocessor, LoadData and Close on it as the page is shown and left.
    /// </summary>
    internal class SyncPageViewModel : ViewModelBase, ITaskPageViewModel, IHelpContextController, INavigationStepController
    {
        /// <summary>
        /// Created on the first read of Instance and returned on every later read.
        /// </summary>
        private static SyncPageViewModel _singleInstance;
        /// <summary>
        /// Backing store for PlanListCollection. Its setter moves the CollectionChanged handler
        /// from the old collection to the new one.
        /// </summary>
        private ObservableCollection<PlanListItemViewModel> _planListCollection;

        /// <summary>
        /// Null means either not yet computed or no target found. While GetDefaultTarget keeps
        /// returning null, each read of DefaultPartitionData scans the devices again.
        /// </summary>
        private PartitionData _defaultPartitionData;

        /// <summary>
        /// Public field behind UiJobData. Writing it directly skips the change notification that
        /// the property raises.
        /// </summary>
        public UIJobData _uiJobData;
        /// <summary>
        /// Null means the description must be rebuilt on its next read.
        /// </summary>
        public string _copyNowDescription;

        #region Singleton

        /// <summary>
        /// Read-only enumeration over the same collection that PlanListCollection exposes.
        /// </summary>
        public IEnumerable<PlanListItemViewModel> PlanList
        {
            get { return PlanListCollection; }
        }

        /// <summary>
        /// Removes one plan row. The removal raises CollectionChanged, so
        /// OnNotifyPlanListCollectionChanged can also report HasJobExisted when the last visible
        /// row goes.
        /// </summary>
        public void Remove(PlanListItemViewModel item)
        {
            if (null == item
                || null == PlanListCollection)
                return;
            // IndexOf returns -1 for an item that is not in the list, so the bounds check below
            // turns an unknown item into a no-op. IsSupportSync is still re-announced.
            int index = PlanListCollection.IndexOf(item);
            if (index >= 0 && index < PlanListCollection.Count)
            {
                PlanListCollection.RemoveAt(index);
            }
            OnPropertyChanged("IsSupportSync");
        }

        /// <summary>
        /// Rebuilds the whole plan list from the data manager's sync jobs. It sorts the items,
        /// shades the rows, overlays progress from running core windows, and only then swaps the
        /// result into PlanListCollection.
        /// </summary>
        public void RefreshPlanListCollectionManually(IDeviceData deviceData)
        {
            var planListCollection = new ObservableCollection<PlanListItemViewModel>();

            try
            {
                Utilities.Log.Loger.WriteLine("Sync RefreshPlanListCollectionManually  1");
                planListCollection = new ObservableCollection<PlanListItemViewModel>();

                // The data manager's job list is filled once. Later refreshes reuse it without
                // reloading.
                if (!DataManager.Instance.SyncJobListInitialized)
                {
                    DataManager.Instance.FillSyncJobList(NBEngineLib.NBHistoryListType.eNBListJob);
                }
                Utilities.Log.Loger.WriteLine("Sync RefreshPlanListCollectionManually  2");
                bool showBackground = true;
                foreach (var backupData in DataManager.Instance.SyncJobList)
                {
                    var item = new PlanListItemViewModel();
                    item.UIJobData = backupData;
                    // A halted job shows the progress it had reached when it stopped, rather than
                    // zero.
                    if (item.UIJobData.JobExecutionStatus == JobStatus.eJobHalted)
                    {
                        item.JobProgress = item.UIJobData.LastHaltedProgress;
                    }

                    // Started, paused and halted jobs show the progress panel. Every other status
                    // hides it.
                    if (item.UIJobData.JobExecutionStatus == JobStatus.eJobStarted ||
                        item.UIJobData.JobExecutionStatus == JobStatus.eJobPaused ||
                        item.UIJobData.JobExecutionStatus == JobStatus.eJobHalted ||
                        item.UIJobData.JobExecutionStatus == JobStatus.eJobHalted)
                    {
                        item.IsProgressBarPanelVisible = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        item.IsProgressBarPanelVisible = System.Windows.Visibility.Hidden;
                    }

                    bool enabled;
                    // The enable flag comes from the task scheduler, which is looked up by job
                    // name, and is mapped onto the two-value EnableState.
                    item.UIJobData.TaskScheduler.IsTaskEnable(item.UIJobData.Name, out enabled);
                    item.UIJobData.JobEnableState = enabled ? EnableState.Enabled : EnableState.Disabled;

                    // Must run after UIJobData is set, because the filter in InitBackupDataList
                    // matches on this item's JobGuid.
                    InitBackupDataList(item);

                    planListCollection.Add(item);
                }
                Utilities.Log.Loger.WriteLine("Sync RefreshPlanListCollectionManually  3");
                // The constructor and LoadData pass null, which skips the per-device update.
                if (deviceData != null)
                {
                    planListCollection.ToList().ForEach(p => p.UpdateUIJobData(deviceData));
                }

                // Sorts by last run time, most recent first, into a new collection.
                planListCollection = new ObservableCollection<PlanListItemViewModel>(
                    planListCollection.OrderByDescending(p => p.UIJobData.LastExecuted));

                (planListCollection.ToList()).ForEach(delegate(PlanListItemViewModel p)
                {
                    // Hidden rows are skipped, so the alternation counts only visible rows. For
                    // visible A, hidden B and visible C, A is shaded and C is not.
                    if (!p.IsHidden)
                    {
                        p.ShowBackground = showBackground ? CellColor.Shader : CellColor.NoColor;
                        showBackground = showBackground ? false : true;
                    }
                });
                Utilities.Log.Loger.WriteLine("Sync RefreshPlanListCollectionManually  4");
                // Assigned through the property so that the change handler moves and bindings for
                // the list, HasJobExisted, CanRestore and IsChecked are notified.
                this.PlanListCollection = planListCollection;

                // Runs after the swap because it reads and updates the items through
                // PlanListCollection.
                InitRunningJobList();

                OnPropertyChanged("IsSupportSync");
                Utilities.Log.Loger.WriteLine("Sync RefreshPlanListCollectionManually  5");
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // The property is set only near the end of the try block. An exception before that
                // point leaves the previous collection in place, and this block guarantees a
                // non-null collection even on the very first call from the constructor.
                if (this.PlanListCollection == null)
                {
                    this.PlanListCollection = new ObservableCollection<PlanListItemViewModel>();
                }
            }
        }

        /// <summary>
        /// Applies the same newest-first sort and alternating shading as the refresh. It first
        /// drops items whose UIJobData is null, which Refresh can produce when it re-looks up a
        /// job. It returns a new collection for the caller to assign.
        /// </summary>
        private ObservableCollection<PlanListItemViewModel> ReOrderPlanList(ObservableCollection<PlanListItemViewModel> planListCollection)
        {
            bool showBackground = true;
            planListCollection = new ObservableCollection<PlanListItemViewModel>(planListCollection.Where(p => p.UIJobData != null).OrderByDescending(p => p.UIJobData.LastExecuted));
            (planListCollection.ToList()).ForEach(delegate(PlanListItemViewModel p)
            {
                if (!p.IsHidden)
                {
                    p.ShowBackground = showBackground ? CellColor.Shader : CellColor.NoColor;
                    showBackground = showBackground ? false : true;
                }
            });
            return planListCollection;
        }
        /// <summary>
        /// Typed as the task-page interface. Callers that need members such as Remove must cast
        /// back to this class.
        /// </summary>
        public static ITaskPageViewModel Instance
        {
            get
            {
                if (null == _singleInstance) _singleInstance = new SyncPageViewModel();

                return _singleInstance;
            }
        }
        #endregion

        /// <summary>
        /// Any consumer holding the old collection keeps a list that no longer receives the removal
        /// handler once this setter replaces it.
        /// </summary>
        public ObservableCollection<PlanListItemViewModel> PlanListCollection
        {
            get
            {
                return _planListCollection;
            }

            set
            {
                // Unhooks the handler from the outgoing collection, so its later changes no longer
                // raise HasJobExisted here.
                if (_planListCollection != null)
                {
                    _planListCollection.CollectionChanged -=
                        new NotifyCollectionChangedEventHandler(this.OnNotifyPlanListCollectionChanged);
                }

                _planListCollection = value;

                if (_planListCollection != null)
                {
                    _planListCollection.CollectionChanged +=
                        new NotifyCollectionChangedEventHandler(this.OnNotifyPlanListCollectionChanged);
                }

                // Raises the four names that read this collection, so bindings re-evaluate after a
                // swap.
                OnPropertyChanged("PlanListCollection");
                OnPropertyChanged("HasJobExisted");
                OnPropertyChanged("CanRestore");
                OnPropertyChanged("IsChecked");
            }
        }

        public PartitionData DefaultPartitionData
        {
            get
            {
                // Computed lazily on first read. The private setter also renews
                // CopyNowDescription.
                if (_defaultPartitionData == null)
                {
                    _defaultPartitionData = GetDefaultTarget();
                }

                return _defaultPartitionData;
            }
            private set
            {
                _defaultPartitionData = value;
                _copyNowDescription = null;
                OnPropertyChanged("CopyNowDescription");
            }
        }

        /// <summary>
        /// Setting this raises the change notification for UiJobData. Assigning the public field
        /// directly does not.
        /// </summary>
        public UIJobData UiJobData
        {
            get
            {
                return _uiJobData;
            }

            set
            {
                _uiJobData = value;

                OnPropertyChanged("UiJobData");
            }
        }

        /// <summary>
        /// True only when at least one row exists whose IsHidden is false. A list made up entirely
        /// of hidden rows counts as having no job.
        /// </summary>
        public bool HasJobExisted
        {
            get
            {
                if (null == PlanListCollection
                    || PlanListCollection.Count <= 0)
                    return false;
                var view = PlanListCollection.Where(Item => !Item.IsHidden);
                if (null == view || view.Count() <= 0)
                    return false;
                return true;
            }
        }

        public string CopyNowDescription
        {
            get
            {
                // Cached until the default target changes (its setter clears the cache).
                if (_copyNowDescription == null)
                {
                    if (DefaultPartitionData == null)
                    {
                        _copyNowDescription = UtilityFunctions.LoadString("IDS_SYNC_COPY_NOTARGETDESC");
                    }
                    else
                    {
                        // The volume label of the chosen target is inserted into the loaded format
                        // string.
                        _copyNowDescription = string.Format(UtilityFunctions.LoadString("IDS_SYNC_COPYNOWDESC"), DefaultPartitionData.VolumeLabel);
                    }

                }
                return _copyNowDescription;
            }
            // A value set here stays until the default target is next assigned, because that
            // assignment clears the cache.
            set
            {
                _copyNowDescription = value;
                OnPropertyChanged("CopyNowDescription");
            }
        }

        /// <summary>
        /// True when some device supports sync, has free space and can take a new plan. When no
        /// sync jobs exist at all, any such device is enough. Otherwise some visible device must
        /// not appear in any job's target device ids. For example, with visible devices D1 and D2
        /// and one job targeting D1, D2 is free and the result is true. Any exception yields false.
        /// </summary>
        public bool IsSupportSync
        {
            get
            {
                try
                {
                    var devicelistview = DeviceManager.DeviceListView.Where(o => o.DeviceFetures.IsSupportSync && o.FreeSpace > 0);
                    if (null == devicelistview
                        || null == devicelistview.FirstOrDefault())
                        return false;
                    var result = false;
                    // With an empty or missing job list, the check drops to the final return true.
                    if (DataManager.Instance.SyncJobList != null && DataManager.Instance.SyncJobList.FirstOrDefault() != null)
                    {
                        foreach (var item in devicelistview)
                        {
                            // Hidden devices never make the result true, even when no job targets
                            // them.
                            if (!item.IsHidden)
                            {
                                var jobexist = false;
                                foreach (var syncjob in DataManager.Instance.SyncJobList)
                                {
                                    // A device counts as used when its unique id appears in any
                                    // job's target device ids.
                                    if (syncjob.TargetDeviceIds.Contains(item.UniqueId))
                                    {
                                        jobexist = true;
                                        break;
                                    }
                                }
                                if (!jobexist)
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                        return result;
                    }
                    return true;
                }
                catch (System.Exception ex)
                {
                    Utilities.Log.Loger.WriteLine("SyncPageViewModel.IsSupportSync ex:{0}", ex.ToString());
                    return false;
                }

            }
        }
        /// <summary>
        /// Hooks the data manager's job status and progress events before the first build.
        /// PlanListCollection is therefore non-null once construction finishes, because the refresh
        /// guarantees it.
        /// </summary>
        public SyncPageViewModel()
        {
            DataManager.InstanceManager.JobStatusChanged += OnJobStatusChangedEvent;
            DataManager.InstanceManager.JobProgressChanged += OnJobProgressChangedEvent;

            RefreshPlanListCollectionManually(null);
        }
        /// <summary>
        /// Removes the two job event handlers that the constructor added.
        /// </summary>
        ~SyncPageViewModel()
        {
            DataManager.InstanceManager.JobStatusChanged -= OnJobStatusChangedEvent;
            DataManager.InstanceManager.JobProgressChanged -= OnJobProgressChangedEvent;
        }

        #region Command
        private ICommand _newPlanCommand;
        /// <summary>
        /// Created once on first read. CanNewPlan scans the devices afresh on every can-execute
        /// query.
        /// </summary>
        public ICommand NewPlanCommand
        {
            get
            {
                if (null == _newPlanCommand)
                {
                    _newPlanCommand = new Ellemex.BackItUp.Commands.DelegateCommand<Object>(OnNewPlan, CanNewPlan);
                }

                return _newPlanCommand;
            }
        }

        private ICommand _syncCopyNowCommand;
        /// <summary>
        /// Created once on first read. It is enabled while a visible plan exists or a default
        /// target is available.
        /// </summary>
        public ICommand SyncCopyNowCommand
        {
            get
            {
                if (null == _syncCopyNowCommand)
                {
                    _syncCopyNowCommand = new Ellemex.BackItUp.Commands.DelegateCommand(OnSyncCopyNow, CanSyncCopyNow);
                }

                return _syncCopyNowCommand;
            }
        }

        private ICommand _updateSyncsCommand;
        /// <summary>
        /// Created once on first read. It is enabled only while a default target partition exists.
        /// </summary>
        public ICommand UpdateSyncsCommand
        {
            get
            {
                if (null == _updateSyncsCommand)
                {
                    _updateSyncsCommand = new Ellemex.BackItUp.Commands.DelegateCommand(OnUpdateSyncs, CanUpdateSyncs);
                }

                return _updateSyncsCommand;
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Calls GetDefaultTarget directly instead of reading the cached DefaultPartitionData, so
        /// the result reflects the current devices on each query.
        /// </summary>
        private bool CanNewPlan(object parameter)
        {
            PartitionData partition = GetDefaultTarget();

            return partition != null;
        }

        /// <summary>
        /// A parameter equal to the string "0" records the analytics event under the home screen.
        /// Any other value, including null or a non-string, records it under plans. Both paths then
        /// open the sync sub-navigation page.
        /// </summary>
        private void OnNewPlan(object parameter)
        {
            var type = parameter as string;
            if (type == "0")
            {
                // Analytics
                string message = "Custom smart copy";
                AnalyticsHelper.TrackEvent("Smart Copy", 1, "Home", message, "0");
            }
            else
            {
                // Analytics
                string message = "New Smart Copy Plan";
                AnalyticsHelper.TrackEvent("Smart Copy", 1, "Plans", message, "0");
            }
            DataManager.Instance.MainCommandsManager.OpenPageCommand.Execute(NavigationSourceType.SyncSubNavigation);
        }

        /// <summary>
        /// It can be enabled by an existing visible plan alone. OnSyncCopyNow still returns without
        /// doing anything when no target partition is found.
        /// </summary>
        private bool CanSyncCopyNow()
        {
            return HasJobExisted || DefaultPartitionData != null;
        }

        private void OnSyncCopyNow()
        {
            // Analytics
            string message = "Copy Now";
            AnalyticsHelper.TrackEvent("Smart Copy", 1, "Home", message, "0");

            // Recomputes the target at click time rather than trusting the cache. The private
            // setter also clears and re-announces the description.
            DefaultPartitionData = GetDefaultTarget();
            if (null == DefaultPartitionData)
                return;
            // Preprocessor is called on the new host before isSyncNow is set and before its
            // UiJobData is filled in below.
            var navigationHost = new NewSyncNavigationHost();
            navigationHost.Preprocessor();
            navigationHost.isSyncNow = true;
            var pathItem = new PathListItemWrapper();
            pathItem.Paths = new List<PathItemWrapper>();
            var item = new PathItemWrapper();
            // The single target path is described by the chosen partition's device serial, volume
            // serial, volume label and root path.
            item.DeviceUId = DefaultPartitionData.SerialNumber;
            item.VolumeSN = DefaultPartitionData.VolumeSerialNumber;
            item.Name = DefaultPartitionData.VolumeLabel;
            item.Path = DefaultPartitionData.RootPath;

            var deviceType = DefaultPartitionData.DeviceType;

            // Maps the device kind to a storage medium: cloud to online storage, NAS to network,
            // and direct-attached or any other kind to hard disk.
            switch (deviceType)
            {
                case DeviceType.eDalvetiaCloud:
                    item.MediaType = Medium_Type.eOnlineStorage;
                    break;
                case DeviceType.eDalvetiaDas:
                    item.MediaType = Medium_Type.eHDD;
                    break;
                case DeviceType.eDalvetiaNas:
                    item.MediaType = Medium_Type.eNetwork;
                    break;
                default:
                    item.MediaType = Medium_Type.eHDD;
                    break;
            }
            pathItem.Paths.Add(item);
            // The job object is owned by the navigation host. Everything set on it below is
            // persisted by the host's SaveData.
            UIJobData jobData = navigationHost.UiJobData;
            jobData.TargetPaths = new List<PathListItemWrapper>();
            jobData.TargetPaths.Add(pathItem);
            // Sets the job's sync thumbnail property to 1.
            jobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SYNC_THUMBNAIL, 1);
            // The job's source is a collection of two path lists: the default personal folders,
            // and the music Playlists folder.
            NBCollection collection = new NBEngineLib.NBCollection();
            NBEngineLib.PathListItem list = new NBEngineLib.PathListItem();
            List<string> paths = FileTypeItem.GetDefaultPaths(PATHLIST_TYPE.Personal);
            list.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_TYPE, PATHLIST_TYPE.Personal);
            list.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_DEFAULT, true);
            list.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_EXCLUDED, false);
            NBEngineLib.INBCollection pathCollection = NBCollectionWrapper.ConvertAll(paths, PathItemWrapper.Converter);
            list.SetCollection(NB_PATHLIST_ITEM_COLLECTION.NB_PATHLIST_ITEM_COLLECTION_PATHS, pathCollection);
            // The path collection is released only after it has been attached to the list item.
            // The same attach-then-release order is used for every engine object below.
            UtilityFunctions.DisposeCOMObject(pathCollection);
            collection.Add(list);

            // Appends the subfolder to the user's music folder. For example, a music folder path
            // ending in Music becomes one ending in Music\Playlists.
            string myMusicPathEx = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic);
            myMusicPathEx += "\\Playlists";
            List<string> playlistpaths = new List<string>();
            playlistpaths.Add(myMusicPathEx);

            NBEngineLib.PathListItem playlist = new NBEngineLib.PathListItem();
            // The playlist entry is typed as unknown, not personal, but is still marked default
            // and included.
            playlist.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_TYPE, PATHLIST_TYPE.UnKnown);
            playlist.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_DEFAULT, true);
            playlist.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_EXCLUDED, false);
            NBEngineLib.INBCollection paths3 = NBCollectionWrapper.ConvertAll(playlistpaths, PathItemWrapper.Converter);
            playlist.SetCollection(NB_PATHLIST_ITEM_COLLECTION.NB_PATHLIST_ITEM_COLLECTION_PATHS, paths3);
            UtilityFunctions.DisposeCOMObject(paths3);
            collection.Add(playlist);

            jobData.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCE_IPATHLISTITEM, collection);
            UtilityFunctions.DisposeCOMObject(collection);
            string[] extensionlist;
            string extensions = string.Empty;
            // Builds one comma-separated string of photo, audio, document and video extensions.
            // Entries repeated across groups, such as mp4 or asf, stay repeated in the array.
            extensions += "jpg,jpeg,bmp,png,gif,tiff,tif,";
            extensions += "aac,ac3,asf,flac,m4a,mp3,mp4,ogg,ra,rm,rmvb,wav,wma,m3u,pls,wpl,";
            extensions += "doc,docx,htm,html,key,numbers,pages,pdf,ppt,pptx,txt,rtf,vcf,xls,xlsx,";
            extensions += "asf,avi,dat,divx,flv,ifo,iso,m2ts,mkv,mov,m4v,mp4,mpeg,mpg,mts,rm,rmvb,sami,smi,srt,sub,tp,trp,ts,vob,wmv,xvid,";

            // Trimming the trailing comma prevents an empty final entry when the string is split.
            // Given the literals above, the string is non-empty, so the filter block always runs.
            extensions = extensions.TrimEnd(',');
            if (!string.IsNullOrEmpty(extensions))
            {
                var ilist = new List<string>();
                foreach (string ext in extensions.Split(','))
                {
                    ilist.Add(ext);
                }
                extensionlist = ilist.ToArray();
                // Takes a filter profile from the engine's file-filter collection. It is set up as
                // an included filter named MediaLibraryFilter with the extension list and the
                // music, document, video and photo include flags, and with no standard filter
                // type.
                NBEngineLib.INBProfile profile = App.NBEngine.GetCollection(NB_ENGINE_COLLECTION_TYPE.NB_ENGINE_COLLECTION_FILTER_FILE) as NBEngineLib.INBProfile;
                profile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_INCLUDED, true);

                string filtername = "MediaLibraryFilter";
                profile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTERNAME, filtername);
                profile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EXTENSION_LIST, extensionlist);
                profile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_MODIFIED, true);
                profile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_MUSIC_INCLUDE, true);
                profile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_DOCUMENTI_NCLUDE, true);
                profile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_VIDEO_INCLUDE, true);
                profile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTER_PHOTO_INCLUDE, true);
                NBEngineLib.INBCollection filterCollection = new NBEngineLib.NBCollection();
                profile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_STANDARDFILTERTYPE, STANDARD_FILTER_TYPE.eStandardFilterTypeNone);
                filterCollection.Add(profile);

                // The profile collection is wrapped in a backup-filters object attached to the
                // job. Both wrappers are released once attached, and their locals are set to null.
                NBEngineLib.IBackupFilters filters = new NBEngineLib.BackupFilters();
                filters.SetCollection(NB_BACKUPFILTERS_COLLECTION_TYPE.NB_BACKUPFILTERS_COLLECTION_FILTERPROFILE, filterCollection);
                jobData.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILTERS, filters);
                UtilityFunctions.DisposeCOMObject(filters);
                filters = null;
                UtilityFunctions.DisposeCOMObject(filterCollection);
                filterCollection = null;
            }
            
            // A result of 0 means the new job saved successfully. The list is then rebuilt so the
            // new plan appears as a row.
            int err = (int)navigationHost.SaveData();
            if (0 == err)
            {
                RefreshPlanListCollectionManually(null);
            }
        }

        private bool CanUpdateSyncs()
        {
            return DefaultPartitionData != null;
        }

        /// <summary>
        /// Starts every plan that is not paused, halted, running or started and is not disabled,
        /// then resumes every paused plan. Because the two filters are disjoint, no plan is both
        /// run and resumed. Resuming does not check the enable state.
        /// </summary>
        private void OnUpdateSyncs()
        {
            // Analytics
            string message = "Copy Now";
            AnalyticsHelper.TrackEvent("Smart Copy", 2, "Plans", message, "0");
            PlanListCollection.Where(
                planListItemViewModel =>
                            planListItemViewModel.UIJobData.JobExecutionStatus != JobStatus.eJobPaused &&
                            planListItemViewModel.UIJobData.JobExecutionStatus != JobStatus.eJobHalted &&
                            planListItemViewModel.UIJobData.JobExecutionStatus != JobStatus.eJobRunning &&
                            planListItemViewModel.UIJobData.JobExecutionStatus != JobStatus.eJobStarted &&
                            planListItemViewModel.UIJobData.JobEnableState != EnableState.Disabled).ToList().ForEach(
                planListItemViewModel => planListItemViewModel.UIJobData.Run());

            PlanListCollection.Where(
                planListItemViewModel =>
                            planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobPaused).ToList().ForEach(
                planListItemViewModel =>
                                {
                                    // The status is set to started before the resume call, and the
                                    // row's status text is cleared.
                                    planListItemViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobStarted;
                                    DashboardUtilityFunctions.ContinueRunningJob(planListItemViewModel.UIJobData.Name, false);
                                    planListItemViewModel.TaskStatusString = "";
                                });
        }

        /// <summary>
        /// Collects every sync job that shares this item's JobGuid and has IsSyncJob set. When the
        /// item's own job data meets that test, it is included too.
        /// </summary>
        private void InitBackupDataList(PlanListItemViewModel planListItemViewModel)
        {
            planListItemViewModel.BackUpDataList =
                new ObservableCollection<UIJobData>(
                    DataManager.Instance.SyncJobList.Where(
                        backupData => 
                            backupData.IsSyncJob &&
                            backupData.JobGuid == planListItemViewModel.UIJobData.JobGuid));
        }

        #endregion

        /// <summary>
        /// Raises HasJobExisted only when a removal or reset leaves no visible row and the event
        /// carries old items. A Reset raised by ObservableCollection.Clear has null OldItems, so it
        /// does not raise it.
        /// </summary>
        void OnNotifyPlanListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (sender == PlanListCollection && null != e)
            {
                if (NotifyCollectionChangedAction.Remove == e.Action ||
                    NotifyCollectionChangedAction.Reset == e.Action)
                {
                    if (false == HasJobExisted &&
                        null != e.OldItems && e.OldItems.Count > 0)
                    {
                        OnPropertyChanged("HasJobExisted");
                    }
                }
            }
        }

        /// <summary>
        /// Overlays live progress from the engine's running core windows onto the plan rows.
        /// </summary>
        private void InitRunningJobList()
        {
            IHideWindowManager hideWindowManager = App.NBInstanceManager as IHideWindowManager;

            // A non-zero result means at least one core window exists. With no hide-window
            // manager, nothing changes.
            if (hideWindowManager != null && hideWindowManager.IsCoreWindowExist() != 0)
            {
                Array allWindows = hideWindowManager.GetNBCoreWindowExistNameProgressList() as Array;
                if (allWindows == null)
                {
                    return;
                }

                int count = allWindows.Length;

                if (allWindows.Length > 0)
                {
                    for (int i = 0; i < PlanListCollection.Count; i++)
                    {
                        PlanListItemViewModel viewModel = PlanListCollection[i];
                        for (int j = 0; j < count; j++)
                        {
                            // Each entry is expected to read as five '?'-separated fields: job
                            // name first, progress second and status fifth. For example,
                            // "PlanA?40?a?b?s" gives PlanA a progress of 40. Entries with another
                            // field count are ignored.
                            string job = allWindows.GetValue(j).ToString();
                            string[] name_value = job.Split(new char[] { '?' });
                            if (name_value.Length == 5 && name_value[0].Equals(viewModel.UIJobData.Name))
                            {
                                // int.Parse throws on a non-numeric field. The exception reaches
                                // the refresh's catch block, which keeps the previous list.
                                viewModel.JobProgress = int.Parse(name_value[1]);
                                JobStatus status = (JobStatus)int.Parse(name_value[4]);
                                // A paused status is shown as paused. Any other status shows the
                                // row as started but stores the raw status on UIJobData.
                                if (status == JobStatus.eJobPaused)
                                {
                                    viewModel.JobExecutionStatus = status;
                                    viewModel.UIJobData.JobExecutionStatus = status;
                                }
                                else
                                {
                                    viewModel.JobExecutionStatus = JobStatus.eJobStarted;
                                    viewModel.UIJobData.JobExecutionStatus = status;
                                }

                                // Any plan matched by a running window is treated as enabled.
                                viewModel.UIJobData.JobEnableState = EnableState.Enabled;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tells every row that the Windows device set changed, then re-announces IsSupportSync.
        /// </summary>
        private void OnWindowsDeviceChanged()
        {
            if (null == PlanListCollection) return;
            bool lockTaken = false;
            // The collection is captured once, so Exit runs on the same object that Enter locked
            // even if PlanListCollection is replaced meanwhile.
            var lockedCollection = PlanListCollection;
            try
            {
                System.Threading.Monitor.Enter(lockedCollection, ref lockTaken);
                foreach (var item in PlanListCollection)
                {
                    item.RaiseDeviceChanged();
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockedCollection);
                }
            }

            OnPropertyChanged("IsSupportSync");
        }

        /// <summary>
        /// Applies one job status event to the rows whose job name matches. Restore jobs are
        /// ignored. Merge jobs only update MergeJobStatus. For other jobs, the matching rows get
        /// the new status, and a halted status also stores the event's progress.
        /// </summary>
        private void Refresh(JobStatusChangedEventArgs e)
        {
            if (null == e || null == PlanListCollection)
                return;
            if (UIJobData.IsRestoreJob(e.JobType))
                return;

            // Event names may belong to sub-jobs. The owner name is what the rows are matched on.
            string jobName = UIJobData.ParseOwnerJobName(e.JobName, e.JobType);
            bool toggleBackground = true;
            var plans = PlanListCollection.Where(planListItemViewModel => planListItemViewModel.UIJobData.Name == jobName);

            if (null != plans && null != plans.FirstOrDefault())
            {
                foreach (PlanListItemViewModel planListItemViewModel in plans)
                {
                    if (UIJobData.IsMergeJob(e.JobType))
                    {
                        planListItemViewModel.MergeJobStatus = e.JobStatus;
                    }
                    else
                    {
                        // This shading alternates only among the matched rows. ReOrderPlanList at
                        // the end reshades the whole list anyway.
                        planListItemViewModel.ShowBackground = toggleBackground ? CellColor.Shader : CellColor.NoColor;
                        toggleBackground = toggleBackground ? false : true;

                        planListItemViewModel.JobExecutionStatus = e.JobStatus;
                        planListItemViewModel.UIJobData.JobExecutionStatus = e.JobStatus;

                        if (planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobHalted)
                        {
                            planListItemViewModel.UIJobData.LastHaltedProgress = e.ProgressValue;
                        }
                    }

                    // Re-reads the job data by JobGuid from the sync list, skipping backup-list
                    // entries. If none matches, UIJobData becomes null and ReOrderPlanList drops
                    // that row.
                    planListItemViewModel.UIJobData =
                        DataManager.Instance.SyncJobList.FirstOrDefault(syncData =>
                            !syncData.IsBackupList && 
                            syncData.JobGuid == planListItemViewModel.UIJobData.JobGuid);
                    try
                    {
                        if (null != planListItemViewModel.UIJobData)
                        {
                            string jobID = planListItemViewModel.UIJobData.JobGuid;
                            // The job id is copied to a local before the backup list is filtered.
                            planListItemViewModel.BackUpDataList = new ObservableCollection<UIJobData>(
                                DataManager.Instance.BackUpList.Where(backupData => backupData.IsBackupList && backupData.JobGuid == jobID));
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Utilities.Log.Loger.WriteLine("SyncPageViewModel.Refresh ex:{0}", ex.ToString());
                    }
                }
            }
            // Reassigning through the setter re-sorts the rows, reshades them and raises the
            // list-related notifications.
            PlanListCollection = ReOrderPlanList(PlanListCollection);

        } 

        /// <summary>
        /// Applies a progress event to matching rows on the dispatcher. Restore jobs and a null
        /// list are ignored before anything is queued.
        /// </summary>
        private void OnJobProgressChangedEvent(object sender, JobProgressChangedEventArgs e)
        {
            if (null == PlanListCollection)
                return;
            if (UIJobData.IsRestoreJob(e.JobType))
                return;

            string jobName = UIJobData.ParseOwnerJobName(e.JobName, e.JobType);

            // Queued with BeginInvoke, so the rows are updated later on the dispatcher's thread,
            // not inside the event call.
            invoke(delegate()
            {
                var plans = PlanListCollection.Where(planListItemViewModel => null != planListItemViewModel.UIJobData && planListItemViewModel.UIJobData.Name == jobName);
                if (null != plans && plans.Count() > 0)
                {
                    // Iterates a snapshot, so changes to the row list during the loop do not
                    // disturb the enumeration.
                    foreach (PlanListItemViewModel planListItemViewModel in plans.ToList())
                    {
                        if (null != planListItemViewModel)
                        {
                            if (UIJobData.IsMergeJob(e.JobType))
                            {
                                planListItemViewModel.MergeJobStatus = JobStatus.eJobStarted;
                            }
                            else
                            {
                                planListItemViewModel.IsProgressBarPanelVisible = System.Windows.Visibility.Visible;
                                // A paused job only gets its progress panel shown. Its progress
                                // value and status stay as they are.
                                if (planListItemViewModel.UIJobData.JobExecutionStatus != JobStatus.eJobPaused)
                                {
                                    planListItemViewModel.JobProgress = e.ProgressPreviousValue;

                                    // A previous-progress value of exactly 100 marks the job
                                    // completed. Any other value, such as 99, marks it started.
                                    if (e.ProgressPreviousValue.Equals(100))
                                    {
                                        planListItemViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobCompleted;
                                        planListItemViewModel.JobExecutionStatus = JobStatus.eJobCompleted;
                                    }
                                    else
                                    {
                                        planListItemViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobStarted;
                                        planListItemViewModel.JobExecutionStatus = JobStatus.eJobStarted;
                                    }
                                }
                            }
                        }
                    }

                }
            });
        }

        /// <summary>
        /// Posts the action and returns at once without waiting for it to run.
        /// </summary>
        private void invoke(Action a)
        {
            this.Dispatcher.BeginInvoke(a);
        }

        /// <summary>
        /// True for the four end states: canceled, completed, failed and partially completed.
        /// </summary>
        private bool backupFinished(JobStatus status)
        {
            return status == JobStatus.eJobCanceled || status == JobStatus.eJobCompleted || status == JobStatus.eJobFailed || status == JobStatus.eJobPartialCompleted;
        }

        /// <summary>
        /// Handles a job status change directly on the calling thread. It acts only when the first
        /// row matching the owner job name is flagged as a sync job of this product and is not
        /// disabled.
        /// </summary>
        private void OnJobStatusChangedEvent(object sender, JobStatusChangedEventArgs e)
        {
            if (UIJobData.IsRestoreJob(e.JobType))
                return;
            string jobName = UIJobData.ParseOwnerJobName(e.JobName, e.JobType);
            var plans = PlanListCollection.Where(planListItemViewModel => null != planListItemViewModel.UIJobData && planListItemViewModel.UIJobData.Name == jobName);
            if (null != plans && plans.Count() > 0 &&
                plans.FirstOrDefault().UIJobData.IsDalvetiaSync &&
                plans.FirstOrDefault().UIJobData.JobEnableState != EnableState.Disabled)
            {
                #region Notification
                // The notification object is built from the event's status, job type, backup type
                // and file path.
                var notify = new NotifyUpdating(e.JobStatus, e.JobType, e.BackupTyp, e.FilePath);
                #endregion
                // Rows are updated first, then the sync task status is refreshed.
                Refresh(e);
                SyncTask.Instance.RefreshStatus();

                // The sync-rated flag is set and saved only when neither rating flag is already
                // set. Later events then skip this save.
                if (null != SettingsViewModel.Instance.FeturesSettings
                    && false == SettingsViewModel.Instance.FeturesSettings.IsRated
                    && false == SettingsViewModel.Instance.FeturesSettings.SmartcopyRated)
                {
                    SettingsViewModel.Instance.FeturesSettings.SmartcopyRated = true;
                    SettingsViewModel.Instance.Save();
                }
            }
        }

        private void checkDisconnectDevice()
        {
            // Recomputes the target after a device change. The private setter also renews
            // CopyNowDescription.
            DefaultPartitionData = GetDefaultTarget();
        }

        /// <summary>
        /// Chooses a target partition among connected, visible, product devices, excluding cloud
        /// drives, and considers only volumes without an existing sync plan. The largest free space
        /// wins, except that a default NAS device wins at once. For example, with non-default
        /// device A holding E: at 50 GB free and F: at 80 GB, and default device B holding G: at 30
        /// GB, F: is kept and the scan stops at B because a result exists.
        /// </summary>
        private PartitionData GetDefaultTarget()
        {
            PartitionData partitionData = null;
            foreach (var device in DeviceManager.SyncDeviceListView)
            {
                if (null != device
                    && device.IsConnecting
                    && false == device.IsHidden
                    && device.IsDalvetiaDevice
                    && device.DeviceType != DeviceType.eDalvetiaCloud //Exclude drive for cloud
                    )
                {
                    // NAS device
                    if (device.DeviceType == DeviceType.eDalvetiaNas)
                    {
                        // A NAS without stored info, map paths or an existing public drive is
                        // skipped entirely, including its partition list below.
                        NasDeviceInfo nas = NasInfoHelper.GetNasByID(device.UniqueId);
                        if(nas == null)
                        {
                            continue;
                        }

                        List<NasMapPath> mapPaths = nas.MapPaths;
                        if (mapPaths == null)
                        {
                            continue;
                        }

                        // Check public path
                        NasMapPath mapPath = mapPaths.FirstOrDefault(o => o.PathType == NasPathType.Public);
                        if (mapPath == null || !Directory.Exists(mapPath.DriverLetter)) {
                            continue;
                        }

                        // The mapped drive gets a trailing backslash to form a root path; for
                        // example, Z: becomes Z:\.
                        string rootpath = mapPath.DriverLetter + "\\";
                        PartitionData part = new PartitionData(rootpath);
                        part.DeviceType = device.DeviceType;
                        part.DeviceUniqueId = device.UniqueId;
                        part.ProductLabel = device.ProductLabel;
                        part.SerialNumber = device.SerialNumber;
                        part.ProductID = device.ProductID;
                        // The volume serial number is what existing plans are compared against.
                        part.VolumeSerialNumber = Utilities.UtilityFunctions.GetVolumeSerialNumber(rootpath);

                        if (!IsSyncPlanExistOnPatition(part.VolumeSerialNumber))
                        {
                            // A default NAS device takes its public share immediately and ends the
                            // scan.
                            if (device.IsDefault)
                            {
                                partitionData = part;
                                break;
                            }
                            if (null == partitionData || part.FreeSpace > partitionData.FreeSpace)
                            {
                                partitionData = part;
                            }
                        }
                    }

                    // Every device that passes the filter reaches this loop, NAS devices included.
                    // Empty root paths are skipped.
                    var partitions = device.PartitionsRootPath;
                    if (null != partitions) {
                        foreach (var rootpath in partitions) {
                            if (!String.IsNullOrEmpty(rootpath)) 
                            {
                                PartitionData part = new PartitionData(rootpath);
                                part.DeviceType = device.DeviceType;
                                part.DeviceUniqueId = device.UniqueId;
                                part.ProductLabel = device.ProductLabel;
                                part.ProductID = device.ProductID;
                                part.VolumeSerialNumber = Utilities.UtilityFunctions.GetVolumeSerialNumber(rootpath);

                                if (!IsSyncPlanExistOnPatition(part.VolumeSerialNumber)) {
                                    if (null == partitionData || part.FreeSpace > partitionData.FreeSpace) {
                                        partitionData = part;
                                    }
                                }
                            }
                        }
                        // If default device is found but have no path to save keep to find out other partition
                        if (device.IsDefault && null != partitionData) {
                            break;
                        }
                    }
                }
            }

            return partitionData;
        }

        /// <summary>
        /// Reports whether any sync job's first target path is on this volume. Only the first path
        /// of each job's first target list is compared. A volume serial of -1 never matches, and an
        /// empty or missing job list gives false.
        /// </summary>
        private bool IsSyncPlanExistOnPatition(long patitionVolumeNumber)
        {
            long volumeSN = -1;
            if (DataManager.Instance.SyncJobList == null || DataManager.Instance.SyncJobList.Count <= 0)
            {
                return false;
            }

            foreach (var syncJobData in DataManager.Instance.SyncJobList)
            {
                if (syncJobData.TargetPaths == null || syncJobData.TargetPaths.Count == 0
                    || syncJobData.TargetPaths[0].Paths == null || syncJobData.TargetPaths[0].Paths.Count == 0)
                {
                    continue;
                }
                // For example, a job whose first target has VolumeSN 12345 matches a partition
                // with serial 12345.
                var planVolumeSN = syncJobData.TargetPaths[0].Paths[0].VolumeSN;
                if (planVolumeSN == patitionVolumeNumber && patitionVolumeNumber != volumeSN)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The help page that this page opens, a fixed file name.
        /// </summary>
        public string UserManualName
        {
            get
            {
                return "toc.html";
            }
        }
        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            // Device event subscriptions start when the page becomes a navigation step; Close
            // takes both off.
            MainWindow.DeviceChanged += OnWindowsDeviceChanged;
            DeviceManager.DeviceListChanged += DeviceManager_DeviceListChanged;

            return ResultCode.OK;
        }

        /// <summary>
        /// Re-announces IsSupportSync and then recomputes the default target. Which devices were
        /// added or removed is not used.
        /// </summary>
        private void DeviceManager_DeviceListChanged(bool bAdd, System.Collections.Generic.List<string> uniqueIds)
        {
            OnPropertyChanged("IsSupportSync");
            checkDisconnectDevice();
        }

        /// <summary>
        /// Rebuilds the plan list every time the page is loaded, whether or not it is the first
        /// load.
        /// </summary>
        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            object initialState = stepMyself.UserData;

            RefreshPlanListCollectionManually(null);
            return ResultCode.OK;
        }

        /// <summary>
        /// Nothing needs saving on leave, so it always reports OK.
        /// </summary>
        public ResultCode SaveData(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        /// <summary>
        /// Leaving the page needs no checks, so it always reports OK.
        /// </summary>
        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            return ResultCode.OK;
        }

        public ResultCode Close(INavigationStep stepMyself)
        {
            MainWindow.DeviceChanged -= OnWindowsDeviceChanged;
            DeviceManager.DeviceListChanged -= DeviceManager_DeviceListChanged;
            return ResultCode.OK;
        }
    }

}
