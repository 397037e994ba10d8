/*
 * Runs the restore step where the user picks a backup plan, and a search that finds backup
 * catalogs (.nbi files) on connected drives and cloud accounts. LoadData builds this step's own
 * filtered copy of the plan list and checks one plan. SaveData and LeaveTo hand the first checked
 * plan to the step's RestoreFilesArgs. OnFindBackups books one order per partition on an order
 * factory. Each order calls FindBackups, which loads each catalog through BrowseFile and adds it
 * on the dispatcher thread, either to a matching plan or to a new virtual plan. IsFindingBackups
 * is shared state: workers poll it to stop, and turning it off makes every plan restorable again.
 */
using BackItUp.Common;
using NBEngineLib;
using Newtonsoft.Json.Linq;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.Navigation;
using Ellemex.BackItUp.Threads;
using Ellemex.BackItUp.ViewModels;
using Dalvetia.Dashboard.DateModel;
using Dalvetia.Dashboard.Devices;
using Dalvetia.Dashboard.Restore;
using Dalvetia.Dashboard.Sync;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Utilities.Log;
using static BackItUp.App;
using Screen = System.Windows.Forms.Screen;
using Dalvetia.Dashboard.DependencyInjection;
using Utilities;

namespace Dalvetia.Dashboard {
    /// <summary>
    /// Serves as the controller for both the navigation bar and the navigation step. Preprocessor
    /// must run before Close, because Preprocessor subscribes to DeviceChanged and Close
    /// unsubscribes; a second Preprocessor without a Close adds the handler twice.
    /// </summary>
    class SelectPlanPageViewModel : ViewModelBase, ISelectPlanPageModel, INavigationBarController, INavigationStepController
    {
        /// <summary>
        /// True only while CancelAllOrders is running, so CanFindBackups reports false and the find
        /// command cannot start a new search in the middle of a cancel.
        /// </summary>
        private bool _isCancellingFinding;
        /// <summary>
        /// Counts the find orders that have not completed yet, under lock(this). OnFindBackups sets
        /// it to the partition count, and OnFindBackupCompleted counts it down. Both cancel paths
        /// reset it to zero.
        /// </summary>
        private int _orderCountUnCompleted;
        // Cloud searches share one cache folder, so they run one at a time.
        private readonly object _cloudCacheLock = new object();
        /// <summary>
        /// Set to true by LoadData and to false by SaveData. Close logs a cancel event only while
        /// it is still true, so leaving the step without saving counts as a cancel.
        /// </summary>
        private bool bCancel = true;
        
        public string SelectedJobGuid
        {
            // Null when no plan is checked or the checked plan has no job data.
            get
            {
                return CurrentSelectedPlan?.UIJobData?.JobGuid;
            }
        }

        public string Title
        {
            get
            {
                // The title follows IsValidData. Any code that changes the checked plan or
                // CanRestore must raise "Title" as well as "IsValidData".
                return UtilityFunctions.LoadString(IsValidData ? "IDS_NAVI_RESTORE_PLAN" : "IDS_SELECT_PLAN_DEFAULT_TITLE");
            }
        }

        public string ToolTipString
        {
            get
            {
                // Puts the checked plan's job description into the resource format string, or
                // returns null when there is nothing to describe.
                return CurrentSelectedPlan?.UIJobData != null ? string.Format(UtilityFunctions.LoadString("IDS_NAVI_RESTORE_PLAN_DESC"), CurrentSelectedPlan.UIJobData.JobDescription) : null;
            }
        }

        public bool IsValidData
        {
            // Needs a checked plan whose CanRestore is true. During a search every plan has
            // CanRestore false, so this is false until the search ends.
            get
            {
                var currentPLan = CurrentSelectedPlan;
                return currentPLan != null && currentPLan.CanRestore;
            }
        }

        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            MainWindow.DeviceChanged += MainWindow_DeviceChanged;
            return ResultCode.OK;
        }

        /// <summary>
        /// Always resets the cancel flag and records this step's URI as the current restore page.
        /// The plan list is rebuilt only when isFirst is true, so a plan the user checked survives
        /// later visits to the step.
        /// </summary>
        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            bCancel = true;
            MainWindowViewModel.Instance.currentRestorePage = stepMyself.SourceUri;
            if (isFirst)
            {
                // Hidden plans and online plans of the eEllemex cloud type are left out. The step
                // works on its own copy of the list, so inserting or removing virtual plans does
                // not change BackupPageViewModel's list.
                PlanListCollection = BackupPageViewModel.Instance.PlanList == null ? null : new ObservableCollection<PlanListItemViewModel>(BackupPageViewModel.Instance.PlanList.Where(Item => (false == Item.IsHidden) && !((Item.UIJobData.MediumType == NBEngineLib.Medium_Type.eOnlineStorage) && (Item.UIJobData.CloudType == NBEngineLib.Cloud_Type.eEllemex))));
                if (null != PlanListCollection)
                {
                    foreach (var item in PlanListCollection)
                    {
                        // Clears any CanRestore=false left over from an earlier search, so every
                        // plan in the new copy can be selected.
                        item.CanRestore = true;
                    }
                    
                    // This is a lazy query. It is evaluated again after the loop below changes
                    // IsChecked, so it always reflects the current check marks.
                    IEnumerable<PlanListItemViewModel> checkedItems = PlanListCollection.Where(item => item.IsChecked == true);
                    if (null != checkedItems)
                    {
                        foreach (var item in checkedItems)
                        {
                            // Because every item was just made restorable, plans that were already
                            // checked stay checked.
                            item.IsChecked = item.CanRestore;
                        }
                    }

                    checkedItems = checkedItems.Where(item => item.IsChecked == true);
                    // With nothing checked, the first restorable plan is checked by default. For
                    // example, with three plans and none checked, the first one becomes the
                    // current plan.
                    if (null == checkedItems || checkedItems.Count() <= 0)
                    {
                        var validItems = PlanListCollection.Where(item => item.CanRestore);
                        if (null != validItems && validItems.Count() > 0)
                        {
                            validItems.ElementAt(0).IsChecked = true;
                        }
                    }
                }
                // PlanListCollection has a private setter that raises no notification, so the
                // change is announced here after the list is replaced.
                OnPropertyChanged("PlanListCollection");
                OnPropertyChanged("IsValidData");
                OnPropertyChanged("Title");
                OnPropertyChanged("ToolTipString");
            }

            return ResultCode.OK;
        }

        /// <summary>
        /// Clears the cancel flag first, so the Close that follows does not log a cancel. It throws
        /// when UserData is not a RestoreFilesArgs, and returns Failed when no plan is checked.
        /// </summary>
        public ResultCode SaveData(INavigationStep stepMyself)
        {
            bCancel = false;
            // The start event is logged only when this step is the page that LoadData recorded as
            // the current restore page.
            if (0 == string.Compare(stepMyself.SourceUri, MainWindowViewModel.Instance.currentRestorePage))
            {
                AnalyticsHelper.TrackEvent("Restore", AnalyticsAction.Start, "Plans", "Restore", "0");
            }
            
            RestoreFilesArgs restoreArgs = stepMyself.UserData as RestoreFilesArgs;
            if (null == restoreArgs)
            {
                throw new ArgumentNullException("Please check codes, RestoreFilesArgs should not be null.");
            }
            restoreArgs.Plan = CurrentSelectedPlan;
            if (null == restoreArgs.Plan)
            {
                return ResultCode.Failed;
            }
            return ResultCode.OK;
        }

        /// <summary>
        /// Unlike SaveData, this writes the current plan even when it is null and never fails, so
        /// moving away keeps whatever selection exists.
        /// </summary>
        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            RestoreFilesArgs restoreArgs = stepMyself.UserData as RestoreFilesArgs;
            if (null == restoreArgs)
            {
                throw new ArgumentNullException("Please check codes, RestoreFilesArgs should not be null.");
            }
            restoreArgs.Plan = CurrentSelectedPlan;
            return ResultCode.OK;
        }

        /// <summary>
        /// Tears down everything the step created. After Close the list is null and
        /// CurrentSelectedPlan returns null, so LoadData must run again with isFirst true before
        /// the step is usable.
        /// </summary>
        public ResultCode Close(INavigationStep stepMyself)
        {
            if (bCancel && 0 == string.Compare(stepMyself.SourceUri, MainWindowViewModel.Instance.currentRestorePage))
            {
                AnalyticsHelper.TrackEvent("Restore", AnalyticsAction.Cancel, "Plans", "Cancel", "0");
            }
            MainWindow.DeviceChanged -= MainWindow_DeviceChanged;
            if (null != _findBackupsOderFactory)
            {
                if (null != OnlineService)
                {
                    // Sets the online service's cancel-download property first, so a cloud
                    // download in progress stops before the order processing is stopped.
                    OnlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_CANCEL_FILE_DOWNLOAD, true);
                }
                // The factory is stopped, disposed and set to null, so the next OnFindBackups
                // creates a new one.
                _findBackupsOderFactory.StopOrderProcessing();
                (_findBackupsOderFactory as IDisposable)?.Dispose();
                _findBackupsOderFactory = null;
            }
            if (null != PlanListCollection)
            {
                PlanListCollection.Clear();
                PlanListCollection = null;
            }
            
            return ResultCode.OK;
        }

        /// <summary>
        /// Holds this step's own copy of the plans. TryAddBackupData inserts virtual plans found by
        /// a search at index 0, and RemoveVirtualPlans takes them out again.
        /// </summary>
        public ObservableCollection<PlanListItemViewModel> PlanListCollection { get; private set; }

        /// <summary>
        /// Returns the first checked plan in list order. When several plans are checked, only the
        /// first one is used. It returns null when nothing is checked or the list is null.
        /// </summary>
        public PlanListItemViewModel CurrentSelectedPlan
        {
            get
            {
                if (null == PlanListCollection)
                {
                    return null;
                }
                IEnumerable<PlanListItemViewModel> results = from planListItemViewModel in PlanListCollection
                                                             where planListItemViewModel.IsChecked == true
                                                             select planListItemViewModel;
                if (null != results && results.Count() > 0)
                {
                    return results.ElementAt(0);
                }

                return null;
            }
        }

        public ICommand SelectedPlanCommand
        {
            get
            {
                // A new command object is created on each read. It can run only when its parameter
                // is a PlanListItemViewModel whose CanRestore is true.
                return new DelegateCommand<object>(OnSelectedPlan, CanSelectedPlan);
            }
        }

        private string _findBackupsDescription;

        public string FindBackupsDescription
        {
            get
            {
                return _findBackupsDescription;
            }
            set
            {
                // The path is shortened with PathEllipsis(120) before it is stored.
                // FindBackupsFromHDD sets this from order threads while holding lock(this).
                _findBackupsDescription = value.PathEllipsis(120);
                OnPropertyChanged("FindBackupsDescription");
            }
        }

        /// <summary>
        /// One button both starts and stops the search, so its caption follows IsFindingBackups.
        /// </summary>
        public string FindBackupsTitle { get { return UtilityFunctions.LoadString(IsFindingBackups ? "IDS_STOP_FINDING_BACKUPS" : "IDS_FIND_BACKUPS"); } }
        private bool _isFindingBackups;
        public bool IsFindingBackups
        {
            get
            {
                return _isFindingBackups;
            }
            // Acts only on a real change. Order threads poll this flag and stop their loops once
            // it becomes false.
            set
            {
                if (_isFindingBackups != value)
                {
                    _isFindingBackups = value;
                    // Ending a search makes every plan selectable again. OnFindBackups set all
                    // plans to CanRestore false, and TryAddBackupData does the same for each plan
                    // it fills.
                    if (_isFindingBackups == false && null != PlanListCollection)
                    {
                        foreach (var item in PlanListCollection)
                        {
                            item.CanRestore = true;
                            item.RaisePropertyChanged("CanRestore");
                        }
                    }
                    OnPropertyChanged("PlanListCollection");
                    OnPropertyChanged("IsFindingBackups");
                    OnPropertyChanged("FindBackupsTitle");
                }
            }
        }

        /// <summary>
        /// Created the first time a search starts and reused by later searches until Close disposes
        /// it.
        /// </summary>
        private IOrderProcessingFactory _findBackupsOderFactory;
        
        public int pageIndex;
        public ICommand FindBackupsCommand { get { return new DelegateCommand(OnFindBackups, CanFindBackups); } }

        public SelectPlanPageViewModel()
        {
        }

        /// <summary>
        /// The checked state has already changed through the binding, so this method only re-raises
        /// the properties that depend on it and passes the new plan's job GUID to
        /// RestorePlanHelper.
        /// </summary>
        private void OnSelectedPlan(object parameter)
        {
            OnPropertyChanged("IsValidData");
            OnPropertyChanged("Title");
            OnPropertyChanged("ToolTipString");
            if (null != CurrentSelectedPlan)
            {
                RestorePlanHelper.SelectNewPlan(CurrentSelectedPlan.UIJobData.JobGuid);
            }
        }

        private bool CanSelectedPlan(object parameter)
        {
            PlanListItemViewModel item = parameter as PlanListItemViewModel;
            return item != null ? item.CanRestore : false;
        }

        /// <summary>
        /// Follows the same steps as the stop branch of OnFindBackups. Clearing IsFindingBackups
        /// first makes the worker loops break at their next check and makes later order completions
        /// return early. Download cancel and CancelAllOrders then run while _isCancellingFinding
        /// keeps the find command disabled.
        /// </summary>
        public void CancelFindBackup()
        {
            lock (this)
            {
                _orderCountUnCompleted = 0;
            }
            if (IsFindingBackups)
            {
                IsFindingBackups = false;
                if (null != OnlineService)
                {
                    OnlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_CANCEL_FILE_DOWNLOAD, true);
                }
                _isCancellingFinding = true;
                if (null != _findBackupsOderFactory)
                {
                    _findBackupsOderFactory.CancelAllOrders();
                }
                _isCancellingFinding = false;
            }
        }

        /// <summary>
        /// Deletes the .nbi files at the top level of the cache folder, so catalogs from an earlier
        /// cloud search are not loaded again. It stops early when the search is stopped. Any
        /// exception, such as a null or missing cachePath, is logged and swallowed, and the caller
        /// goes on.
        /// </summary>
        private void RemoveTempFiles(string cachePath)
        {
            // Remove *.NBI backup info files
            try
            {
                DirectoryInfo parentDir = new DirectoryInfo(cachePath);
                IEnumerable<FileInfo> results = parentDir.EnumerateFiles("*.nbi");
                if (null == results)
                {
                    throw new OperationCanceledException("No on-line service available.");
                }
                foreach (var item in results)
                {
                    if (false == IsFindingBackups)
                    {
                        break;
                    }
                    if (null != item && item.Exists)
                    {
                        String strFilePath = System.IO.Path.Combine(item.DirectoryName, item.Name);
                        System.IO.File.Delete(strFilePath);
                    }
                }
                
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Collects one PartitionData for each non-empty partition root of every connected, visible
        /// Dalvetia device. A local partition is included only when its product folder exists.
        /// Cloud devices are always included and get a volume serial number of 0.
        /// </summary>
        private Collection<PartitionData> GetAllDASPartitions()
        {
            Collection<PartitionData> allPartitions = new Collection<PartitionData>();
            foreach (var device in DeviceManager.DeviceListView)
            {
                if (device != null && device.IsConnecting && !device.IsHidden && device.IsDalvetiaDevice)
                {
                    var rootPaths = device.PartitionsRootPath;
                    if (null != rootPaths)
                    {
                        foreach (var item in rootPaths)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                // This assumes each partition root ends with a separator. For
                                // example, "E:\" gives "E:\Dalvetia Dashboard 2.0".
                                var rootPath = item + "Dalvetia Dashboard 2.0";
                                // A cloud device has no local folder to test, so its entry is kept
                                // without the Directory.Exists check.
                                if (device.DeviceType == DeviceType.eDalvetiaCloud || System.IO.Directory.Exists(rootPath))
                                {
                                    PartitionData partitionData = new PartitionData()
                                    {
                                        RootPath = rootPath,
                                        DeviceType = device.DeviceType,
                                        DeviceUniqueId = device.UniqueId,
                                        ProductLabel = device.ProductLabel,
                                        ProductID = device.ProductID,
                                        Image = device.MiddleImage,
                                        VolumeSerialNumber = device.DeviceType == DeviceType.eDalvetiaCloud ? 0 : UtilityFunctions.GetVolumeSerialNumber(rootPath)
                                    };
                                    allPartitions.Add(partitionData);
                                }
                            }
                        }
                    }
                }
            }

            return allPartitions;
        }
       
        /// <summary>
        /// Toggles the search. A null PlanListCollection throws on the first loop, and the handler
        /// below catches it, so nothing starts.
        /// </summary>
        private void OnFindBackups()
        {
            Loger.WriteLine("*Search plan* OnFindBackups start");
            try
            {
                foreach (var item in PlanListCollection)
                {
                    // Plans cannot be selected while a search runs. In the stop branch, setting
                    // IsFindingBackups to false right after this makes them selectable again.
                    item.CanRestore = false;
                }
                lock (this)
                {
                    _orderCountUnCompleted = 0;
                }
                if (IsFindingBackups)
                {
                    Loger.WriteLine("*Search plan* OnFindBackups IsFindingBackups is true");
                    IsFindingBackups = false;
                    if (null != OnlineService)
                    {
                        Loger.WriteLine("*Search plan* OnFindBackups Cancel online file download");
                        OnlineService.SetProperty(NB_ONLINE_SERVICE_PROPERTY_TYPE.NB_ONLINE_SERVICE_PROPERTY_CANCEL_FILE_DOWNLOAD, true);
                    }
                    _isCancellingFinding = true;
                    if (null != _findBackupsOderFactory)
                    {
                        Loger.WriteLine("*Search plan* OnFindBackups CancelAllOrders");
                        _findBackupsOderFactory.CancelAllOrders();
                    }
                    _isCancellingFinding = false;
                }
                else
                {
                    Loger.WriteLine("*Search plan* OnFindBackups GA");
                    AnalyticsHelper.TrackEvent("Restore", AnalyticsAction.Start, "Plans", "Search for backups", "0");
                    Loger.WriteLine("*Search plan* OnFindBackups RemoveVirtualPlans");
                    // Virtual plans from an earlier search are dropped first, so repeated searches
                    // do not pile up duplicate entries.
                    RemoveVirtualPlans();
                    Loger.WriteLine("*Search plan* OnFindBackups GetAllDASPartitions");
                    Collection<PartitionData> allPartitions = GetAllDASPartitions();
                    if (null != allPartitions && allPartitions.Count > 0)
                    {
                        Loger.WriteLine("*Search plan* OnFindBackups partitions");
                        IsFindingBackups = true;
                        // Every order is counted before any is booked, so an order that finishes
                        // early cannot bring the counter to zero while others are still booked.
                        lock (this)
                        {
                            _orderCountUnCompleted = allPartitions.Count;
                        }

                        if (null == _findBackupsOderFactory)
                        {
                            Loger.WriteLine("*Search plan* OnFindBackups  new OrderProcessingFactory");
                            // The second argument is the partition count capped at 3; for example,
                            // five partitions give 3 and two partitions give 2.
                            _findBackupsOderFactory = new OrderProcessingFactory(-1, Math.Min(allPartitions.Count, 3));
                            Loger.WriteLine("*Search plan* OnFindBackups StartOrderProcessing");
                            _findBackupsOderFactory.StartOrderProcessing();
                        }
                        foreach (var partitionData in allPartitions)
                        {
                            Loger.WriteLine("*Search plan* OnFindBackups new PipelineOrder");
                            // Each partition gets its own order with a single item that calls
                            // FindBackups with that partition's data. Every order's Completed
                            // event feeds the shared counter.
                            PipelineOrder order = new PipelineOrder("Find backups")
                            {
                                OrderItems = new Collection<IOrderItem>()
                            };
                            Loger.WriteLine("*Search plan* OnFindBackups order.Completed += OnFindBackupCompleted");
                            order.Completed += OnFindBackupCompleted;
                            order.OrderItems.Add(new OrderItem(FindBackups, partitionData));
                            // Orders were counted before booking, and OnFindBackupCompleted
                            // counts them down to zero.
                            _findBackupsOderFactory.BookAnOrder(order);
                        }
                    }
                    else
                    {
                        Loger.WriteLine("*Search plan* OnFindBackups GetAllDASPartitions no partition");
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("*Search plan* OnFindBackups exception: " + ex.Message);
            }
        }

        private bool CanFindBackups()
        {
            return !_isCancellingFinding;
        }

        /// <summary>
        /// Runs once for each booked order. Cloud partitions are sent to a provider by ProductID:
        /// Dropbox and OneDrive are matched against resource strings, and Google Drive against a
        /// literal string. A cloud product that matches none of these does nothing. Only a missing
        /// parameter escapes as an exception; every other exception is logged and swallowed.
        /// </summary>
        private BackItUp.Common.BackItUpResult FindBackups(object parameter)
        {
            Loger.WriteLine("*Search plan* FindBackups start");
            PartitionData partitionData = parameter as PartitionData;
            if (null == partitionData)
            {
                Loger.WriteLine("*Search plan* FindBackups parameter null");
                throw new ArgumentNullException();
            }
            try
            {
                if (partitionData.DeviceType == DeviceType.eDalvetiaCloud)
                {
                    Loger.WriteLine("*Search plan* FindBackups partitionData.DeviceType == DeviceType.eDalvetiaCloud");
                    lock (_cloudCacheLock)
                    {
                        if (partitionData.ProductID == UtilityFunctions.LoadString("IDS_DROPBOX"))
                        {
                            Loger.WriteLine("*Search plan* find dropbox");
                            FindBackupsFromDropbox();
                        }
                        else if (partitionData.ProductID == UtilityFunctions.LoadString("IDS_ONEDRIVE"))
                        {
                            Loger.WriteLine("*Search plan* find onedrive");
                            FindBackupsFromOneDrive();
                        }
                        else if (partitionData.ProductID == "Google Drive")
                        {
                            Loger.WriteLine("*Search plan* find googledrive");
                            FindBackupsFromGoogleDrive();
                        }
                    }
                }
                else
                {
                    Loger.WriteLine("*Search plan* FindBackups FindBackupsFromHDD");
                    // Every non-cloud partition is searched on disk, with no lock, so several
                    // drives can be scanned at the same time.
                    FindBackupsFromHDD(partitionData);
                }
            }
            catch (OperationCanceledException exception)
            {
                Loger.WriteLine(exception.Message);
            }
            catch (DirectoryNotFoundException exception)
            {
                Loger.WriteLine(exception.Message);
            }
            catch (SecurityException exception)
            {
                Loger.WriteLine(exception.Message);
            }
            catch (PathTooLongException exception)
            {
                Loger.WriteLine(exception.Message);
            }
            catch (Exception exception)
            {
                Loger.WriteLine(exception.Message);
            }

            // Returns null whether or not the search found anything.
            return null;
        }

        public NBEngineLib.OnlineService OnlineService
        {
            // Null when the main window's service is not an NBEngineLib.OnlineService. Every
            // caller checks for null before setting the cancel property.
            get { return MainWindowViewModel.Instance.OnlineService as NBEngineLib.OnlineService; }
        }

        public WebAccessLoginHelper DropboxClient
        {
            get
            {
                return MainWindowViewModel.Instance.DropboxObject;
            }
        }

        public WebAccessLoginHelper OneDriveClient
        {
            get
            {
                return MainWindowViewModel.Instance.OneDriveObject;
            }
        }
        public WebAccessLoginHelper GoogleDriveClient
        {
            get
            {
                return MainWindowViewModel.Instance.GoogleDriveObject;
            }
        }

        /// <summary>
        /// Checks the login first, then clears old catalogs from the cache and downloads every file
        /// under /Catalog/ into the cache. Each downloaded file goes to BrowseFile with no
        /// partition. It returns false only when the client is not authorized or the search stopped
        /// during cleanup.
        /// </summary>
        private bool FindBackupsFromDropbox()
        {
            if (null == DropboxClient || false == DropboxClient.WebAccessBase.IsAuthorized(false))
            {
                Loger.WriteLine("Dropbox not login!");
                return false;
            }
            var cachePath = NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CACHEFILESPATH) as string;
            RemoveTempFiles(cachePath);
            // RemoveTempFiles can stop partway through when the search is cancelled, so the flag
            // is checked again before any download.
            if (false == IsFindingBackups)
            {
                return false;
            }
            // download remote files
            string remoteFolder = @"/Catalog/";
            List<string> files = DropboxClient.WebAccessBase.GetAllFilesInFolder(remoteFolder, "");
            foreach (string file in files)
            {
                if (false == IsFindingBackups)
                {
                    break;
                }
                if (!string.IsNullOrEmpty(file))
                {
                    var fromPath = file;
                    // Takes the part after the last '/'; for example, "/Catalog/plan.nbi" gives
                    // "plan.nbi". A name with no '/' gives the whole string, because LastIndexOf
                    // returns -1.
                    var fileName = file.Substring(file.LastIndexOf('/') + 1);
                    if (!IsPlainFileName(fileName))
                    {
                        Loger.WriteLine("Skip cloud file with invalid name:" + fromPath);
                        continue;
                    }
                    // The cache path and the file name are joined directly, so the preference
                    // value needs a trailing separator; for example, C:\Cache\ and plan.nbi give
                    // C:\Cache\plan.nbi.
                    var toPath = cachePath + fileName;
                    try
                    {
                        // A failed or throwing download skips only this file, so the rest of the
                        // listing is still tried.
                        bool isDownloadSucceed = DropboxClient.WebAccessBase.DownloadFile(fromPath, "", "", toPath);

                        if (!isDownloadSucceed)
                        {
                            Loger.WriteLine("Failed to download file from cloud:" + fromPath);
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine("Failed to download file from cloud:" + ex);
                        continue;
                    }

                    // Every listed file is downloaded, not only .nbi files. A file that does not
                    // load as job data is skipped inside BrowseFile, and the result is ignored
                    // here.
                    BrowseFile(null, toPath);
                }
            }

            return true;
        }

        /// <summary>
        /// Follows the same steps as the Dropbox search. Listing entries without a file id are
        /// skipped, and each download is addressed by its file id.
        /// </summary>
        private bool FindBackupsFromOneDrive()
        {
            if (null == OneDriveClient || false == OneDriveClient.WebAccessBase.IsAuthorized(false))
            {
                Loger.WriteLine("OneDrive not login!");
                return false;
            }
            var cachePath = NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CACHEFILESPATH) as string;
            RemoveTempFiles(cachePath);
            if (false == IsFindingBackups)
            {
                return false;
            }
            // download remote files
            string remoteFolder = @"/Catalog/";
            List<CloudFiles> filelist = OneDriveClient.WebAccessBase.GetAllFiles(remoteFolder, "");
            foreach (CloudFiles cloudfileitem in filelist)
            {
                if (false == IsFindingBackups)
                {
                    break;
                }
                if (!string.IsNullOrEmpty(cloudfileitem.fileId))
                {
                    var fileName = cloudfileitem.fileName;
                    if (!IsPlainFileName(fileName))
                    {
                        Loger.WriteLine("Skip cloud file with invalid name:" + fileName);
                        continue;
                    }
                    var toPath = cachePath + fileName;
                    try
                    {
                        bool isDownloadSucceed = OneDriveClient.WebAccessBase.DownloadFile(fileName, cloudfileitem.fileId, "", toPath);

                        if (!isDownloadSucceed)
                        {
                            Loger.WriteLine("Failed to download file from cloud:" + fileName);
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine("Failed to download file from cloud:" + ex);
                        continue;
                    }

                    BrowseFile(null, toPath);
                }
            }

            return true;
        }

        /// <summary>
        /// Follows the same steps as the Dropbox search. Listing entries without a file URL are
        /// skipped, and each download is addressed by its file URL.
        /// </summary>
        private bool FindBackupsFromGoogleDrive()
        {
            if (null == GoogleDriveClient || false == GoogleDriveClient.WebAccessBase.IsAuthorized(false))
            {
                Loger.WriteLine("GoogleDrive not login!");
                return false;
            }
            var cachePath = NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CACHEFILESPATH) as string;
            RemoveTempFiles(cachePath);
            if (false == IsFindingBackups)
            {
                return false;
            }
            // download remote files
            string remoteFolder = @"/Catalog/";
            List<CloudFiles> filelist = GoogleDriveClient.WebAccessBase.GetAllFiles(remoteFolder, "");
            foreach (CloudFiles cloudfileitem in filelist)
            {
                if (false == IsFindingBackups)
                {
                    break;
                }
                if (!string.IsNullOrEmpty(cloudfileitem.fileUrl))
                {
                    var fileName = cloudfileitem.fileName;
                    if (!IsPlainFileName(fileName))
                    {
                        Loger.WriteLine("Skip cloud file with invalid name:" + fileName);
                        continue;
                    }
                    var toPath = cachePath + fileName;
                    try
                    {
                        bool isDownloadSucceed = GoogleDriveClient.WebAccessBase.DownloadFile(fileName, cloudfileitem.fileUrl, "", toPath);

                        if (!isDownloadSucceed)
                        {
                            Loger.WriteLine("Failed to download file from cloud:" + fileName);
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine("Failed to download file from cloud:" + ex);
                        continue;
                    }

                    BrowseFile(null, toPath);
                }
            }

            return true;
        }

        /// <summary>
        /// Accepts only a single path segment. For example, "plan.nbi" passes, while "", "..",
        /// "a/b.nbi" and "a\b.nbi" fail, because separators are invalid file name characters. This
        /// keeps downloads inside the cache folder.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "." || name == "..")
            {
                return false;
            }
            return name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Throws for a null or cloud partition; FindBackups catches and logs this. It returns
        /// false when the root folder is missing or holds no .nbi file at any depth. Otherwise
        /// every catalog found goes to BrowseFile along with its partition.
        /// </summary>
        private bool FindBackupsFromHDD(PartitionData partitionData)
        {
            Loger.WriteLine("*Search plan* FindBackups FindBackupsFromHDD start");
            if (null == partitionData || partitionData.DeviceType == DeviceType.eDalvetiaCloud)
            {
                Loger.WriteLine("*Search plan* FindBackups FindBackupsFromHDD partition null or cloud");
                throw new ArgumentNullException("Wrong parameters.");
            }
            
            if (string.IsNullOrEmpty(partitionData.RootPath))
            {
                Loger.WriteLine("*Search plan* FindBackups partition rootpath null");
                return false;
            }
            Loger.WriteLine("*Search plan* FindBackups partition rootpath: " + partitionData.RootPath);
            if (false == Directory.Exists(partitionData.RootPath))
            {
                Loger.WriteLine("*Search plan* FindBackups partition rootpath not exist");
                return false;
            }
            Loger.WriteLine("*Search plan* FindBackups find nbi in root path");
            DirectoryInfo parentDir = new DirectoryInfo(partitionData.RootPath);
            IEnumerable<FileInfo> results = parentDir.EnumerateFiles("*.nbi", SearchOption.AllDirectories);
            if (null == results || results.Count() <= 0)
            {
                Loger.WriteLine("*Search plan* FindBackups no nbi found in root path");
                return false;
            }
            Loger.WriteLine("*Search plan* FindBackups nbi found");
            string files = NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
            foreach (var item in results)
            {
                if (null == item)
                {
                    Loger.WriteLine("*Search plan* FindBackups item = null");
                    continue;
                }
                Loger.WriteLine("*Search plan* FindBackups nbi: " + item.Name);
                // Checked before each file, so stopping the search ends the scan at the next
                // catalog.
                if (false == IsFindingBackups)
                {
                    break;
                }
                if (false == item.Exists)
                {
                    Loger.WriteLine("*Search plan* FindBackups nbi item not exist");
                    continue;
                }
                
                String strFilePath = Path.Combine(item.DirectoryName, item.Name);
                Loger.WriteLine("*Search plan* FindBackups nbi full path: " + strFilePath);
                {
                    // The UI shows the current catalog path. This uses the same lock(this) that
                    // guards the order counter.
                    lock (this)
                    {
                        FindBackupsDescription = strFilePath;
                    }
                }
                Loger.WriteLine("*Search plan* FindBackups BrowseFile file: " + strFilePath);
                BrowseFile(partitionData, strFilePath);
            }

            return true;
        }

        /// <summary>
        /// Loads one catalog and adds its backup to the plan list. It returns true only when the
        /// backup was added. An OperationCanceledException is the skip signal: it is logged and the
        /// method returns false. Other exceptions are logged and thrown again. In every case the
        /// finally block disposes any job data still held.
        /// </summary>
        private bool BrowseFile(PartitionData partitionData, string filePath)
        {
            Loger.WriteLine("*Search plan* BrowseFile start:" + filePath);
            if (string.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
            {
                Loger.WriteLine("*Search plan* BrowseFile file null or no exist");
                return false;
            }
            IJobData jobData = null;
            bool isAdded = false;
            try
            {
                Loger.WriteLine("*Search plan* BrowseFile load nbi");
                jobData = new NBEngineLib.JobData();
                NB_ERROR_CODE result = jobData.Load(READ_DATA_TYPES.READ_DATA_TYPES_JOB, filePath, false, false);
                if (NB_ERROR_CODE.EC_SUCCESS != result)
                {
                    Loger.WriteLine("*Search plan* BrowseFile load nbi failed");
                    throw new OperationCanceledException("Can't load file data." + filePath);
                }
                var jobGuid = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID) as string;
                var backupGuid = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_GUID) as string;
                // A catalog without both a job GUID and a backup GUID cannot be matched to a plan,
                // so it is skipped as bad data.
                if (string.IsNullOrEmpty(jobGuid) || string.IsNullOrEmpty(backupGuid))
                {
                    Loger.WriteLine("*Search plan* BrowseFile load nbi ok, but jobid or backupid null");
                    throw new OperationCanceledException("Bad backup data file." + filePath);
                }
                string logMsg = string.Format("*Search plan* BrowseFile load nbi ok, jobid:{0}, backupid:{1}", jobGuid, backupGuid);
                Loger.WriteLine(logMsg);
                PlanListItemViewModel planViewModel = null;
                // A catalog whose job GUID matches a listed plan adds its backup to that plan. An
                // unknown job GUID leaves planViewModel null, and TryAddBackupData then creates a
                // virtual plan.
                IEnumerable<PlanListItemViewModel> results = PlanListCollection == null ? null : PlanListCollection.Where(Item => Item.UIJobData != null && Item.UIJobData.JobGuid == jobGuid);
                if (null != results && results.Count() > 0)
                {
                    Loger.WriteLine("*Search plan* BrowseFile exist in planlist");
                    planViewModel = results.ElementAt(0);
                    var backupResults = planViewModel.BackUpDataList == null ? null : planViewModel.BackUpDataList.Where(Item => Item.BackupGuid == backupGuid);
                    // Duplicates are found by backup GUID. For example, a catalog that sits both
                    // on a drive and in the cache is added once; the later copy is skipped.
                    if (null != backupResults && backupResults.Count() > 0)
                    {
                        Loger.WriteLine("*Search plan* BrowseFile Backup data existed already");
                        throw new OperationCanceledException("Backup data existed already." + filePath);
                    }
                }

                // Only disk searches pass a partition. Cloud catalogs skip the target-path patch
                // and keep the paths stored in the job data.
                if (null != partitionData)
                {
                    Loger.WriteLine("*Search plan* BrowseFile Create backup target info");
                    var pathListItemWrapper = new PathListItemWrapper()
                    {
                        Paths = new List<PathItemWrapper>()
                    };

                    // The backup target becomes the folder that holds the catalog, built from the
                    // partition's device details.
                    var partitionInfo = new PathItemWrapper(partitionData)
                    {
                        Path = Path.GetDirectoryName(filePath)
                    };
                    pathListItemWrapper.Paths.Add(partitionInfo);
                    var pathListWrappers = new List<PathListItemWrapper>()
                    {
                        pathListItemWrapper
                    };

                    // Converts the wrapper list into the engine's collection. This temporary
                    // object is released right after SetCollection.
                    INBCollection pathListItemList = NBCollectionWrapper.ConvertAll(pathListWrappers, PathListItemWrapper.Converter);
                    if (null == pathListItemList)
                    {
                        Loger.WriteLine("*Search plan* BrowseFile NBCollectionWrapper.ConvertAll failed");
                        throw new OperationCanceledException("This backup data is invalid, ignore." + filePath);
                    }

                    string backupFilePath = jobData.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH) as string;
                    // These patch properties record where the backup was originally written and
                    // the folder where this catalog file was actually found. For example, an
                    // original path of X:\Backups\Plan and a found folder of E:\Dalvetia Dashboard
                    // 2.0\Plan let the job point at the drive it was found on.
                    jobData.SetPatchProperty(NB_BACKUP_PATCH_PROPERTY.NB_BACKUP_PATCH_PROPERTY_ISVALID, true);
                    jobData.SetPatchProperty(NB_BACKUP_PATCH_PROPERTY.NB_BACKUP_PATCH_PROPERTY_ORIGINALPATH, Path.GetDirectoryName(backupFilePath));
                    jobData.SetPatchProperty(NB_BACKUP_PATCH_PROPERTY.NB_BACKUP_PATCH_PROPERTY_AMENDINGPATH, partitionInfo.Path);
                    jobData.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGET_IPATHLISTITEM, pathListItemList);
                    
                    Loger.WriteLine("*Search plan* BrowseFile DisposeCOMObject");
                    UtilityFunctions.DisposeCOMObject(pathListItemList);
                    Loger.WriteLine("*Search plan* BrowseFile DisposeCOMObject ok");
                }
                else
                {
                    Loger.WriteLine("*Search plan* BrowseFile partitionData == null");
                }

                // The collection and the plan objects are bound to the UI, so TryAddBackupData
                // runs on the dispatcher thread while this order thread waits for its result.
                isAdded = (bool)Dispatcher.Invoke(new Func<PlanListItemViewModel, IJobData, bool>(TryAddBackupData), planViewModel, jobData);
                if (false == isAdded)
                {
                    Loger.WriteLine("*Search plan* BrowseFile Invoke TryAddBackupData failed");
                    throw new OperationCanceledException("Failed to add backup data." + filePath);
                }
                
                // Copy tile to Files.
                Loger.WriteLine("*Search plan* BrowseFile Copy tile to Files");
                var filesPath = NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                // The catalog file name is appended to the Files preference path, and overwrite is
                // set to true, so a repeated search replaces the earlier copy.
                filesPath += Path.GetFileName(filePath);
                string strLog = string.Format("*Search plan* BrowseFile Copy from: {0} to {1}", filePath, filesPath);
                Loger.WriteLine(strLog);
                File.Copy(filePath, filesPath, true);
                // Only backups added to an existing, non-virtual plan get a NotifyUpdating object.
                // It is built with a completed status, a drive or file job type taken from the
                // backup type, and the copied path.
                if (null != planViewModel && false == planViewModel.IsVirtualPlan)
                {
                    Loger.WriteLine("*Search plan* BrowseFile Add this backup data into DataManager");
                    NBEngineLib.NBBackupType backupType = jobData.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE);
                    BackItUp.NotifyingAndUpdating.NotifyUpdating _notifyUpdating = new BackItUp.NotifyingAndUpdating.NotifyUpdating(NBEngineLib.JobStatus.eJobCompleted, UIJobData.IsDriveBackupType(backupType) ? NBEngineLib.JobType.eDriveBackup : NBEngineLib.JobType.eFileBackupRestore, backupType, filesPath);
                }
                // Clearing the local means the finally block does not dispose job data that was
                // just wrapped into UIJobData objects. Failure paths still dispose it.
                jobData = null;
                isAdded = true;
            }
            catch (OperationCanceledException exception)
            {
                Loger.WriteLine(exception.Message);
                // Just skip it.
            }
            catch (Exception exception)
            {
                Loger.WriteLine(exception.Message);
                throw exception;
            }
            finally
            {
                UtilityFunctions.DisposeCOMObject(jobData);
                jobData = null;
            }
            return isAdded;
        }

        /// <summary>
        /// Runs on the dispatcher thread and always returns true. When there is no plan, it builds
        /// a virtual plan from the job data, with LastExecuted taken from the backup time, and
        /// inserts it at the top of the list.
        /// </summary>
        private bool TryAddBackupData(PlanListItemViewModel planViewModel, IJobData jobData)
        {
            Loger.WriteLine("*Search plan* TryAddBackupData start");
            if (null == planViewModel)
            {
                Loger.WriteLine("*Search plan* TryAddBackupData planViewModel == null");
                if (null == PlanListCollection)
                {
                    Loger.WriteLine("*Search plan* TryAddBackupData  new ObservableCollection<PlanListItemViewModel>()");
                    PlanListCollection = new ObservableCollection<PlanListItemViewModel>();
                }
                Loger.WriteLine("*Search plan* TryAddBackupData new UIJobData");
                UIJobData uiJobData = new UIJobData(jobData, false);
                uiJobData.LastExecuted = uiJobData.BackupDateTime;
                uiJobData.Data = null;
                planViewModel = new PlanListItemViewModel()
                {
                    ShowBackground = (PlanListCollection.Count > 0 && PlanListCollection[0].ShowBackground != 0) ? CellColor.NoColor : CellColor.Shader,
                    IsVirtualPlan = true,
                    UIJobData = uiJobData
                };
                Loger.WriteLine("*Search plan* TryAddBackupData insert to PlanListCollection");
                PlanListCollection.Insert(0, planViewModel);
            }
            if (null == planViewModel.BackUpDataList)
            {
                Loger.WriteLine("*Search plan* TryAddBackupData new ObservableCollection<UIJobData>");
                planViewModel.BackUpDataList = new ObservableCollection<UIJobData>();
            }
            Loger.WriteLine("*Search plan* TryAddBackupData add to BackUpDataList");
            // The backup entry is a separate UIJobData built from the same job data as the virtual
            // plan's own entry.
            planViewModel.BackUpDataList.Add(new UIJobData(jobData, false));
            planViewModel.RaisePropertyChanged("Tooltip");
            // A plan filled during a search stays unselectable until IsFindingBackups turns false.
            planViewModel.CanRestore = false;
            Loger.WriteLine("*Search plan* TryAddBackupData done");
            return true;
        }

        /// <summary>
        /// Completions that arrive after a stop are ignored. Otherwise the counter goes down, and
        /// the completion that brings it to zero ends the search on the dispatcher thread. For
        /// example, with three partitions the third completion takes the counter from 1 to 0.
        /// </summary>
        private void OnFindBackupCompleted(object sender, RoutedEventArgs e)
        {
            Loger.WriteLine("*Search plan* OnFindBackupCompleted start");
            if (false == IsFindingBackups)
            {
                return;
            }
            lock (this)
            {
                _orderCountUnCompleted--;
            }
            if (_orderCountUnCompleted <= 0)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    IsFindingBackups = false;
                }));
            }
        }

        private void RemoveVirtualPlans()
        {
            if (null == PlanListCollection)
            {
                return;
            }

            // The index advances only when nothing was removed, because RemoveAt shifts the next
            // item into the same slot. For example, [V, V, P] loses both V entries at index 0, and
            // then P is kept.
            for (int index = 0; index < PlanListCollection.Count; )
            {
                if (PlanListCollection[index].IsVirtualPlan)
                {
                    PlanListCollection.RemoveAt(index);
                    continue;
                }
                index++;
            }
        }

        /// <summary>
        /// Only virtual plans are told about device changes. The lock is taken on the collection
        /// object itself.
        /// </summary>
        private void MainWindow_DeviceChanged()
        {
            if (null == PlanListCollection)
            {
                return;
            }
            lock (PlanListCollection)
            {
                foreach (var item in PlanListCollection)
                {
                    if (item.IsVirtualPlan)
                    {
                        item.RaiseDeviceChanged();
                    }
                }
            }
        }
    }
}
