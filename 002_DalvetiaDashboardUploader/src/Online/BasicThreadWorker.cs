/*
 * Runs a background worker for one social site and one direction (upload or download). It queues
 * requests for uploads, downloads, album lists and login checks and runs them one at a time on its
 * own thread through a COM web component. Results and progress go out through WebManager. Callers
 * enqueue with AddTask and steer work with CancelTask, PauseTask, ResumeTask, UserLogout and
 * SetNetworkState; these set flags on the executing item and its transfer stream, which the worker
 * thread reads when a step ends. The queue workingList and currentWorkingItem are shared between
 * callers and the worker and guarded by locking workingList. Init must run first, since it starts
 * the thread that creates the component; Destory stops it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Utilities.Log;
using System.Net;
using Dalvetia.Dashboard.Uploader.Helper;
using NMDataServicesLib;
using Dalvetia.Dashboard.Contract.DataItem;
using System.Runtime.InteropServices.ComTypes;
using NMCoFoundationLib;
using System.IO;
using Utilities;
using System.Xml.Serialization;
using Utilities.WindowsAPI;

namespace Dalvetia.Dashboard.Uploader.Online
{
    /// <summary>
    /// An instance serves one site in one direction, chosen by isUploadThread. Derived classes
    /// provide the five abstract provider members; everything else here, including queueing,
    /// dispatch, download comparison and client callbacks, is shared.
    /// </summary>
    public abstract class BasicThreadWorker : IThreadWorker
    {
        /// <summary>
        /// Accessor names passed to INMDSDirectory.GetAccessorForId to get a particular interface
        /// for one item.
        /// </summary>
        protected const string NMDS_ACCESSOR_BASICINFO = "NMDS.Accessor.BasicInfo";
        protected const string NMDS_ACCESSOR_SOURCEINFO = "NMDS.Accessor.SourceInfo";
        protected const string NMDS_ACCESSOR_DIRECTORY = "NMDS.Accessor.Directory";
        protected const string NMDS_ACCESSOR_GETOBJECTMETADATA = "NMDS.Accessor.GetObjectMetaData";
        protected const string NMDS_ACCESSOR_STREAM = "NMDS.Accessor.Stream";

        /// <summary>
        /// Property names used for upload metadata; the title and description keys are also matched
        /// when item metadata is read back in ReadItemMetadata.
        /// </summary>
        protected const string UPLOAD_PROP_TITLE = "title";
        protected const string UPLOAD_PROP_DESCRIPTION = "description";
        protected const string UPLOAD_PROP_KEYWORDS = "keywords";
        protected const string UPLOAD_PROP_CATEGORY = "category";
        protected const string UPLOAD_PROP_PRIVACY = "privacy";
        protected const string UPLOAD_PROP_LANGUAGE = "language";
        protected const string UPLOAD_PROP_FILE_PATH = "filepath";
        protected const string UPLOAD_PROP_FILE_CONTENT_TYPE = "filecontenttype";


        protected SnsSite snsSite;
        protected bool isUploadThread = false;
        protected bool isExit = false;
        protected INMDSDirectory myfilesDir = null;
        protected Thread taskThread = null;
        /// <summary>
        /// Manual-reset signal that wakes the dispatch thread. AddTask, ResumeTask,
        /// CheckAndResumeTask and UnInitialize set it, and the thread resets it after each wake
        /// before checking the queue again.
        /// </summary>
        protected ManualResetEvent addTaskEvent = new ManualResetEvent(false);
        /// <summary>
        /// Queue of pending, paused and halted tasks; the item being executed is taken out into
        /// currentWorkingItem. Every access to either, from callers or from the worker thread,
        /// happens while holding a lock on this list.
        /// </summary>
        protected List<WorkTaskItem> workingList = new List<WorkTaskItem>();

        /// <summary>
        /// Last request built by CheckWebSiteState, kept so UnInitialize can abort a ping that is
        /// still in progress.
        /// </summary>
        protected HttpWebRequest webClient = null;
        /// <summary>
        /// Result of the last CheckWebSiteState; it is reported in network-and-login callbacks and
        /// decides whether a forced check goes on to ask about login.
        /// </summary>
        private bool isWebSiteAccessable = false;


        /// <summary>
        /// COM web component created on the worker thread by CreateOnlineComponent; null until
        /// then, or when creation failed.
        /// </summary>
        protected NOSWebDSPluginLib.INOSWeb nosWeb = null;
        /// <summary>
        /// Media types the site accepts, filled after a successful ping and copied into every
        /// network-and-login callback.
        /// </summary>
        protected IList<string> supportedMimeType = new List<string>();
        protected IList<string> videoExt = null;
        /// <summary>
        /// Album list from the last ForceGetAlbumList run, published by OnTaskCompleted for
        /// album-list requests.
        /// </summary>
        protected IList<Album> albumList = null;


        /// <summary>
        /// New files found by AnalyzeNewFile, grouped by album. The list lasts between tasks, so a
        /// download can reuse an earlier ForGetNewFiles analysis. It is cleared once a download
        /// finishes without a pause or halt.
        /// </summary>
        protected IList<DownloadAlbum> analyzedDownloadAlbumList = new List<DownloadAlbum>();
        /// <summary>
        /// True only after AnalyzeNewFile ran to the end without cancel, pause or halt. Download
        /// analyzes again when it is false, and ForGetNewFiles skips analysis when it is true.
        /// </summary>
        protected bool isAnalyzedDownloadAlbumSucceed = false;

        /// <summary>
        /// In-memory copy of the per-user download history XML. AnalyzeNewFile loads it and
        /// Download writes it back.
        /// </summary>
        protected SiteDownloaded downloadedFiles = null;

        /// <summary>
        /// Login state cached by HasLogin and cleared by UserLogout; callbacks and history file
        /// paths read it.
        /// </summary>
        protected bool isLoggedIn = false;
        protected string loginUserName;

        /// <summary>
        /// Bound in the constructor to the parameterless progress methods and handed to download
        /// streams, which call them while they write.
        /// </summary>
        protected UploadTaskProgressCallbackDelegate uploadProgressCallback = null;
        protected DownloadTaskProgressCallbackDelegate downloadProgressCallback = null;
        /// <summary>
        /// Stream of the transfer in progress. Cancel, pause and halt set its flags so a running
        /// transfer stops without waiting for the task to end.
        /// </summary>
        protected OnlineFileStream currentTransferStream = null;
        protected DownloadFileStream currentDownloadStream = null;
        /// <summary>
        /// Item the worker thread is executing, null between tasks; it stays out of workingList
        /// while it runs.
        /// </summary>
        protected WorkTaskItem currentWorkingItem = null;
        /// <summary>
        /// Set when a ForceCheckNetworkAndLoginState task finishes and lowered while one runs.
        /// While it is set, plain CheckNetworkAndLoginState requests are answered at once from
        /// cached state instead of being queued.
        /// </summary>
        protected bool isNetworkCheckFinished = false;

        /// <summary>
        /// Start of the current auto-save interval, read by IsTimeToCheckNewFile and reset by
        /// ResetCheckNewFileTime.
        /// </summary>
        protected DateTime lastAutoSaveTime = DateTime.Now;

        /// <summary>
        /// Lock supplied by the creator; HasLogin holds it while it queries the web component's
        /// login state.
        /// </summary>
        protected object objLock = null;

        /// <summary>
        /// Stores the site and direction and binds the progress delegates. No thread or web
        /// component exists until Init runs.
        /// </summary>
        public BasicThreadWorker(SnsSite site, bool isUploadThread, object objLock)
        {
            this.objLock = objLock;

            snsSite = site;
            this.isUploadThread = isUploadThread;
            string loggerName = site.ToString();
            if (this.isUploadThread)
            {
                loggerName += " Upload";
            }
            else
            {
                loggerName += " Download";
            }

            uploadProgressCallback = new UploadTaskProgressCallbackDelegate(this.UploadProgressCallback);
            downloadProgressCallback = new DownloadTaskProgressCallbackDelegate(this.DownloadProgressCallback);
        }

        #region Properties

        public SnsSite Site
        {
            get { return snsSite; }
        }

        public bool IsUploadThread
        {
            get { return isUploadThread; }
        }

        public bool IsWebSiteAccessable
        {
            get { return isWebSiteAccessable; }
        }

        /// <summary>
        /// Reports an upload in progress when either a queued item or the executing item is an
        /// upload, whatever its state, so paused and halted uploads also count.
        /// </summary>
        public bool IsUploading
        {
            get
            {
                lock (workingList)
                {
                    foreach (WorkTaskItem item in workingList)
                    {
                        if (item.WorkType == WorkType.Upload)
                        {
                            return true;
                        }
                    }

                    if (currentWorkingItem != null && currentWorkingItem.WorkType == WorkType.Upload)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        #endregion

        #region Work Thread

        //Add task to Work threads
        private void DispatchTask()
        {
            // Thread body started by Init. It builds the web component first, then loops: wait on
            // addTaskEvent until the queue holds a NotStart or Working item or exit is requested,
            // run one task with DoWork, repeat. The lock on ThreadManager.Instance makes component
            // creation happen one at a time among workers that take that lock.
            Loger.WriteLine("BasicThreadWorker.DispatchTask Thread Start");
            lock (ThreadManager.Instance)
            {
                CreateOnlineComponent();
            }

            while (isExit == false)
            {
                // The queue is checked again under the lock after every wake. A Set that arrives
                // between the check and WaitOne, or one swallowed by the Reset, still leaves the
                // new item to be found on the next pass.
                while (true)
                {
                    lock (workingList)
                    {
                        if (HasWorkingItem() || isExit)
                        {
                            break;
                        }
                    }
                    addTaskEvent.WaitOne();
                    addTaskEvent.Reset();
                }

                if (isExit == false)
                {
                    DoWork();
                }
            }
            Loger.WriteLine("BasicThreadWorker.DispatchTask Thread Leave");
        }

        /// <summary>
        /// Only NotStart and Working count; UserPaused, SystemHalted and finished items left in the
        /// queue do not wake the thread. The caller holds the workingList lock.
        /// </summary>
        private bool HasWorkingItem()
        {
            if (workingList.Count == 0)
            {
                return false;
            }

            foreach (WorkTaskItem item in workingList)
            {
                if (item.TaskState == TaskState.NotStart || item.TaskState == TaskState.Working)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs one task from start to end on the worker thread. It takes the first runnable item
        /// out of the queue and runs it by type. Then it turns the item's flags into a final
        /// TaskState, reports it, and puts paused or halted items back in the queue so ResumeTask
        /// or CheckAndResumeTask can restart them.
        /// </summary>
        private void DoWork()
        {
            lock (workingList)
            {
                if (workingList.Count > 0)
                {
                    //get a task whose task state is not start or working
                    foreach (WorkTaskItem item in workingList)
                    {
                        if (item.TaskState == TaskState.NotStart || item.TaskState == TaskState.Working)
                        {
                            currentWorkingItem = item;
                            break;
                        }
                    }

                    // Taking the item out of the queue while it runs keeps it out of queue scans;
                    // the cancel, pause and halt paths reach it through currentWorkingItem
                    // instead. When no runnable item matched, currentWorkingItem is still null
                    // here and Remove does nothing.
                    workingList.Remove(currentWorkingItem);
                }
            }

            if (currentWorkingItem != null)
            {
                bool isSkipped = false;
                Loger.WriteLine("BasicThreadWorker.DoWork Start do work:Type:{0}", currentWorkingItem.WorkType);
                currentWorkingItem.TaskState = TaskState.Working;
                // CallbackReason is reset to Normal, so only a reason set during this run decides
                // between Completed and Failed below.
                currentWorkingItem.CallbackReason = CallbackReason.Normal;

                OnWorkStart(snsSite, isUploadThread);
                switch (currentWorkingItem.WorkType)
                {
                    // A forced check pings the site and asks the component for login state only
                    // when the site answered. isNetworkCheckFinished is lowered during the check,
                    // so plain check requests queue behind it rather than getting answers from
                    // before it.
                    case WorkType.ForceCheckNetworkAndLoginState:
                        isNetworkCheckFinished = false;
                        CheckWebSiteState();
                        if (isWebSiteAccessable)
                        {
                            HasLogin();
                        }
                        isNetworkCheckFinished = true;
                        break;

                    case WorkType.ForceGetAlbumList:
                        // Each case that needs the network first asks NetworkHelper for
                        // connectivity; with none, the reason becomes NoNetwork and the task ends
                        // as Failed.
                        if (NetworkHelper.GetNetworkState() == false)
                        {
                            //Network is not available
                            currentWorkingItem.CallbackReason = CallbackReason.NoNetwork;
                        }
                        else if (HasLogin())
                        {
                            // The result is kept in the albumList field, which OnTaskCompleted
                            // publishes for this item.
                            albumList = GetAlbumList();
                        }
                        else
                        {
                            Loger.WriteLine("BasicThreadWorker.DoWork User don't login");
                        }
                        break;

                    case WorkType.CheckLogin:
                        if (NetworkHelper.GetNetworkState() == false)
                        {
                            //Network is not available
                            currentWorkingItem.CallbackReason = CallbackReason.NoNetwork;
                        }
                        else
                        {
                            HasLogin();
                        }
                        break;

                    case WorkType.Upload:
                        // UploadStarted publishes an AutoUpload notice before the network test, so
                        // the client hears of the upload even when it then fails for lack of
                        // network.
                        UploadStarted();
                        if (NetworkHelper.GetNetworkState() == false)
                        {
                            //Network is not available
                            currentWorkingItem.CallbackReason = CallbackReason.NoNetwork;
                        }
                        else
                        {
                            if (HasLogin())
                            {
                                // Tells Windows the system is needed while the transfer runs, so
                                // it does not go to sleep. The second call passes ES_CONTINUOUS
                                // alone, which clears the system-required request.
                                Kernel32API.SetThreadExecutionState(ThreadStateEnum.ES_SYSTEM_REQUIRED | ThreadStateEnum.ES_CONTINUOUS);
                                Upload(currentWorkingItem);
                                Kernel32API.SetThreadExecutionState(ThreadStateEnum.ES_CONTINUOUS);
                                if (currentWorkingItem != null && currentWorkingItem.WorkUploadTask != null)
                                {
                                    // Reports the number of completed files to UserDataCollection;
                                    // skipped when the item has no upload task.
                                    SaveCollectedData(true, currentWorkingItem.WorkUploadTask.CompletedNumber);
                                }
                            }
                            else
                            {
                                Loger.WriteLine("BasicThreadWorker.DoWork User don't login");
                            }
                        }
                        break;

                    case WorkType.Download:
                        if (NetworkHelper.GetNetworkState() == false)
                        {
                            //Network is not available
                            currentWorkingItem.CallbackReason = CallbackReason.NoNetwork;
                        }
                        else
                        {
                            // Internal downloads are the automatic ones. If auto-save was switched
                            // off, or the site blocked, after the task was queued, the task is
                            // dropped. isSkipped stops the completion report and re-queueing
                            // below, so nothing is published for it.
                            if (currentWorkingItem.IsInternal && !IsAutoSaveChecked())
                            {
                                Loger.WriteLine("BasicThreadWorker.DoWork User Changed the settings, Auto Save is skipped!");
                                isSkipped = true;
                                break;
                            }

                            if (currentWorkingItem.IsInternal)
                            {
                                // From here on the download is treated as user-visible: the
                                // progress callbacks include only items whose IsInternal is false.
                                currentWorkingItem.IsInternal = false;
                            }
                            DownloadStarted();
                            if (currentWorkingItem.WorkDownloadTask == null)
                            {
                                currentWorkingItem.WorkDownloadTask = new WorkDownloadTask();
                            }
                            // Before the download starts, queued entries are folded into this run
                            // and their progress is carried over to its download task.
                            CheckAndHirectedPasusedDownloadedTask(currentWorkingItem);
                            if (HasLogin())
                            {
                                Kernel32API.SetThreadExecutionState(ThreadStateEnum.ES_SYSTEM_REQUIRED | ThreadStateEnum.ES_CONTINUOUS);
                                Download();
                                Kernel32API.SetThreadExecutionState(ThreadStateEnum.ES_CONTINUOUS);
                                if (currentWorkingItem != null && currentWorkingItem.WorkDownloadTask != null)
                                {
                                    SaveCollectedData(false, currentWorkingItem.WorkDownloadTask.CompletedNumber);
                                }
                            }
                            else
                            {
                                Loger.WriteLine("BasicThreadWorker.DoWork User don't login");
                            }
                        }
                        break;

                    // ForGetNewFiles analyzes only when no finished analysis is held;
                    // ForGetNewFilesFromWeb reads the site again every time.
                    case WorkType.ForGetNewFiles:
                        if (NetworkHelper.GetNetworkState() == false)
                        {
                            currentWorkingItem.CallbackReason = CallbackReason.NoNetwork;
                        }
                        else if (!isAnalyzedDownloadAlbumSucceed && HasLogin())
                        {
                            AnalyzeNewFile();
                        }
                        break;

                    case WorkType.ForGetNewFilesFromWeb:
                        if (NetworkHelper.GetNetworkState() == false)
                        {
                            currentWorkingItem.CallbackReason = CallbackReason.NoNetwork;
                        }
                        else if (HasLogin())
                        {
                            AnalyzeNewFile();
                        }
                        break;
                }

                Loger.WriteLine("BasicThreadWorker.DoWork Completed do work:Type:{0}", currentWorkingItem.WorkType);
                // The final state is chosen in priority order: cancel, then pause, then halt, then
                // CallbackReason. Example: a download halted by network loss ends SystemHalted
                // with reason NoNetwork even if its CallbackReason was still Normal.
                if (currentWorkingItem.IsCancelled == true)
                {
                    currentWorkingItem.TaskState = TaskState.UserCanceled;
                }
                else if (currentWorkingItem.IsPaused == true)
                {
                    //Task is paused
                    currentWorkingItem.TaskState = TaskState.UserPaused;
                }
                else if (currentWorkingItem.IsHalted == true)
                {
                    //Task is halted
                    currentWorkingItem.TaskState = TaskState.SystemHalted;
                    currentWorkingItem.CallbackReason = CallbackReason.NoNetwork;  
                }
                else if (currentWorkingItem.CallbackReason == CallbackReason.Normal)
                {
                    //Task is finished and return normally
                    currentWorkingItem.TaskState = TaskState.Completed;
                }
                else
                {
                    //Some error happened
                    currentWorkingItem.TaskState = TaskState.Failed;
                }

                currentWorkingItem.WorkEndTime = DateTime.Now;
                //call completed callback
                if (isSkipped == false)
                {
                    // The item is reported before it is re-queued, so the published state is the
                    // final one decided above.
                    OnTaskCompleted(currentWorkingItem);

                    lock (workingList)
                    {
                        //insert paused work task to working list
                        if (currentWorkingItem.TaskState == TaskState.UserPaused || currentWorkingItem.IsHalted == true)
                        {
                            workingList.Add(currentWorkingItem);
                        }
                    }
                    OnWorkCompleted(snsSite, isUploadThread);
                }
                // After a logout during this task, the stored latest transfer time for this site
                // and direction is cleared. That happens after the completion report, which had
                // just saved that time.
                if (currentWorkingItem.IsUserLogout == true)
                {
                    //User logout, need to clean the latest datetime
                    HistoryFileHelper.CleanLatestDateTime(snsSite, isUploadThread);
                }

                //reset working item
                lock (workingList)
                {
                    currentWorkingItem = null;
                }
            }
        }

        //Verify and remove all the duplicated task item
        private void CheckAndHirectedPasusedDownloadedTask(WorkTaskItem wai)
        {
            // Called with the download about to run. The type test is made on wai, not on the
            // queued entry, so for a download every queued entry qualifies. Each pass copies one
            // entry's Progress into wai's download task and removes that entry, until a pass finds
            // none.
            bool hasDuplicatedTask = false;
            WorkTaskItem duplicatedTask = null;
            lock (workingList)
            {
                do
                {
                    hasDuplicatedTask = false;
                    duplicatedTask = null;
                    foreach (WorkTaskItem item in workingList)
                    {
                        if (wai.WorkType == WorkType.Download)
                        {
                            hasDuplicatedTask = true;
                            duplicatedTask = item;
                            if (wai.WorkDownloadTask == null)
                            {
                                break;
                            }
                            wai.WorkDownloadTask.SetProgress(item.Progress);
                            break;
                        }
                    }
                    if (hasDuplicatedTask)
                    {
                        workingList.Remove(duplicatedTask);
                    }
                } while (hasDuplicatedTask);
            }
        }
        #endregion

        #region Public Methods

        #region InitComponent

        //Create Online Component
        private void CreateOnlineComponent()
        {
            // Creates the site's COM component from a fixed class ID, gives it this site's
            // provider name, and sets the client credentials for YouTube, Flickr and Facebook. It
            // runs on the STA worker thread. A failure is only logged, which leaves nosWeb null
            // for later calls.
            Loger.WriteLine("BasicThreadWorker.CreateOnlineComponent");
            string providerName = WebSite.GetSiteString(snsSite);
            try
            {
                nosWeb = (NOSWebDSPluginLib.NOSWeb)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("B6E1ED43-EF40-469F-9273-076A1B33A5F8")));
                nosWeb.Provider = providerName;
                switch (snsSite)
                {
                    case SnsSite.Youtube:
                        nosWeb["YouTube.Client.Id"] = "YOUR_YOUTUBE_CLIENT_ID";
                        nosWeb["YouTube.Client.Secret"] = "YOUR_YOUTUBE_CLIENT_SECRET";
                        break;

                    case SnsSite.Flickr:
                        nosWeb["Flickr.Api.Key"] = "YOUR_FLICKR_API_KEY";
                        nosWeb["Flickr.Api.Secret"] = "YOUR_FLICKR_API_SECRET";
                        break;

                    case SnsSite.Facebook:
                        nosWeb["FaceBook.App.Id"] = "YOUR_FACEBOOK_APP_ID";
                        nosWeb["FaceBook.App.Secret"] = "YOUR_FACEBOOK_APP_SECRET";
                        break;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("BasicThreadWorker.CreateOnlineComponent ex {0}", ex);
            }
        }
        #endregion

        #region Public Work Interface

        //init
        public bool Init()
        {
            // Clears the exit flag and any stale signal, then starts the dispatch thread in a
            // single-threaded apartment, so the COM component it creates lives in an STA.
            isExit = false;
            addTaskEvent.Reset();
            taskThread = new Thread(new ThreadStart(this.DispatchTask));
            taskThread.Name = snsSite.ToString() + "Dispatch Task Thread";
            taskThread.SetApartmentState(ApartmentState.STA);
            taskThread.Start();

            return true;
        }

        //add task, called from other module
        public bool AddTask(WorkTaskItem task)
        {
            // Queues a task and wakes the worker, unless CheckAndSendUnblockTask answered it at
            // once or found it already covered. The result is true in every case.
            lock (workingList)
            {
                if (CheckAndSendUnblockTask(task) == false)
                {
                    workingList.Add(task);

                    // A user download is shown as running at 5% right away, before the worker
                    // reaches it: it gets a fresh download task and progress is published. Its
                    // Working state still lets DoWork pick it up.
                    if (task.WorkType == WorkType.Download && task.IsInternal == false)
                    {
                        task.TaskState = TaskState.Working;
                        task.WorkStartTime = DateTime.Now;
                        task.WorkDownloadTask = new WorkDownloadTask();
                        task.WorkDownloadTask.Progress = 5;
                        DownloadProgressCallback();
                    }

                    addTaskEvent.Set();
                }
            }
            return true;
        }

        //cancel task, called from other module
        public bool CancelTask(TaskItem task)
        {
            // Cancels by work type, not by identity. The executing item of that type is flagged
            // and its streams stopped. Every queued item of that type is removed and reported as
            // UserCanceled. DoWork reports the executing item later, when its current step
            // returns.
            bool isNotifying = false;
            //cancel current working item
            lock (workingList)
            {
                if (currentWorkingItem != null && currentWorkingItem.WorkType == task.WorkType)
                {
                    isNotifying = true;

                    currentWorkingItem.IsCancelled = true;
                    currentWorkingItem.IsPaused = false;
                    currentWorkingItem.IsHalted = false;
                    if (currentTransferStream != null)
                    {
                        currentTransferStream.IsCancelled = true;
                    }
                    if (currentDownloadStream != null)
                    {
                        currentDownloadStream.IsCancelled = true;
                    }
                    currentWorkingItem.TaskState = TaskState.UserCanceled;
                }

                //Remove task from working list
                bool hasRemovedTask = false;
                WorkTaskItem item = null;
                do
                {
                    hasRemovedTask = false;
                    item = null;
                    foreach (WorkTaskItem tmpItem in workingList)
                    {
                        if (tmpItem.WorkType == task.WorkType)
                        {
                            isNotifying = true;
                            hasRemovedTask = true;
                            item = tmpItem;
                            break;
                        }
                    }

                    if (hasRemovedTask)
                    {
                        item.TaskState = TaskState.UserCanceled;
                        workingList.Remove(item);
                        // Each removed item is reported as it is taken out, still under the lock,
                        // so the queue and the reports stay in step.
                        OnTaskCompleted(item);
                    }
                } while (hasRemovedTask);


            }
            
            #region false to notify
            // When nothing of that type existed, a bare callback is still published so the client
            // gets an answer; for transfers it carries UserCanceled with IsAllTaskCompleted set.
            if (!isNotifying)
            {
                SnsCallback cb = new SnsCallback();
                cb.Site = snsSite;
                cb.WorkType = task.WorkType;

                if (task.WorkType == WorkType.Upload || task.WorkType == WorkType.Download)
                {
                    cb.TaskCompletedCallback = new TaskCompletedCallback();
                    cb.TaskCompletedCallback.IsAllTaskCompleted = true;
                    cb.TaskCompletedCallback.TaskState = TaskState.UserCanceled;
                }

                if (WebManager.Instance.IsClientAvailable())
                {
                    Loger.WriteLine("BasicThreadWorker.CancelTask Invalid Cancel task, Send a Aborted callback with NON data");
                    Loger.WriteLine("BasicThreadWorker.CancelTask Publish Invalid Cancel task Event Start");
                    WebManager.Instance.Publish<SnsCallback>(cb);
                    Loger.WriteLine("BasicThreadWorker.CancelTask Publish Invalid Cancel task Event Leave");
                }
            }
            #endregion
            
            return true;
        }

        //resume task, called from other module
        public bool ResumeTask(TaskItem task)
        {
            // Every paused or halted queued item of the given type goes back to NotStart, with all
            // three flags cleared and the resume time stamped, and the worker is woken. The
            // executing item is not touched.
            lock (workingList)
            {
                foreach (WorkTaskItem item in workingList)
                {
                    if (item.IsPaused || item.IsHalted)
                    {
                        if (item.WorkType == task.WorkType)
                        {
                            item.TaskState = TaskState.NotStart;
                            item.WorkResumedTime = DateTime.Now;
                            item.IsCancelled = false;
                            item.IsPaused = false;
                            item.IsHalted = false;
                        }
                    }
                }
                addTaskEvent.Set();
            }

            return true;
        }

        //pause task, called from other module
        public bool PauseTask(TaskItem task)
        {
            // The executing item of that type is paused only while it is NotStart or Working; its
            // streams stop and DoWork later re-queues it as UserPaused. Queued items of that type
            // are marked paused whatever their state, and each is reported at once and left in the
            // queue.
            lock (workingList)
            {
                if (currentWorkingItem != null && currentWorkingItem.WorkType == task.WorkType)
                {
                    if (currentWorkingItem.TaskState == TaskState.NotStart || currentWorkingItem.TaskState == TaskState.Working)
                    {
                        currentWorkingItem.IsCancelled = false;
                        currentWorkingItem.IsPaused = true;
                        currentWorkingItem.IsHalted = false;
                        if (currentTransferStream != null)
                        {
                            currentTransferStream.IsPaused = true;
                        }
                        if (currentDownloadStream != null)
                        {
                            currentDownloadStream.IsPaused = true;
                        }
                        currentWorkingItem.TaskState = TaskState.UserPaused;
                    }
                }

                foreach (WorkTaskItem item in workingList)
                {
                    if (item.WorkType == task.WorkType)
                    {
                        item.TaskState = TaskState.UserPaused;
                        item.IsCancelled = false;
                        item.IsPaused = true;
                        item.IsHalted = false;
                        OnTaskCompleted(item);
                    }
                }
            }

            return true;
        }


        //Called when user logout
        public void UserLogout()
        {
            // Cancels all work except network-and-login checks, so a forced check that is running
            // or queued still reports the logged-out state. Login fields are cleared and the
            // analysis is marked stale under the analyzedDownloadAlbumList lock, and the stored
            // latest transfer time is cleared.
            Loger.WriteLine("BasicThreadWorker.UserLogout");
            lock (workingList)
            {
                if (currentWorkingItem != null && currentWorkingItem.WorkType != WorkType.ForceCheckNetworkAndLoginState)
                {
                    currentWorkingItem.IsCancelled = true;
                    currentWorkingItem.IsPaused = false;
                    currentWorkingItem.IsHalted = false;
                    if (currentTransferStream != null)
                    {
                        currentTransferStream.IsCancelled = true;
                    }
                    if (currentDownloadStream != null)
                    {
                        currentDownloadStream.IsCancelled = true;
                    }
                    currentWorkingItem.TaskState = TaskState.UserCanceled;
                    // DoWork reads this flag after the task ends and clears the latest transfer
                    // time once more.
                    currentWorkingItem.IsUserLogout = true;
                }

                bool hasRemovedTask;
                WorkTaskItem removeItem = null;
                do
                {
                    hasRemovedTask = false;
                    removeItem = null;
                    foreach (WorkTaskItem item in workingList)
                    {
                        if (item.WorkType != WorkType.ForceCheckNetworkAndLoginState)
                        {
                            removeItem = item;
                            break;
                        }
                    }
                    if (removeItem != null)
                    {
                        workingList.Remove(removeItem);
                        hasRemovedTask = true;
                    }
                } while (hasRemovedTask);

                lock (analyzedDownloadAlbumList)
                {
                    isLoggedIn = false;
                    loginUserName = string.Empty;
                    isAnalyzedDownloadAlbumSucceed = false;
                }
                HistoryFileHelper.CleanLatestDateTime(snsSite, isUploadThread);
            }
        }

        /// <summary>
        /// Reports a transfer count to UserDataCollection under a site label. Flickr and Youtube
        /// map to their own names, and every other site falls back to the Facebook label. Uploads
        /// go to SocialShare and downloads to SocialSave.
        /// </summary>
        protected void SaveCollectedData(bool bUpload, int fileCount)
        {
            string site = "Facebook";
            if (this.Site == SnsSite.Flickr)
            {
                site = "Flickr";
            }
            if (this.Site == SnsSite.Youtube)
            {
                site = "YouTube";
            }

            if (bUpload)
                UserDataCollection.NewUserDataHelper.Instance.SocialShare(site, fileCount);
            else
                UserDataCollection.NewUserDataHelper.Instance.SocialSave(site, fileCount);
        }

        #region Download Files
        /// <summary>
        /// Downloads every new or changed file found by analysis for the executing item and keeps
        /// its percentage moving: 5 on entry, 20 after analysis, then a share of the next 79 points
        /// per album, 99 after the album loop, and 100 after the history is saved. Each step
        /// publishes progress. A pause or halt leaves the analysis in place, so the re-queued task
        /// continues from it.
        /// </summary>
        protected void Download()
        {
            Loger.WriteLine("BasicThreadWorker.Download Start");
            currentWorkingItem.WorkDownloadTask.SetProgress(5);
            downloadProgressCallback();

            if (NetworkHelper.GetNetworkState() == false)
            {
                //Network is not available
                currentWorkingItem.CallbackReason = CallbackReason.NoNetwork;
                return;
            }

            int totalCount = GetTotalCount();
            // An earlier ForGetNewFiles result is reused only if it succeeded and found at least
            // one file; otherwise the site is analyzed now.
            if (!isAnalyzedDownloadAlbumSucceed || totalCount == 0)
                this.AnalyzeNewFile();

            currentWorkingItem.WorkDownloadTask.SetProgress(20);
            downloadProgressCallback();
            // Having no new files is a normal finish: CallbackReason stays Normal, so DoWork marks
            // the task Completed.
            if (analyzedDownloadAlbumList.Count == 0 || downloadedFiles == null)
            {
                Loger.WriteLine("BasicThreadWorker.Downlaod analyzedDownloadAlbumList ==0, NO new files");
                this.analyzedDownloadAlbumList.Clear();
                isAnalyzedDownloadAlbumSucceed = false;
                return;
            }

            // Counted again because the analysis above may have replaced the list.
            totalCount = GetTotalCount();//Get new total count again!
            double curProgress = 20;
            Loger.WriteLine("BasicThreadWorker.Downlaod --- Toral Count={0}", totalCount); 

            #region Presetting progress data!

            foreach (DownloadAlbum dal in analyzedDownloadAlbumList)
            {
                dal.ProgressStart = curProgress;
                // Each album's share is its file count over the total, times 79. Example: albums
                // of 30 and 10 files, total 40. The first starts at 20 and takes 59.25; the second
                // starts at 79.25 and takes 19.75, ending at 99.
                dal.ProgressTake = (double)dal.FileList.Count / (double)totalCount * 79;
                curProgress = curProgress + dal.ProgressTake;

                // Albums are recorded on the item's download task once per ID, so the completion
                // report can list every file; a resumed task keeps the albums it already holds.
                if (currentWorkingItem.WorkDownloadTask.DownloadedAlbumList.Exists(delegate(DownloadAlbum d) { return d.ID == dal.ID; }) == false)
                {
                    currentWorkingItem.WorkDownloadTask.DownloadedAlbumList.Add(dal);
                }
            }
            #endregion

            #region Download NEW files

            foreach (DownloadAlbum dal in analyzedDownloadAlbumList)
            {
                Loger.WriteLine("BasicThreadWorker.Downlaod Start download Album:{0}, Count:{1}", dal.Name, dal.FileList.Count);
                DownloadNewFiles(dal);
                Loger.WriteLine("BasicThreadWorker.Downlaod End download Album:{0}", dal.Name);
                // Stops after an album when DownloadNewFiles reported a full or missing disk or
                // lost network, or when the item was paused or halted. Cancel is not tested here;
                // DownloadNewFiles ends its own file loop on cancel, and each remaining album
                // stops at its first file.
                if (currentWorkingItem.CallbackReason == CallbackReason.DiskIsFull
                    || currentWorkingItem.CallbackReason == CallbackReason.NoNetwork
                    || currentWorkingItem.IsPaused
                    || currentWorkingItem.IsHalted)
                {
                    //Inner function aborted downloading, break out the downloading outer loop
                    break;
                }
                currentWorkingItem.WorkDownloadTask.SetProgress(dal.ProgressStart + dal.ProgressTake);
                downloadProgressCallback();
            }
            #endregion

            // 99 marks the album loop as done; 100 is held back until the history has been saved.
            if (!currentWorkingItem.IsPaused && !currentWorkingItem.IsHalted)
            {
                currentWorkingItem.WorkDownloadTask.SetProgress(99);
                downloadProgressCallback();
            }

            //Save History Downloaded Files
            Loger.WriteLine("BasicThreadWorker.Downlaod SaveDownloadedHistoryToFile Enter");
            // The history is written even after a pause or halt, so files finished so far are not
            // fetched again. It also holds entries for files that were queued but not fetched. On
            // the next analysis, VerifiyDownloadedHistory drops entries whose local file is
            // missing or whose write time is 60 seconds or more from the recorded one.
            SaveDownloadedHistoryToFile(downloadedFiles);
            Loger.WriteLine("BasicThreadWorker.Downlaod SaveDownloadedHistoryToFile Leave");

            // Only a run that was not paused or halted drops the analysis, which makes the next
            // download analyze again.
            if (!currentWorkingItem.IsPaused && !currentWorkingItem.IsHalted)
            {
                currentWorkingItem.WorkDownloadTask.SetProgress(100);
                downloadProgressCallback();

                this.analyzedDownloadAlbumList.Clear();
                isAnalyzedDownloadAlbumSucceed = false;
            }
            Loger.WriteLine("BasicThreadWorker.Downlaod End");
        }

        /// <summary>
        /// Builds the list of files to fetch. It loads the user's download history and drops
        /// entries whose local copies are gone or changed. Then it lists the site's albums and
        /// their files and compares each album with its history entry. Comparing also adds the new
        /// files to the in-memory history. The result replaces analyzedDownloadAlbumList only if
        /// the executing item was not cancelled, paused or halted.
        /// </summary>
        protected void AnalyzeNewFile()
        {
            isAnalyzedDownloadAlbumSucceed = false;

            //Save the new files List.
            IList<DownloadAlbum> newAnalyzedAlbumList = new List<DownloadAlbum>();

            Loger.WriteLine("BasicThreadWorker.AnalyzeNewFile Start");

            //Step 1: Get download album and file information from Configure file
            Loger.WriteLine("BasicThreadWorker.AnalyzeNewFile Step 1:LoadDownloadedHistoryFromFile Enter");
            // The history file name depends on loginUserName, so HasLogin must run first; each
            // caller in DoWork checks HasLogin before reaching here.
            downloadedFiles = LoadDownloadedHistoryFromFile();
            Loger.WriteLine("BasicThreadWorker.AnalyzeNewFile Step 1:LoadDownloadedHistoryFromFile Leave");

            //Step 2: Verify all the file information
            Loger.WriteLine("BasicThreadWorker.AnalyzeNewFile Step 2:VerifieDownloadedHistory Enter");
            VerifiyDownloadedHistory(downloadedFiles);
            Loger.WriteLine("BasicThreadWorker.AnalyzeNewFile Step 2:VerifieDownloadedHistory Leave");

            //Step 3: Get Current album list from web site.
            Loger.WriteLine("BasicThreadWorker.AnalyzeNewFile Step 3:GetAlbumList Enter");
            IList<Album> albumList = GetAlbumList();
            Loger.WriteLine("BasicThreadWorker.AnalyzeNewFile Step 3:GetAlbumList Leave");

            //Step4: Compare album list, Get the new files
            foreach (Album al in albumList)
            {
                DownloadAlbum dal = new DownloadAlbum(al);

                //Step 4.1: Get all the file information from web site
                Loger.WriteLine("BasicThreadWorker.AnalyzeNewFile Step 4-1:GetWebSiteFilesInAlbum Enter");
                GetWebSiteFilesInAlbum(dal);
                Loger.WriteLine("BasicThreadWorker.AnalyzeNewFile Step 4-1:GetWebSiteFilesInAlbum Leave");

                //Step  4.2: Compare online albums with download history 
                Loger.WriteLine("BasicThreadWorker.AnalyzeNewFile Step 4-2:CompareFiles Enter");
                // CompareAlbumFiles returns a new album for every non-null input, possibly with no
                // files, so every site album is added here and empty ones add zero to the total.
                DownloadAlbum dlAlbum = CompareAlbumFiles(dal, downloadedFiles);
                Loger.WriteLine("BasicThreadWorker.AnalyzeNewFile Step 4-2:CompareFiles Leave");
                if (dlAlbum != null)
                {
                    newAnalyzedAlbumList.Add(dlAlbum);
                    Loger.WriteLine("BasicThreadWorker.AnalyzeNewFile --- Need Download File count:{0}", dlAlbum.FileList.Count);
                }
            }

            // Reads currentWorkingItem, so this must run on the worker thread while a task
            // executes.
            if (currentWorkingItem.IsCancelled || currentWorkingItem.IsPaused || currentWorkingItem.IsHalted)
            {
                lock (analyzedDownloadAlbumList)
                {
                    analyzedDownloadAlbumList.Clear();
                }
                isAnalyzedDownloadAlbumSucceed = false;
            }
            else
            {
                lock (analyzedDownloadAlbumList)
                {
                    analyzedDownloadAlbumList.Clear();
                    foreach (DownloadAlbum ai in newAnalyzedAlbumList)
                    {
                        analyzedDownloadAlbumList.Add(ai);
                    }
                }
                isAnalyzedDownloadAlbumSucceed = true;
            }

            Loger.WriteLine("BasicThreadWorker.AnalyzeNewFile End");
        }

        /// <summary>
        /// Finds an album by ID, ignoring letter case. A null or empty id matches the first album
        /// whose ID is also null or empty, which is how a root album is stored. A null list gives
        /// null.
        /// </summary>
        private DownloadAlbum FindDownloadAlbum(string id, IList<DownloadAlbum> albumList)
        {
            if (albumList == null)
            {
                return null;
            }
            foreach (DownloadAlbum da in albumList)
            {
                if (string.IsNullOrEmpty(id) && string.IsNullOrEmpty(da.ID))
                {
                    return da;
                }

                if (!string.IsNullOrEmpty(id))
                {
                    if (string.Compare(id, da.ID, true) == 0)
                    {
                        return da;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sum of the file counts over the analyzed albums; an empty list gives 0. Example: albums
        /// of 3 and 0 files give 3.
        /// </summary>
        private int GetTotalCount()
        {
            int result = 0;
            if (analyzedDownloadAlbumList == null)
            {
                return result;
            }
            foreach (DownloadAlbum al in analyzedDownloadAlbumList)
            {
                result += al.FileList.Count;
            }
            return result;
        }
        #endregion

        #endregion

        //Check the login state
        protected bool HasLogin()
        {
            // Asks the web component whether a user is signed in and caches the answer in
            // isLoggedIn and loginUserName, which later callbacks and history paths use.
            // Login-type providers report LoggedIn directly. Authorization-type providers count as
            // logged in when no authorization is required. Any exception from the component is
            // logged and yields false.
            Loger.WriteLine("BasicThreadWorker.HasLogin Enter");
            bool result = false;
            lock (objLock)
            {
                result = false;
                string userName = string.Empty;
                try
                {
                    switch (nosWeb.AuthType)
                    {
                        case NOSWebDSPluginLib.NOSAuthType.AuthTypeLogin:
                            {
                                NOSWebDSPluginLib.INOSWebLogin login1 = nosWeb as NOSWebDSPluginLib.INOSWebLogin;
                                if (login1 != null)
                                {
                                    result = login1.LoggedIn;
                                    if (result)
                                    {
                                        userName = login1.UserName;
                                    }
                                }
                            }
                            break;

                        case NOSWebDSPluginLib.NOSAuthType.AuthTypeAuthorization:
                        case NOSWebDSPluginLib.NOSAuthType.AuthTypeAuthorization2:
                            {
                                NOSWebDSPluginLib.INOSWebAuthorization auth = nosWeb as NOSWebDSPluginLib.INOSWebAuthorization;
                                if (auth != null)
                                {
                                    result = !auth.IsAuthorizationRequired();
                                    if (result)
                                    {
                                        NOSWebDSPluginLib.INOSWebLogin loginAuth2 = nosWeb as NOSWebDSPluginLib.INOSWebLogin;
                                        if (loginAuth2 != null)
                                        {
                                            userName = loginAuth2.UserName;
                                            if (string.IsNullOrEmpty(userName))
                                            {
                                                Loger.WriteLine("BasicThreadWorker.HasLogin loginAuth2.UserName is NULLLLLLLLLLLLL!");
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    Loger.WriteLine("BasicThreadWorker.HasLogin Error ex {0}", e.ToString());
                }
                // A logged-in state without a user name is treated as logged out, since history
                // and download paths are keyed by the user name.
                if (string.IsNullOrEmpty(userName))
                {
                    result = false;
                    Loger.WriteLine("BasicThreadWorker.HasLogin userName == NULL, set isLoggedIn = false");
                }
                isLoggedIn = result;
                loginUserName = userName;
                Loger.WriteLine("BasicThreadWorker.HasLogin isLoggedIn = {0}, loginUserName={1}", isLoggedIn, loginUserName);
                Loger.WriteLine("BasicThreadWorker.HasLogin Leave");
            }
            return result;
        }

        /// <summary>
        /// Probes the site address from WebSite up to ten times, 500 ms apart, and stops early on
        /// exit or when the executing item is cancelled. The first successful ping also loads the
        /// supported media types. The result is kept in isWebSiteAccessable, which stays false
        /// during the probe and when there is no address or no network.
        /// </summary>
        protected bool CheckWebSiteState()
        {
            Loger.WriteLine("BasicThreadWorker.CheckWebSiteState");
            isWebSiteAccessable = false;
            string webSite = WebSite.GetWebSiteUrl(snsSite);
            Loger.WriteLine("BasicThreadWorker.CheckWebSiteStatePing website:" + webSite);
            if (string.IsNullOrEmpty(webSite) == false)
            {
                if (NetworkHelper.GetNetworkState() == true)
                {
                    Loger.WriteLine("BasicThreadWorker.CheckWebSiteState Get Network State: OK");
                    for (int i = 0; i < 10; i++)
                    {
                        if (isExit || (currentWorkingItem != null && currentWorkingItem.IsCancelled))
                        {
                            Loger.WriteLine("BasicThreadWorker.CheckWebSiteState User canncel the opration!");
                            return false;
                        }
                        Loger.WriteLine("BasicThreadWorker.CheckWebSiteState Try to Ping website, Time = {0}", i);
                        // A fresh request is built on each try and stored in webClient, so
                        // UnInitialize can abort it.
                        webClient = NetworkHelper.GetWebRequest(webSite);
                        if (webClient != null)
                        {
                            if (NetworkHelper.PingWebsite(webClient))
                            {
                                Loger.WriteLine("BasicThreadWorker.CheckWebSiteState Ping Website: OK");
                                Loger.WriteLine("BasicThreadWorker.CheckWebSiteState GetSupportedMimeType: Enter");
                                this.GetSupportedMimeType();
                                Loger.WriteLine("BasicThreadWorker.CheckWebSiteState GetSupportedMimeType: Leave");
                                isWebSiteAccessable = true;
                                break;
                            }
                            else
                            {
                                Loger.WriteLine("BasicThreadWorker.CheckWebSiteState Ping Website: Failed");
                            }
                        }
                        else
                        {
                            Loger.WriteLine("BasicThreadWorker.CheckWebSiteState Get Web Request failed");
                        }

                        Thread.Sleep(500);
                    }
                }
                else
                {
                    Loger.WriteLine("BasicThreadWorker.CheckWebSiteState Get Network State: Failed");
                }
            }

            Loger.WriteLine("BasicThreadWorker.CheckWebSiteState *****isWebSiteAccessable == {0}****", isWebSiteAccessable);
            return isWebSiteAccessable;
        }

        /// <summary>
        /// Appends the component's media types to supportedMimeType and lets the derived class add
        /// more. It then rebuilds videoExt from every type containing "video", mapped to file
        /// extensions, without duplicates. Errors, such as a component that lacks INOSWebInfo, are
        /// logged and leave the lists as far as they got.
        /// </summary>
        private void GetSupportedMimeType()
        {
            try
            {
                NOSWebDSPluginLib.INOSWebInfo webInfo = (nosWeb as NOSWebDSPluginLib.INOSWebInfo);
                INMCFConstStringList mimeTypes = webInfo.SupportedMediaTypes;

                for (int i = 0; i < mimeTypes.GetCount(); i++)
                {
                    string mtype = mimeTypes.GetItem(i);
                    supportedMimeType.Add(mtype);
                    Loger.WriteLine("BasicThreadWorker --Supported MimeType:" + mtype);
                }

                AddExtraMimeType(supportedMimeType);

                videoExt = new List<string>();
                if (supportedMimeType != null && supportedMimeType.Count > 0)
                {
                    foreach (string mtype in supportedMimeType)
                    {
                        if (mtype.IndexOf("video") >= 0)
                        {
                            string[] exts = BackItUp.Sns.SnsHelper.Instance.MimeTypeToExtensionMap(mtype);
                            if (exts != null && exts.Length > 0)
                            {
                                foreach (string ext in exts)
                                {
                                    if (videoExt.Contains(ext) == false)
                                    {
                                        videoExt.Add(ext);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine("BasicThreadWorker.GetSupportedMimeType ex {0}", e.ToString());
            }
        }

        /// <summary>
        /// Copies string properties of an item's general metadata into mt, by property name. A
        /// missing accessor, metadata object or property list ends the method quietly with mt
        /// unchanged. Property names not listed in the switch are ignored.
        /// </summary>
        protected void ReadItemMetadata(INMDSDirectory dir, string itemId, Metadata mt)
        {
            if (mt == null || dir == null)
            {
                return;
            }

            INMDSGetObjectMetaData metaDataAccessor = dir.GetAccessorForId(itemId, NMDS_ACCESSOR_GETOBJECTMETADATA);

            if (metaDataAccessor == null)
            {
                return;
            }

            INMCFMediaObjectMetaData mediaMetaData = metaDataAccessor.GetObjectMetaData(136u);
            if (mediaMetaData == null)
            {
                return;
            }

            INMCFPropertyContainer pc = mediaMetaData.GetGeneralMetaData();
            if (pc == null)
            {
                return;
            }

            INMCFConstStringList pcl = pc.GetPropertyList();
            if (pcl == null)
            {
                return;
            }

            string val = string.Empty;
            INMCFPropertyValue pv = null;
            INMCFPropertyValueString str = null;

            INMCFConstStringList pList = pc.GetPropertyList();
            if (pList != null)
            {
                INMCFStringEnumerator ise = pList.GetEnumerator();
                if (ise != null)
                {
                    while (ise.MoveNext())
                    {
                        string prop = ise.GetCurrent();

                        // Enumeration order decides ties: "created" and "posted" both set
                        // PostedDate, and "modified" and "lastupdated" both set ModifiedDate, so
                        // whichever comes later in the list wins.
                        switch (prop)
                        {
                            case "name":
                                pv = pc.GetProperty("name");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }

                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                mt.Name = val;

                                break;

                            case UPLOAD_PROP_TITLE:
                                pv = pc.GetProperty(UPLOAD_PROP_TITLE);

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }

                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                mt.Name = val;
                                break;

                            case UPLOAD_PROP_DESCRIPTION:
                                pv = pc.GetProperty(UPLOAD_PROP_DESCRIPTION);

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }

                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                mt.Description = val;
                                break;

                            case "can_upload":
                                pv = pc.GetProperty("can_upload");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }
                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }

                                // Any value other than "true", in any letter case, sets
                                // IsCanUpload to false.
                                if (string.Compare("true", val, true) == 0)
                                {
                                    mt.IsCanUpload = true;
                                }
                                else
                                {
                                    mt.IsCanUpload = false;
                                }
                                break;

                            case "created":
                                pv = pc.GetProperty("created");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }
                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                try
                                {
                                    // Times arrive as whole-number strings converted by
                                    // DateTimeHelper.GetTimeFrom1970; a string that does not parse
                                    // is logged and the date is left as it was.
                                    long l = long.Parse(val);
                                    mt.PostedDate = DateTimeHelper.GetTimeFrom1970(l);
                                }
                                catch (Exception e)
                                {
                                    Loger.WriteLine("BasicThreadWorker.Metadata.MetadataCreatedTime ex {0}", e.ToString());
                                }
                                break;

                            case "posted":
                                pv = pc.GetProperty("posted");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }
                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                try
                                {
                                    long l = long.Parse(val);
                                    mt.PostedDate = DateTimeHelper.GetTimeFrom1970(l);
                                }
                                catch (Exception e)
                                {
                                    Loger.WriteLine("BasicThreadWorker.Metadata.MetadataPosted ex {0}", e.ToString());
                                }
                                break;

                            case "modified":
                                pv = pc.GetProperty("modified");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }
                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                try
                                {
                                    long l = long.Parse(val);
                                    mt.ModifiedDate = DateTimeHelper.GetTimeFrom1970(l);
                                }
                                catch (Exception e)
                                {
                                    Loger.WriteLine("BasicThreadWorker.Metadata.MetadataModifiedTime ex {0}", e.ToString());
                                }
                                break;

                            case "lastupdated":
                                pv = pc.GetProperty("lastupdated");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }
                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                try
                                {
                                    long l = long.Parse(val);
                                    mt.ModifiedDate = DateTimeHelper.GetTimeFrom1970(l);
                                }
                                catch (Exception e)
                                {
                                    Loger.WriteLine("BasicThreadWorker.Metadata.MetadataLastupdated ex {0}", e.ToString());
                                }
                                break;

                            case "NMDS.MetaData.MimeType":
                                pv = pc.GetProperty("NMDS.MetaData.MimeType");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }
                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                mt.MimeType = val;
                                break;

                            case "NMDS.MetaData.StreamType":
                                pv = pc.GetProperty("NMDS.MetaData.StreamType");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }
                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                mt.StreamType = val;
                                break;

                            case "NMDS.MetaData.ContainerFormat":
                                pv = pc.GetProperty("NMDS.MetaData.ContainerFormat");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }
                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                mt.ContainerFormat = val;
                                break;

                            case "albumId":
                                pv = pc.GetProperty("albumId");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }
                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                mt.AlbumID = val;
                                break;

                            case "url":
                                pv = pc.GetProperty("url");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }
                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                // "url" is kept only when no URL is set yet, while "largePhoto"
                                // always overwrites, so a large-photo URL wins whichever of the
                                // two comes first.
                                if (!string.IsNullOrEmpty(mt.Url))
                                {
                                    break;
                                }
                                mt.Url = val;
                                break;

                            case "largePhoto":
                                pv = pc.GetProperty("largePhoto");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }
                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                mt.Url = val;
                                break;

                            case "photoId":
                                pv = pc.GetProperty("photoId");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }
                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                mt.PhotoID = val;
                                break;

                            case "primary":
                                pv = pc.GetProperty("primary");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }
                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                mt.Primary = val;
                                break;

                            case "photoCount":
                                pv = pc.GetProperty("photoCount");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }
                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                try
                                {
                                    int count = Int32.Parse(val);
                                    mt.PhotoCount = count;
                                }
                                catch (Exception ex)
                                {
                                    Loger.WriteLine("BasicThreadWorker.Metadata.MetadataPhotoCount", ex);
                                }
                                break;

                            case "videoCount":
                                pv = pc.GetProperty("videoCount");

                                if (pv != null)
                                {
                                    str = pv as INMCFPropertyValueString;
                                    if (str != null)
                                    {
                                        val = str.Get();
                                    }
                                }
                                if (string.IsNullOrEmpty(val))
                                {
                                    break;
                                }
                                try
                                {
                                    int count = Int32.Parse(val);
                                    mt.VideoCount = count;
                                }
                                catch (Exception ex)
                                {
                                    Loger.WriteLine("BasicThreadWorker.Metadata.MetadataVideoCount", ex);
                                }
                                break;

                            default:
                                break;
                        }
                    }
                }
            }

            // An item with no usable modified time, either unset or equal to
            // DateTimeHelper.UTC1970, takes its posted time, so the later compare by ModifiedDate
            // has a value.
            if (mt.ModifiedDate == DateTime.MinValue || mt.ModifiedDate == DateTimeHelper.UTC1970)
            {
                mt.ModifiedDate = mt.PostedDate;
            }
        }

        #region
        /// <summary>
        /// Routes requests between the two workers of a site. The download worker claims only
        /// Download, ForGetNewFiles and ForGetNewFilesFromWeb. The upload worker claims every type
        /// for its site, including login and album queries.
        /// </summary>
        public bool IsMyTask(TaskItem task)
        {
            if (task.Site == snsSite)
            {
                if (isUploadThread == false)
                {
                    //accept download type request
                    if (task.WorkType == WorkType.Download ||
                        task.WorkType == WorkType.ForGetNewFiles ||
                        task.WorkType == WorkType.ForGetNewFilesFromWeb
                        )
                    {
                        return true;
                    }
                }
                else
                {
                    //accept upolad type request
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region UnInitialize

        //unit
        private void UnInitialize()
        {
            // Stops the worker. It aborts any ping, sets isExit and flags the executing item and
            // streams as cancelled. It stamps queued transfers and stores them locally, then wakes
            // the thread and waits up to 5 s twice before aborting it.
            Loger.WriteLine("BasicThreadWorker.UnInitialize Enter");
            try
            {
                if (taskThread != null)
                {
                    if (webClient != null)
                    {
                        webClient.Abort();
                    }

                    isExit = true;

                    lock (workingList)
                    {
                        //将当前的工作记录设置为用户取消状态
                        if (currentWorkingItem != null)
                        {
                            currentWorkingItem.IsCancelled = true;
                        }
                        if (currentTransferStream != null)
                        {
                            currentTransferStream.IsCancelled = true;
                        }
                        if (currentDownloadStream != null)
                        {
                            currentDownloadStream.IsCancelled = true;
                        }

                        foreach (WorkTaskItem item in workingList)
                        {
                            item.WorkEndTime = DateTime.Now;

                            if (item.WorkType == WorkType.Upload || item.WorkType == WorkType.Download)
                            {
                                // SaveTaskToLocal itself skips Completed and Failed items, so only
                                // unfinished transfers reach the paused-task store that
                                // GetLocalPausedTask reads.
                                HistoryFileHelper.SaveLatestDateTime(snsSite, isUploadThread, item.WorkEndTime);
                                if (this.isExit)
                                {
                                    if (item.TaskState != TaskState.Completed || item.TaskState != TaskState.Failed)
                                    {
                                        SaveTaskToLocal(item);
                                    }
                                }
                            }
                        }
                    }

                    // The Set lets a thread waiting for work see isExit and leave. A thread still
                    // inside a task leaves only when that task returns, which the two 5-second
                    // joins allow for.
                    addTaskEvent.Set();
                    taskThread.Join(5000);
                    if (taskThread.IsAlive) //still running
                    {
                        addTaskEvent.Set();
                        taskThread.Join(5000);
                    }
                    if (taskThread.IsAlive) //still running
                    {
                        try
                        {
                            taskThread.Abort();
                        }
                        catch (Exception e)
                        {
                            Loger.WriteLine("BasicThreadWorker.UnInitialize taskThread.Abort ex {0};", e.ToString());
                        }
                    }
                    taskThread = null;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("BasicThreadWorker.UnInitialize ex {0};", ex.ToString());
            }
            Loger.WriteLine("BasicThreadWorker.UnInitialize Leave");
        }

        //destroy
        public void Destory()
        {
            // Public shutdown. It does nothing when Init never ran or the worker is already
            // stopped, since UnInitialize sets taskThread to null.
            Loger.WriteLine("BasicThreadWorker.Destory Enter");
            if (taskThread != null)
            {
                UnInitialize();
            }
            Loger.WriteLine("BasicThreadWorker.Destory Leave");
        }

        #endregion

        #region CallBack

        /// <summary>
        /// Turns a finished, cancelled or paused item into an SnsCallback for the client, shaped by
        /// work type. For transfers it first saves the latest transfer time, and during shutdown
        /// also the unfinished item. When no client is connected, transfer results are stored as
        /// history records instead and every other type is dropped.
        /// </summary>
        private void OnTaskCompleted(WorkTaskItem aItem)
        {
            if (aItem == null) return;
            aItem.WorkEndTime = DateTime.Now;
            if (aItem.WorkType == WorkType.Upload || aItem.WorkType == WorkType.Download)
            {
                HistoryFileHelper.SaveLatestDateTime(snsSite, isUploadThread, aItem.WorkEndTime);
                if (this.isExit)
                {
                    if (aItem.TaskState != TaskState.Completed || aItem.TaskState != TaskState.Failed)
                    {
                        SaveTaskToLocal(aItem);
                    }
                }
            }

            Loger.WriteLine("BasicThreadWorker.OnTaskCompleted, Type={0}, State={1}", aItem.WorkType, aItem.TaskState);

            if (WebManager.Instance.IsClientAvailable() == false)
            {
                Loger.WriteLine("BasicThreadWorker.OnTaskCompleted Client is unavailable.");
                switch (aItem.WorkType)
                {
                    case WorkType.Upload:
                        UploadDownloadCompleted(aItem, true);
                        break;

                    case WorkType.Download:
                        UploadDownloadCompleted(aItem, true);
                        break;

                    default:
                        break;
                }
                return;
            }
            
            Loger.WriteLine("BasicThreadWorker.OnTaskCompleted ready to publish event:" + aItem.WorkType);

            SnsCallback cb = new SnsCallback();

            cb.Site = snsSite;
            cb.WorkType = aItem.WorkType;
            cb.Reason = aItem.CallbackReason;

            switch (aItem.WorkType)
            {
                case WorkType.CheckNetworkAndLoginState:
                case WorkType.ForceCheckNetworkAndLoginState:
                case WorkType.QueryNetworkAndLoginState:
                    {
                        // An internal check whose site ping failed is reported as NoNetwork,
                        // whatever reason the item carried.
                        if (aItem.IsInternal && isWebSiteAccessable == false)
                        {
                            cb.Reason = CallbackReason.NoNetwork;
                        }
                        WebSiteCallback ws = new WebSiteCallback();
                        ws.IsWebSiteAccessable = isWebSiteAccessable;
                        // Both the latest upload and the latest download times are read, whichever
                        // direction this worker handles.
                        ws.LatestUpload = HistoryFileHelper.LoadLatestDateTime(snsSite, true).Latest;
                        ws.LatestDownload = HistoryFileHelper.LoadLatestDateTime(snsSite, false).Latest;
                        foreach (string mimeType in supportedMimeType)
                        {
                            ws.SupportedMimeType.Add(mimeType);
                        }
                        cb.WebSiteInfo = ws;

                        LoginCallback loginInfo = new LoginCallback();
                        loginInfo.IsLoggedIn = isLoggedIn;
                        loginInfo.LoginUserName = loginUserName;
                        cb.LoginInfo = loginInfo;

                        Loger.WriteLine("BasicThreadWorker.OnTaskCompleted CheckNetwork And LoginState:IsWebSiteAccessable:{0}, IsLoggedIn={1}, UserName={2}, LatestUpload={3}, LatestDownload={4}",
                            ws.IsWebSiteAccessable, loginInfo.IsLoggedIn, loginInfo.LoginUserName, ws.LatestUpload, ws.LatestDownload);

                        Loger.WriteLine("BasicThreadWorker.OnTaskCompleted Publish CheckNetworkAndLoginState Event Start");
                        WebManager.Instance.Publish<SnsCallback>(cb);
                        Loger.WriteLine("BasicThreadWorker.OnTaskCompleted Publish CheckNetworkAndLoginState Event Leave");
                    }
                    break;

                // Album-list results publish the list cached by the last ForceGetAlbumList run. A
                // GetAlbumList answered early by CheckAndSendUnblockTask gets that cached list
                // too.
                case WorkType.ForceGetAlbumList:
                case WorkType.GetAlbumList:
                    {
                        AlbumListCallback al = new AlbumListCallback();
                        if (albumList != null)
                        {
                            foreach (Album a in albumList)
                            {
                                al.AlbumList.Add(a);
                                Loger.WriteLine("BasicThreadWorker.OnTaskCompleted Album Name={0}, Id={1}, Count={2}",
                                    a.Name, a.Id, a.ItemCount);
                            }
                        }
                        cb.AlbumListInfo = al;
                        Loger.WriteLine("BasicThreadWorker.OnTaskCompleted AlbumListInfo Count={0}", al.AlbumList.Count);
                        Loger.WriteLine("BasicThreadWorker.OnTaskCompleted Publish GetAlbumList Event Start");
                        WebManager.Instance.Publish<SnsCallback>(cb);
                        Loger.WriteLine("BasicThreadWorker.OnTaskCompleted Publish GetAlbumList Event Leave");
                    }
                    break;

                // Login checks report the values cached by the last HasLogin call.
                case WorkType.CheckLogin:
                    LoginCallback loginCallback = new LoginCallback();
                    loginCallback.IsLoggedIn = isLoggedIn;
                    loginCallback.LoginUserName = loginUserName;
                    cb.LoginInfo = loginCallback;
                    Loger.WriteLine("BasicThreadWorker.OnTaskCompleted Publish CheckLogin Event Start");
                    WebManager.Instance.Publish<SnsCallback>(cb);
                    Loger.WriteLine("BasicThreadWorker.OnTaskCompleted Publish CheckLogin Event Leave");
                    break;

                case WorkType.Upload:
                    UploadDownloadCompleted(aItem, false);
                    break;

                case WorkType.Download:
                    UploadDownloadCompleted(aItem, false);
                    break;

                // QueryRunning replies with the current progress of this worker's direction,
                // through the query form of the progress callback.
                case WorkType.QueryRunning:
                    if (isUploadThread)
                    {
                        Loger.WriteLine("BasicThreadWorker.OnTaskCompleted QueryRunning ---> Upload");
                        UploadProgressCallback(true);
                    }
                    else
                    {
                        Loger.WriteLine("BasicThreadWorker.OnTaskCompleted QueryRunning ---> Download");
                        DownloadProgressCallback(true);
                    }
                    break;

                case WorkType.ForGetNewFiles:
                case WorkType.ForGetNewFilesFromWeb:

                    // Lists every analyzed file by album name and ID. After a cancelled, paused or
                    // halted analysis the list is empty and TotalCount is 0.
                    int totalCount = 0;
                    NewFilesCallback nfc = new NewFilesCallback();
                    foreach (DownloadAlbum da in analyzedDownloadAlbumList)
                    {
                        totalCount += da.FileList.Count;

                        foreach (DownloadFile df in da.FileList)
                        {
                            DownloadFileInfo dfi = new DownloadFileInfo();
                            dfi.Album = da.Name;
                            dfi.AlbumID = da.ID;
                            dfi.Title = df.Name;
                            nfc.NewFilesList.Add(dfi);
                        }
                    }

                    nfc.TotalCount = totalCount;
                    cb.NewFilesCallback = nfc;
                    Loger.WriteLine("BasicThreadWorker.OnTaskCompleted Publish GetNewFiles | ForceGetNewFiles Event Start, Count={0}", totalCount);
                    WebManager.Instance.Publish<SnsCallback>(cb);
                    Loger.WriteLine("BasicThreadWorker.OnTaskCompleted Publish GetNewFiles | ForceGetNewFiles Event Leave");
                    break;
            }
        }

        /// <summary>
        /// Publishes progress for every upload this worker holds, executing or queued. With
        /// isQueryTask the message is typed QueryRunning and names Upload as the running type. With
        /// no uploads, the callback is published without a progress list. Nothing is sent while no
        /// client is connected.
        /// </summary>
        public void UploadProgressCallback(bool isQueryTask)
        {
            Loger.WriteLine("BasicThreadWorker.UploadProgressCallback");

            if (WebManager.Instance.IsClientAvailable() == false)
            {
                Loger.WriteLine("BasicThreadWorker.UploadProgressCallback Client is unavailable.");
                return;
            }

            SnsCallback sc = new SnsCallback();

            sc.Site = snsSite;
            bool isProgress = false;

            ProgressCallback pc = new ProgressCallback();
            if (isQueryTask)
            {
                sc.WorkType = WorkType.QueryRunning;
                sc.RunningType = WorkType.Upload;
            }
            else
            {
                sc.WorkType = WorkType.Upload;
            }

            lock (workingList)
            {
                if (currentWorkingItem != null)
                {
                    if (currentWorkingItem.WorkType == WorkType.Upload)
                    {
                        TaskProgress tp = FillUploadWorkingProgress(currentWorkingItem);
                        pc.ProgressList.Add(tp);
                        Loger.WriteLine("BasicThreadWorker.UploadProgressCallback Upload Progress:{0}", tp.Progress);
                        isProgress = true;
                    }
                }

                foreach (WorkTaskItem item in workingList)
                {
                    if (item.WorkType == WorkType.Upload)
                    {
                        TaskProgress tp = FillUploadWorkingProgress(item);
                        pc.ProgressList.Add(tp);
                        Loger.WriteLine("BasicThreadWorker.UploadProgressCallback Upload Progress:{0}", tp.Progress);
                        isProgress = true;
                    }
                }
            }
            if (isProgress)
            {
                sc.ProgressCallback = pc;
            }

            Loger.WriteLine("BasicThreadWorker.UploadProgressCallback Publish Upload Progress Event Start");
            WebManager.Instance.Publish<SnsCallback>(sc);
            Loger.WriteLine("BasicThreadWorker.UploadProgressCallback Publish Upload Progress Event Leave");
        }

        //Call UI for upload callback
        public void UploadProgressCallback()
        {
            UploadProgressCallback(false);
        }




        /// <summary>
        /// Same as the upload version, for downloads, except that internal downloads are left out
        /// of the progress list so automatic saves stay out of the client's progress.
        /// </summary>
        public void DownloadProgressCallback(bool isQueryTask)

        {
            Loger.WriteLine("BasicThreadWorker.DownloadProgressCallback");

            if (WebManager.Instance.IsClientAvailable() == false)
            {
                Loger.WriteLine("BasicThreadWorker.DownloadProgressCallback Client is unavailable.");
                return;
            }

            SnsCallback sc = new SnsCallback();

            sc.Site = snsSite;
            bool isProgress = false;

            ProgressCallback pc = new ProgressCallback();
            if (isQueryTask)
            {
                sc.WorkType = WorkType.QueryRunning;
                sc.RunningType = WorkType.Download;
            }
            else
            {
                sc.WorkType = WorkType.Download;
            }

            lock (workingList)
            {
                if (currentWorkingItem != null)
                {
                    if (currentWorkingItem.IsInternal == false && currentWorkingItem.WorkType == WorkType.Download)
                    {
                        TaskProgress tp = FillDownloadWorkingProgress(currentWorkingItem);
                        pc.ProgressList.Add(tp);
                        Loger.WriteLine("BasicThreadWorker.DownloadProgressCallback Download Progress:{0}", tp.Progress);
                        isProgress = true;
                    }
                }
                foreach (WorkTaskItem item in workingList)
                {
                    if (item.WorkType == WorkType.Download && item.IsInternal == false)
                    {
                        TaskProgress tp = FillDownloadWorkingProgress(item);
                        pc.ProgressList.Add(tp);
                        Loger.WriteLine("BasicThreadWorker.DownloadProgressCallback Download Progress:{0}", tp.Progress);
                        isProgress = true;
                    }
                }
            }
            if (isProgress)
            {
                sc.ProgressCallback = pc;
            }

            Loger.WriteLine("BasicThreadWorker.DownloadProgressCallback Publish Download Progress Event Start");
            WebManager.Instance.Publish<SnsCallback>(sc);
            Loger.WriteLine("BasicThreadWorker.DownloadProgressCallback Publish Download Progress Event Leave");
        }

        //Call UI for download callback
        public void DownloadProgressCallback()
        {
            DownloadProgressCallback(false);
        }

        /// <summary>
        /// Announces AutoUpload to the client. The progress it attaches is built from non-internal
        /// download items, the same selection DownloadProgressCallback uses.
        /// </summary>
        private void UploadStarted()
        {
            Loger.WriteLine("BasicThreadWorker.UploadStarted");

            if (WebManager.Instance.IsClientAvailable() == false)
            {
                Loger.WriteLine("BasicThreadWorker.UploadStarted Client is unavailable.");
                return;
            }

            SnsCallback sc = new SnsCallback();

            sc.Site = snsSite;
            sc.WorkType = WorkType.AutoUpload;

            ProgressCallback pc = new ProgressCallback();
            bool isProgress = false;

            lock (workingList)
            {
                if (currentWorkingItem != null)
                {
                    if (currentWorkingItem.IsInternal == false && currentWorkingItem.WorkType == WorkType.Download)
                    {
                        TaskProgress tp = FillDownloadWorkingProgress(currentWorkingItem);
                        pc.ProgressList.Add(tp);
                        Loger.WriteLine("BasicThreadWorker.UploadStarted Download Progress:{0}", tp.Progress);
                        isProgress = true;
                    }
                }
                foreach (WorkTaskItem item in workingList)
                {
                    if (item.WorkType == WorkType.Download && item.IsInternal == false)
                    {
                        TaskProgress tp = FillDownloadWorkingProgress(item);
                        pc.ProgressList.Add(tp);
                        Loger.WriteLine("BasicThreadWorker.UploadStarted Download Progress:{0}", tp.Progress);
                        isProgress = true;
                    }
                }
            }
            if (isProgress)
            {
                sc.ProgressCallback = pc;
            }
            Loger.WriteLine("BasicThreadWorker.UploadStarted Publish UploadStarted Event Start");
            WebManager.Instance.Publish<SnsCallback>(sc);
            Loger.WriteLine("BasicThreadWorker.UploadStarted Publish UploadStarted Event Leave");
        }

        /// <summary>
        /// Announces an AutoDownload start with no progress data. DoWork calls it when a download
        /// begins, and CheckAndResumeTask calls it when a halted user download is resumed.
        /// </summary>
        private void DownloadStarted()
        {
            Loger.WriteLine("BasicThreadWorker.DownloadStarted");

            if (WebManager.Instance.IsClientAvailable() == false)
            {
                Loger.WriteLine("BasicThreadWorker.DownloadStarted Client is unavailable.");
                return;
            }

            SnsCallback sc = new SnsCallback();

            sc.Site = snsSite;
            sc.WorkType = WorkType.AutoDownload;
            Loger.WriteLine("BasicThreadWorker.DownloadStarted Publish AutoDownloadStarted Event Start");
            WebManager.Instance.Publish<SnsCallback>(sc);
            Loger.WriteLine("BasicThreadWorker.DownloadStarted Publish AutoDownloadStarted Event Leave");
        }

        /// <summary>
        /// Builds the completion record of a transfer: times, final state, user name, and one entry
        /// per file with its outcome and error. With isOffline the record is added to the site's
        /// history records for QueryRunning0 to replay later; otherwise it is published now.
        /// </summary>
        private void UploadDownloadCompleted(WorkTaskItem aItem, bool isOffline)
        {
            SnsCallback sc = new SnsCallback();

            sc.Site = snsSite;
            sc.WorkType = aItem.WorkType;

            TaskCompletedCallback tc = new TaskCompletedCallback();
            sc.TaskCompletedCallback = tc;

            tc.StartTime = aItem.WorkStartTime;
            tc.EndTime = aItem.WorkEndTime;
            tc.ResumedTime = aItem.WorkResumedTime;

            tc.IsAllTaskCompleted = true;
            sc.Reason = aItem.CallbackReason;
            tc.TaskState = aItem.TaskState;
            tc.LoginUserName = this.loginUserName;

            // isTaskSuccessed stays true only while no file has succeeded. Example: an upload that
            // ended Completed with three files, all failed, still has the flag true and has files,
            // so its reported state becomes Failed. One successful file keeps it Completed.
            bool isTaskSuccessed = true;
            bool hasFiles = false;

            if (aItem.WorkType == WorkType.Upload)
            {
                Loger.WriteLine("BasicThreadWorker.UploadDownloadCompleted Upload complted file list:");
                if (aItem.WorkUploadTask != null && aItem.WorkUploadTask.UploadFileList != null)
                {
                    foreach (WorkUploadFile wuf in aItem.WorkUploadTask.UploadFileList)
                    {
                        hasFiles = true;
                        CompletedUploadFileInfo cuf = new CompletedUploadFileInfo();
                        cuf.FilePath = wuf.FilePath;
                        cuf.ToAlbum = aItem.WorkUploadTask.AlbumName;
                        cuf.IsSuccessed = (wuf.State == TaskState.Success);
                        cuf.ErrorInfo = wuf.ErrorInfo;
                        if (wuf.State == TaskState.Success)
                        {
                            isTaskSuccessed = false;
                        }
                        tc.UploadFilelList.Add(cuf);

                        Loger.WriteLine("BasicThreadWorker.UploadDownloadCompleted --File:{0}, Album:{1}, State:{2}",
                            cuf.FilePath, cuf.ToAlbum, wuf.State);
                        if (null != cuf.ErrorInfo)
                        {
                            Loger.WriteLine("BasicThreadWorker.UploadDownloadCompleted --=--ErrorCode:{0}, Message:{1}",
                                cuf.ErrorInfo.ErrorCode, cuf.ErrorInfo.ErrorMessage);
                        }
                    }
                }
            }
            else if (aItem.WorkType == WorkType.Download)
            {
                if (aItem.WorkDownloadTask != null && aItem.WorkDownloadTask.DownloadedAlbumList != null)
                {
                    // Download results list every file of every album recorded on the task,
                    // including files a pause or halt left NotStart.
                    foreach (DownloadAlbum dal in aItem.WorkDownloadTask.DownloadedAlbumList)
                    {
                        foreach (DownloadFile df in dal.FileList)
                        {
                            hasFiles = true;
                            DownloadFileInfo dfi = new DownloadFileInfo();
                            dfi.AlbumID = dal.ID;
                            dfi.Album = dal.Name;
                            dfi.DestPath = df.DownloadDest;
                            dfi.IsSuccessed = (df.DownloadState == TaskState.Completed);
                            dfi.Title = df.Name;
                            dfi.ErrorInfo = df.ErrorInfo;
                            if (df.DownloadState == TaskState.Completed)
                            {
                                isTaskSuccessed = false;
                            }
                            tc.DownloadFilelList.Add(dfi);
                            
                            Loger.WriteLine("BasicThreadWorker.UploadDownloadCompleted --File:{0}, Album:{1}, State:{2}, Dest:{3}",
                                dfi.Title, dfi.Album, df.DownloadState, dfi.DestPath);
                            if (null != dfi.ErrorInfo)
                            {
                                Loger.WriteLine("BasicThreadWorker.UploadDownloadCompleted --=--ErrorCode:{0}, Message:{1}",
                                    dfi.ErrorInfo.ErrorCode, dfi.ErrorInfo.ErrorMessage);
                            }
                        }
                    }
                }
            }

            if (tc.TaskState == TaskState.Completed)
            {
                if (isTaskSuccessed)
                {
                    if (hasFiles)
                    {
                        tc.TaskState = TaskState.Failed;
                    }
                }
            }

            if (isOffline)
            {
                //Is running off line mode, save history records
                Loger.WriteLine("BasicThreadWorker.UploadDownloadCompleted Off Line mode, Save History Records Enter");
                // Written under the workingList lock, the same lock the QueryRunning0 path holds
                // while it reads and clears these records.
                lock (workingList)
                {
                    HistoryFileHelper.SaveHistoryRecords(snsSite, sc);
                }
                Loger.WriteLine("BasicThreadWorker.UploadDownloadCompleted Off Line mode, Save History Records, Leave");
            }
            else
            {
                Loger.WriteLine("BasicThreadWorker.UploadDownloadCompleted Publish Completed Event Start");
                WebManager.Instance.Publish<SnsCallback>(sc);
                Loger.WriteLine("BasicThreadWorker.UploadDownloadCompleted Publish Completed Event Leave");
            }
        }

        /// <summary>
        /// Progress is the share of completed files plus the current file's share scaled by its own
        /// progress. Example: 4 files, 1 completed, current file at 50: 25 + 12.5 = 37.5. The
        /// stored value never goes down and is capped at 100. The item must carry a WorkUploadTask
        /// with a file list.
        /// </summary>
        private TaskProgress FillUploadWorkingProgress(WorkTaskItem ta)
        {
            TaskProgress tp = new TaskProgress();
            tp.TaskState = ta.TaskState;
            tp.TotalNumber = ta.WorkUploadTask.UploadFileList.Count;
            tp.FailedNumber = ta.WorkUploadTask.FailedNumber;
            tp.SuccessedNumber = ta.WorkUploadTask.SuccessedNumber;
            tp.CompletedNumber = ta.WorkUploadTask.CompletedNumber;
            if (ta.WorkUploadTask.CurrentItem != null)
            {
                tp.CurrentItemProgress = ta.WorkUploadTask.CurrentItem.Progress;
            }
            if (tp.TotalNumber > 0)
            {
                double d = (double)tp.CompletedNumber / (double)tp.TotalNumber * 100 + (1.0 / tp.TotalNumber) * tp.CurrentItemProgress;
                if (d > ta.Progress)
                {
                    ta.Progress = d;
                }
                if (ta.Progress > 100)
                {
                    ta.Progress = 100;
                }
            }
            tp.Progress = ta.Progress;
            return tp;
        }

        /// <summary>
        /// Totals the files of the albums recorded on the download task; the progress is whatever
        /// Download and the file streams last set. Without a download task, both are left unset.
        /// </summary>
        private TaskProgress FillDownloadWorkingProgress(WorkTaskItem ta)
        {
            TaskProgress tp = new TaskProgress();
            tp.TaskState = ta.TaskState;
            if (ta.WorkDownloadTask != null)
            {
                foreach (DownloadAlbum da in ta.WorkDownloadTask.DownloadedAlbumList)
                {
                    tp.TotalNumber += da.FileList.Count;
                }
                tp.Progress = ta.WorkDownloadTask.Progress;
            }
            return tp;
        }
        #endregion

        #region For Download
        /// <summary>
        /// Reads the download history for this site and user; a missing file yields an empty
        /// history. A file that fails to deserialize is deleted and an empty history is returned,
        /// so every site file is then treated as new.
        /// </summary>
        protected SiteDownloaded LoadDownloadedHistoryFromFile()
        {
            Loger.WriteLine("BasicThreadWorker.LoadDownloadedHistoryFromFile Enter");
            SiteDownloaded sd = new SiteDownloaded();

            string xmlFile = HistoryFileHelper.GetHistoryConfigFile(snsSite, loginUserName);

            if (!File.Exists(xmlFile))
            {
                Loger.WriteLine("BasicThreadWorker.LoadDownloadedHistoryFromFile File is not Exists");
                return sd;
            }

            try
            {
                XmlSerializer reader = new XmlSerializer(typeof(SiteDownloaded));
                using (Stream fs = File.OpenRead(xmlFile))
                {
                    using (System.Xml.XmlReader xr = System.Xml.XmlReader.Create(fs))
                    {
                        object obj = reader.Deserialize(xr);
                        sd = obj as SiteDownloaded;
                    }
                }
            }
            catch (Exception e)
            {

                Loger.WriteLine("BasicThreadWorker.LoadDownloadedHistoryFromFile Deserialize Failed:", e);
                File.Delete(xmlFile);
            }
            Loger.WriteLine("BasicThreadWorker.LoadDownloadedHistoryFromFile Leave");
            return sd;

        }

        /// <summary>
        /// Overwrites the history XML with downloadedFiles. The empty prefix and namespace pair
        /// keeps the default xsi and xsd declarations off the root element. Returns false after
        /// logging any failure.
        /// </summary>
        protected bool SaveDownloadedHistoryToFile(SiteDownloaded downloadedFiles)
        {
            Loger.WriteLine("BasicThreadWorker.SaveDownloadedHistoryToFile Enter");

            string xmlFile = HistoryFileHelper.GetHistoryConfigFile(snsSite, loginUserName);
            bool isOK = false;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SiteDownloaded));
                StreamWriter writer = new StreamWriter(xmlFile);
                XmlSerializerNamespaces xsn = new XmlSerializerNamespaces();
                xsn.Add(string.Empty, string.Empty);
                serializer.Serialize(writer, downloadedFiles, xsn);
                writer.Close();

                isOK = true;
            }
            catch (Exception e)
            {
                Loger.WriteLine("BasicThreadWorker.SaveDownloadedHistoryToFile XmlSerializer Failed:", e);
                isOK = false;
            }
            Loger.WriteLine("BasicThreadWorker.SaveDownloadedHistoryToFile Leave");
            return isOK;
        }
        #endregion

        #region For Analyze
        /// <summary>
        /// Returns a new album holding only the site files to fetch, and updates the in-memory
        /// history to match. An album absent from history has all its files queued and is added to
        /// history as the returned album. In a known album, a file is queued when its ID is new or
        /// its ModifiedDate differs. Example: history A(t1), B(t1); site A(t1), B(t2), C: returns B
        /// and C.
        /// </summary>
        protected DownloadAlbum CompareAlbumFiles(DownloadAlbum dal, SiteDownloaded downloadedFiles)
        {
            if (dal == null)
            {
                return null;
            }
            DownloadAlbum dlAlbum = new DownloadAlbum();
            dlAlbum.ID = dal.ID;

            dlAlbum.Description = dal.Description;
            dlAlbum.Name = dal.Name;
            dlAlbum.ModifiedDate = dal.ModifiedDate;
            dlAlbum.PostedDate = dal.PostedDate;
            dlAlbum.IsRoot = dal.IsRoot;

            DownloadAlbum dda = FindDownloadedAlbum(dal, downloadedFiles);
            if (dda == null)
            {
                foreach (DownloadFile df in dal.FileList)
                {
                    df.DownloadState = TaskState.NotStart;
                    dlAlbum.FileList.Add(df);
                }
                downloadedFiles.DownloadAlbumList.Add(dlAlbum);
            }
            else
            {
                foreach (DownloadFile df in dal.FileList)
                {
                    bool isNewFile = true;
                    bool isFileChanged = true;
                    DownloadFile tmpDf = null;
                    foreach (DownloadFile ddf in dda.FileList)
                    {
                        if (df.ID == ddf.ID)
                        {
                            isNewFile = false;
                            tmpDf = ddf;
                            if (df.ModifiedDate == ddf.ModifiedDate)
                            {
                                isFileChanged = false;
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    if (isNewFile)
                    {
                        df.DownloadState = TaskState.NotStart;
                        dlAlbum.FileList.Add(df);
                        dda.FileList.Add(df);
                    }
                    else if (isFileChanged)
                    {
                        df.DownloadState = TaskState.NotStart;
                        dda.FileList.Remove(tmpDf);
                        dda.FileList.Add(df);
                        dlAlbum.FileList.Add(df);
                    }
                }
            }
            return dlAlbum;
        }

        /// <summary>
        /// A root album matches the first history album with both ID and name empty, which is how
        /// VerifiyDownloadedHistory marks roots; any other album matches by exact, case-sensitive
        /// ID.
        /// </summary>
        private DownloadAlbum FindDownloadedAlbum(DownloadAlbum dal, SiteDownloaded downloadedFiles)
        {
            if (downloadedFiles == null || downloadedFiles.DownloadAlbumList == null)
            {
                return null;
            }
            DownloadAlbum result = null;
            foreach (DownloadAlbum al in downloadedFiles.DownloadAlbumList)
            {
                if (dal.IsRoot)
                {
                    if (string.IsNullOrEmpty(al.ID) && string.IsNullOrEmpty(al.Name))
                    {
                        result = al;
                        break;
                    }
                }
                else
                {
                    if (dal.ID == al.ID)
                    {
                        result = al;
                        break;
                    }
                }

            }
            return result;
        }

        #endregion

        #region Other
        /// <summary>
        /// Takes the first two characters of filePath as the drive, for example "E:" from
        /// "E:\clips\a.mp4". A failed file on a drive that no longer exists sets the executing
        /// item's reason to DiskIsFull and returns true. filePath needs at least two characters.
        /// </summary>
        protected bool IsFailedForSourceDeviceRemoved(TaskState taskState, string filePath)
        {
            string drive = filePath.Substring(0, 2);
            if (taskState == TaskState.Failed && !System.IO.Directory.Exists(drive))
            {
                currentWorkingItem.CallbackReason = CallbackReason.DiskIsFull;
                return true;
            }
            return false;
        }

        #endregion

        #endregion

        #region Virtual Methods
        /// <summary>
        /// Provider-specific parts. Upload transfers an item's files, and GetAlbumList and
        /// GetWebSiteFilesInAlbum list the site. GetItemDownloadUrl is asked for a URL when a
        /// Flickr file has none, and AddExtraMimeType extends the supported types.
        /// </summary>
        protected abstract void Upload(WorkTaskItem aItem);
        protected abstract IList<Album> GetAlbumList();
        protected abstract string GetItemDownloadUrl(string id);
        protected abstract bool GetWebSiteFilesInAlbum(DownloadAlbum dal);
        protected abstract void AddExtraMimeType(IList<string> supportedMimeType);

        #endregion

        #region Download Files
        /// <summary>
        /// Fetches an album's pending files into its local folder, one at a time, on the worker
        /// thread. It returns false without work when myfilesDir is null or when the folder cannot
        /// be created, the latter with reason DiskIsFull. An empty album returns true. Files
        /// already Completed or UserCanceled are skipped, so a resumed task continues where it
        /// stopped.
        /// </summary>
        protected bool DownloadNewFiles(DownloadAlbum album)
        {
            if (myfilesDir == null)
            {
                return false;
            }

            if (album == null || album.FileList == null || album.FileList.Count == 0)
            {
                return true;
            }

            double topProgress = album.ProgressStart;
            double progressTake = album.ProgressTake;

            // Folders come from HistoryFileHelper per site and user, so loginUserName must already
            // be set.
            string downloadPath = HistoryFileHelper.GetDownloadPath(snsSite, loginUserName);
            string albumPath = string.Empty;
            bool isDownloadDriveRemovable = false;

            // Root albums go into the download folder itself for Flickr and into its "My Videos"
            // folder for Facebook; other albums get a subfolder named by LocalFixedName.
            if (album.IsRoot)
            {
                if (snsSite == SnsSite.Flickr)
                {
                    albumPath = downloadPath;
                }
                if (snsSite == SnsSite.Facebook)
                {
                    albumPath = Path.Combine(downloadPath, "My Videos");
                }
            }
            else
            {
                albumPath = Path.Combine(downloadPath, album.LocalFixedName);
            }
            if (!string.IsNullOrEmpty(albumPath))
            {
                DriveInfo di = new DriveInfo(albumPath);
                // When the destination is on a network drive, a folder that vanishes is reported
                // as lost network rather than as a full disk.
                if (di.DriveType == DriveType.Network)
                {
                    isDownloadDriveRemovable = true;
                }
            }

            double sigleProgress = 0;
            int currentFile = 0;
            if (progressTake != 0)
            {
                // Each file advances progress by the album's share divided by its file count.
                // Example: a share of 59.25 over 30 files is 1.975 per file, so after the third
                // file, skipped ones included, progress is 20 + 5.925 = 25.925.
                sigleProgress = (double)1 / album.FileList.Count * progressTake;
            }

            try
            {
                if (!System.IO.Directory.Exists(albumPath))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(albumPath);
                    }
                    catch (Exception)
                    {
                        currentWorkingItem.CallbackReason = CallbackReason.DiskIsFull;
                        return false;
                    }
                }

                foreach (DownloadFile df in album.FileList)
                {
                    currentFile++;

                    // Checked before each file, so cancel, pause and halt stop the album between
                    // files; the running stream is stopped separately through its own flags.
                    if (currentWorkingItem.IsCancelled == true || currentWorkingItem.IsPaused == true || currentWorkingItem.IsHalted == true)
                    {
                        break;
                    }

                    if (df.DownloadState != TaskState.Completed && df.DownloadState != TaskState.UserCanceled)
                    {
                        //check disk drive
                        if (!System.IO.Directory.Exists(albumPath))
                        {
                            df.DownloadState = TaskState.Failed;
                            if (isDownloadDriveRemovable)
                            {
                                currentWorkingItem.CallbackReason = CallbackReason.NoNetwork;
                                break;
                            }
                            else
                            {
                                currentWorkingItem.CallbackReason = CallbackReason.DiskIsFull;
                                break;
                            }
                        }
                        // Reads the component's current error code before the attempt.
                        CleanErrorCode();
                        df.DownloadState = TaskState.Working;

                        // The destination is the album folder plus the file's LocalFixedName, the
                        // same path VerifyAlbum checks later.
                        df.DownloadDest = System.IO.Path.Combine(albumPath, df.LocalFixedName);

                        Utilities.Log.Loger.WriteLine("BasicThreadWorker.DownloadNewFiles Start download File: ID={0}, Url: {1}, DestPath: {2}",
                            df.ID, df.Url == null ? "" : df.Url, albumPath);
                        try
                        {
                            bool isDownloadOK = false;
                            // Flickr files listed without a URL ask the derived class for one
                            // before downloading.
                            if (String.IsNullOrEmpty(df.Url) && this.snsSite == SnsSite.Flickr)
                            {
                                Utilities.Log.Loger.WriteLine("BasicThreadWorker.DownloadNewFiles Start download File: ID={0}, Url empty get again!", df.ID);
                                df.Url = GetItemDownloadUrl(df.ID);
                                Utilities.Log.Loger.WriteLine("BasicThreadWorker.DownloadNewFiles Start download File: ID={0}, Url Get: {1}",
                                df.ID, df.Url);
                            }

                            // HTTPS URLs are fetched directly. Anything else, including no URL, is
                            // read through the component's stream accessor for the item ID, and a
                            // null stream marks the file Failed.
                            if (!string.IsNullOrEmpty(df.Url)&& df.Url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                            {
                                // The stream receives the download progress delegate and is stored
                                // in currentDownloadStream, so cancel, pause and halt can reach it
                                // while SaveToFile runs.
                                currentDownloadStream = new HttpsDownloadFileStream(df.Url, df.DownloadDest, df, this.downloadProgressCallback);
                                isDownloadOK = currentDownloadStream.SaveToFile();
                            }
                            else
                            {
                                IStream nmStream = myfilesDir.GetAccessorForId(df.ID, NMDS_ACCESSOR_STREAM) as IStream;
                                if (nmStream != null)
                                {
                                    currentDownloadStream = new OnlineDownloadFileStream(nmStream, df.DownloadDest, df, this.downloadProgressCallback);
                                    isDownloadOK = currentDownloadStream.SaveToFile();
                                }
                                else
                                {
                                    df.DownloadState = TaskState.Failed;
                                }
                            }

                            if (isDownloadOK)
                            {
                                // Only successful files count toward CompletedNumber, which DoWork
                                // later reports; progress advances for failed files too.
                                currentWorkingItem.WorkDownloadTask.CompletedNumber++;
                            }
                            currentWorkingItem.WorkDownloadTask.SetProgress(topProgress + currentFile * sigleProgress);
                            this.downloadProgressCallback();
                        }
                        catch (Exception ex)
                        {
                            df.DownloadState = TaskState.Failed;
                            Utilities.Log.Loger.WriteLine("BasicThreadWorker.DownloadNewFiles Download File Error", ex);
                        }

                        // The component's error info is attached after every attempt, whether it
                        // succeeded or not.
                        df.ErrorInfo = GetErrorCode(ErrorType.Web);
                        Utilities.Log.Loger.WriteLine("BasicThreadWorker.DownloadNewFiles Start download File: Finished");
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("BasicThreadWorker.DownloadNewFiles ex {0}", ex.ToString());
            }

            return true;
        }
        /// <summary>
        /// Prunes the loaded history against the disk. Each album's root flag is set from an empty
        /// ID and name, and files whose local copy fails VerifyAlbum are removed. Non-root albums
        /// whose folder is gone are removed too. Returns false only for a null history or album
        /// list.
        /// </summary>
        protected bool VerifiyDownloadedHistory(SiteDownloaded downloadedFiles)
        {
            if (downloadedFiles == null || downloadedFiles.DownloadAlbumList == null)
            {
                return false;
            }
            IList<DownloadAlbum> invalidAlbum = new List<DownloadAlbum>();
            foreach (DownloadAlbum al in downloadedFiles.DownloadAlbumList)
            {
                bool isRoot = false;
                if (string.IsNullOrEmpty(al.ID) && string.IsNullOrEmpty(al.Name))
                {
                    isRoot = true;
                }
                al.IsRoot = isRoot;

                IList<DownloadFile> invalidFile = VerifyAlbum(al, isRoot);
                if (invalidFile != null)
                {
                    foreach (DownloadFile df in invalidFile)
                    {
                        al.FileList.Remove(df);
                    }
                }

                if (!al.IsLocalValid)
                {
                    invalidAlbum.Add(al);
                }
            }
            foreach (DownloadAlbum al in invalidAlbum)
            {
                downloadedFiles.DownloadAlbumList.Remove(al);
            }

            return true;
        }
        /// <summary>
        /// Returns the files whose local copy is missing, or whose last write time differs from the
        /// recorded LocalModifiedDateUtc by 60 seconds or more. It also sets IsLocalValid on the
        /// album and on each file. Example: 45 seconds apart is kept; 90 seconds apart is returned.
        /// </summary>
        protected IList<DownloadFile> VerifyAlbum(DownloadAlbum album, bool isRoot)
        {
            IList<DownloadFile> invalidFile = new List<DownloadFile>();

            if (album == null || album.FileList == null)
            {
                return invalidFile;
            }
            string downloadPath = HistoryFileHelper.GetDownloadPath(snsSite, loginUserName);

            string albumPath = string.Empty;

            if (isRoot)
            {
                if (snsSite == SnsSite.Flickr)
                {
                    albumPath = downloadPath;
                }
                if (snsSite == SnsSite.Facebook)
                {
                    albumPath = Path.Combine(downloadPath, "My Videos");
                }
            }
            else
            {
                albumPath = Path.Combine(downloadPath, album.LocalFixedName);
            }

            //Verify if album is valid
            if (!isRoot && !Directory.Exists(albumPath))
            {
                album.IsLocalValid = false;
            }
            else
            {
                album.IsLocalValid = true;
            }

            //Verify if files is valid
            foreach (DownloadFile df in album.FileList)
            {
                df.IsLocalValid = false;
                string downloadedLocalFile = Path.Combine(albumPath, df.LocalFixedName);
                if (File.Exists(downloadedLocalFile))
                {
                    FileInfo fi = new FileInfo(downloadedLocalFile);
                    Loger.WriteLine("BasicThreadWorker.VerifyAlbum LastWriteTimeUtc:" + fi.LastWriteTimeUtc.ToString() + "---LocalModifiedDateUtc:" + df.LocalModifiedDateUtc.ToString());
                    TimeSpan timeSpan = fi.LastWriteTimeUtc - df.LocalModifiedDateUtc;
                    Loger.WriteLine("BasicThreadWorker.VerifyAlbum timeSpan.Seconds:" + timeSpan.Seconds.ToString());
                    if (Math.Abs(timeSpan.TotalSeconds) < 60)
                    {
                        df.IsLocalValid = true;
                    }
                    Loger.WriteLine("BasicThreadWorker.VerifyAlbum IsLocalValid:" + df.IsLocalValid.ToString());
                }
                if (!df.IsLocalValid)
                {
                    invalidFile.Add(df);
                }
            }

            return invalidFile;
        }
        #endregion

        #region For Block

        /// <summary>
        /// Called by AddTask under the workingList lock. True means the request needs no queue
        /// slot: it was answered at once from cached state, replayed from stored records, or a
        /// matching task is already running or queued. False tells AddTask to queue it.
        /// </summary>
        private bool CheckAndSendUnblockTask(WorkTaskItem aItem)
        {
            if (aItem == null)
            {
                return true;
            }

            // Query requests never wait: they are marked Completed and answered from the current
            // state.
            if (aItem.WorkType == WorkType.QueryRunning || aItem.WorkType == WorkType.QueryNetworkAndLoginState) 
            {
                aItem.TaskState = TaskState.Completed;
                OnTaskCompleted(aItem);
                return true;
            }

            if (currentWorkingItem != null)
            {
                if (currentWorkingItem.WorkType == WorkType.Upload || currentWorkingItem.WorkType == WorkType.Download)
                {
                    //当上传或者下载时，如果加入了获取列表或者状态的Action，Provider会处于Busy而挂起
                    //所以当接收到这两类Action时，首先判断当前是否在忙，如果在忙则返回空，不会加入列表
                    if (aItem.WorkType == WorkType.GetAlbumList || aItem.WorkType == WorkType.CheckNetworkAndLoginState)
                    {
                        aItem.TaskState = TaskState.Completed;
                        OnTaskCompleted(aItem);
                        return true;
                    }
                }
            }

            // After a forced check has finished, plain checks are answered from its cached
            // results.
            if (isNetworkCheckFinished && aItem.WorkType == WorkType.CheckNetworkAndLoginState)
            {
                aItem.TaskState = TaskState.Completed;
                OnTaskCompleted(aItem);
                return true;
            }

            // QueryRunning0 replays stored offline completion records. Each one is republished
            // with WorkType set to QueryRunning0 and its original type in RunningType, and then
            // the store is cleared. The publishing happens even when the client check fails; only
            // a log line differs.
            if (aItem.WorkType == WorkType.QueryRunning0)
            {
                aItem.TaskState = TaskState.Completed;
                if (WebManager.Instance.IsClientAvailable() == false)
                {
                    Loger.WriteLine("BasicThreadWorker.CheckAndSendUnblockTask GetHistoryRecords, Client is unavailable.");
                }
                Loger.WriteLine("BasicThreadWorker.CheckAndSendUnblockTask Get History Records Enter");
                lock (workingList)
                {
                    HistoryRecords hr = HistoryFileHelper.LoadHistoryRecords(snsSite);
                    if (hr != null && hr.RecordsList != null)
                    {
                        foreach (SnsCallback sc in hr.RecordsList)
                        {
                            WorkType wt = sc.WorkType;
                            sc.WorkType = WorkType.QueryRunning0;
                            sc.RunningType = wt;
                            Loger.WriteLine("BasicThreadWorker.CheckAndSendUnblockTask Publish History Records Enter");
                            WebManager.Instance.Publish<SnsCallback>(sc);
                            Loger.WriteLine("BasicThreadWorker.CheckAndSendUnblockTask Publish History Records Enter");  
                        }
                    }
                    HistoryFileHelper.CleanHistoryRecords(snsSite);
                }
                Loger.WriteLine("BasicThreadWorker.CheckAndSendUnblockTask Get History Records, Leave");  
                return true;
            }

            // Forced album lists and forced checks are not queued twice. A request that matches
            // the executing one or a queued one is dropped without a reply of its own.
            if (aItem.WorkType == WorkType.ForceGetAlbumList)
            {
                if (currentWorkingItem != null && currentWorkingItem.WorkType == WorkType.ForceGetAlbumList)
                {
                    Loger.WriteLine("BasicThreadWorker.CheckAndSendUnblockTask currentWorkingItem is ForceGetAlbumList Don't need insert");
                    return true;
                }

                foreach (WorkTaskItem item in workingList)
                {
                    if (item.WorkType == WorkType.ForceGetAlbumList)
                    {
                        Loger.WriteLine("BasicThreadWorker.CheckAndSendUnblockTask Working list include ForceGetAlbumList, Don't need insert");
                        return true;
                    }
                }
            }

            if (aItem.WorkType == WorkType.ForceCheckNetworkAndLoginState)
            {
                if (currentWorkingItem != null && currentWorkingItem.WorkType == WorkType.ForceCheckNetworkAndLoginState)
                {
                    Loger.WriteLine("BasicThreadWorker.CheckAndSendUnblockTask currentWorkingItem is ForceCheckNetworkAndLoginState Don't need insert");
                    return true;
                }

                foreach (WorkTaskItem item in workingList)
                {
                    if (item.WorkType == WorkType.ForceCheckNetworkAndLoginState)
                    {
                        Loger.WriteLine("BasicThreadWorker.CheckAndSendUnblockTask Working list include ForceCheckNetworkAndLoginState, Don't need insert");
                        return true;
                    }
                }
            }

            // A web new-files request is dropped while a web new-files request or a download is
            // running or queued.
            if (aItem.WorkType == WorkType.ForGetNewFilesFromWeb)
            {
                if (currentWorkingItem != null)
                {
                    if (currentWorkingItem.WorkType == WorkType.ForGetNewFilesFromWeb
                        || currentWorkingItem.WorkType == WorkType.Download
                        )
                    {
                        Loger.WriteLine("BasicThreadWorker.CheckAndSendUnblockTask currentWorkingItem is ForceGetNewFiles or Download, Don't need insert");
                        return true;
                    }
                }

                foreach (WorkTaskItem item in workingList)
                {
                    if (item.WorkType == WorkType.ForGetNewFilesFromWeb
                        || item.WorkType == WorkType.Download
                        )
                    {
                        Loger.WriteLine("BasicThreadWorker.CheckAndSendUnblockTask Working list include ForceGetNewFiles or Download, Don't need insert");
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Snapshot of site, direction, type and state for each queued item plus the executing one,
        /// taken under the lock.
        /// </summary>
        public IList<TaskGeneralInfo> GetTaskGenaralInfo()
        {
            IList<TaskGeneralInfo> tgiList = new List<TaskGeneralInfo>();

            lock (workingList)
            {
                foreach (WorkTaskItem item in workingList)
                {
                    TaskGeneralInfo tgi = new TaskGeneralInfo();
                    tgi.Site = snsSite;
                    tgi.IsUpload = this.isUploadThread;
                    tgi.WorkType = item.WorkType;
                    tgi.TaskState = item.TaskState;
                    tgiList.Add(tgi);
                }

                if (currentWorkingItem != null)
                {
                    TaskGeneralInfo tgi = new TaskGeneralInfo();
                    tgi.Site = snsSite;
                    tgi.IsUpload = this.isUploadThread;
                    tgi.WorkType = currentWorkingItem.WorkType;
                    tgi.TaskState = currentWorkingItem.TaskState;
                    tgiList.Add(tgi);
                }
            }

            return tgiList;
        }

        /// <summary>
        /// True when auto-save is on, the site is not blocked, and the elapsed time plus 10 minutes
        /// reaches the setting's interval. Example: interval 60 and 50 minutes since
        /// ResetCheckNewFileTime: 50 + 10 = 60, so the check is due.
        /// </summary>
        public bool IsTimeToCheckNewFile()
        {
            BackItUp.Sns.SnsSetting ss = BackItUp.Sns.SnsSettingHelper.GetSetting(snsSite);

            if (!ss.IsBlocked && ss.IsAutoSave)
            {
                if ((DateTime.Now - lastAutoSaveTime).TotalMinutes + 10 >= ss.CheckIntervalMinutes)
                {
                    return true;
                }
            }
            return false;
        }
        public void ResetCheckNewFileTime()
        {
            lastAutoSaveTime = DateTime.Now;
        }
        /// <summary>
        /// Same test as the first half of IsTimeToCheckNewFile; DoWork uses it to drop queued
        /// automatic downloads once auto-save is off.
        /// </summary>
        public bool IsAutoSaveChecked()
        {
            BackItUp.Sns.SnsSetting ss = BackItUp.Sns.SnsSettingHelper.GetSetting(snsSite);

            if (!ss.IsBlocked && ss.IsAutoSave)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Entry point for network changes: a gain resumes halted work, and a loss halts running
        /// and queued transfers.
        /// </summary>
        public void SetNetworkState(bool IsAvailable)
        {
            if (IsAvailable)
            {
                Loger.WriteLine("BasicThreadWorker.SetNetworkState ***CheckAndResumeTask Enter");
                CheckAndResumeTask();
                Loger.WriteLine("BasicThreadWorker.SetNetworkState ***CheckAndResumeTask Leave");
            }
            else
            {
                Loger.WriteLine("BasicThreadWorker.SetNetworkState ***CheckAndHaltedTask Enter");
                CheckAndHaltedTask();
                Loger.WriteLine("BasicThreadWorker.SetNetworkState ***CheckAndHaltedTask Leave");
            }
        }

        /// <summary>
        /// On network loss, only user transfers are kept in the queue; every other task and every
        /// internal download is removed without a report. Each remaining transfer is marked
        /// SystemHalted unless the user paused it, and is reported. The executing transfer, if
        /// NotStart or Working, is flagged halted and its stream paused; DoWork then re-queues it
        /// with reason NoNetwork.
        /// </summary>
        private void CheckAndHaltedTask()
        {
            lock (workingList)
            {
                //Always keep one current task
                bool hasRemovedTask;
                WorkTaskItem removeItem = null;
                do
                {
                    hasRemovedTask = false;
                    removeItem = null;

                    foreach (WorkTaskItem item in workingList)
                    {
                        if (item.WorkType != WorkType.Upload && item.WorkType != WorkType.Download)
                        {
                            removeItem = item;
                            break;
                        }
                        else if (item.WorkType == WorkType.Download && item.IsInternal)
                        {
                            removeItem = item;
                            break;
                        }
                    }
                    if (removeItem != null)
                    {
                        workingList.Remove(removeItem);
                        hasRemovedTask = true;
                    }
                } while (hasRemovedTask);


                foreach (WorkTaskItem item in workingList)
                {
                    if (item.WorkType == WorkType.Upload || item.WorkType == WorkType.Download)
                    {
                        // A user pause survives a network loss, so regaining the network does not
                        // restart it; only IsHalted items are resumed.
                        if (item.TaskState != TaskState.UserPaused)
                        {
                            item.TaskState = TaskState.SystemHalted;
                            item.IsHalted = true;
                        }
                        OnTaskCompleted(item);
                    }
                }
                if (currentWorkingItem != null)
                {
                    if (currentWorkingItem.WorkType == WorkType.Upload || currentWorkingItem.WorkType == WorkType.Download)
                    {
                        if (currentWorkingItem.TaskState == TaskState.NotStart || currentWorkingItem.TaskState == TaskState.Working)
                        {
                            Loger.WriteLine("BasicThreadWorker.CheckAllHaltedTask ***task, WorkType={0}, TaskState={1}, Progress={2}", 
                                currentWorkingItem.WorkType, currentWorkingItem.TaskState, currentWorkingItem.Progress);
                            currentWorkingItem.IsCancelled = false;
                            currentWorkingItem.IsPaused = false;
                            currentWorkingItem.IsHalted = true;
                            if (currentTransferStream != null)
                            {
                                currentTransferStream.IsPaused = true;
                            }
                            if (currentDownloadStream != null)
                            {
                                currentDownloadStream.IsPaused = true;
                            }
                            currentWorkingItem.TaskState = TaskState.SystemHalted;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On network return, every halted queued item goes back to NotStart with a fresh resume
        /// time and cleared flags, and the worker is woken. A resumed user download also announces
        /// AutoDownload again to the client.
        /// </summary>
        private void CheckAndResumeTask()
        {
            lock (workingList)
            {
                foreach (WorkTaskItem item in workingList)
                {
                    if (item.IsHalted)
                    {
                        Loger.WriteLine("BasicThreadWorker.CheckAndResumeTask ***Halted task, WorkType={0}, TaskState={1}, Progress={2}", 
                            item.WorkType, item.TaskState, item.Progress);
                        item.TaskState = TaskState.NotStart;
                        item.WorkResumedTime = DateTime.Now;
                        item.IsCancelled = false;
                        item.IsPaused = false;
                        item.IsHalted = false;

                        if (item.WorkType == WorkType.Download && item.IsInternal == false)
                        {
                            DownloadStarted();
                        }
                    }
                }

                addTaskEvent.Set();
            }
        }

        /// <summary>
        /// Stores an unfinished item in the paused-task store for this site and direction; null,
        /// Failed and Completed items are ignored.
        /// </summary>
        private void SaveTaskToLocal(WorkTaskItem wti)
        {
            if (wti == null || wti.TaskState == TaskState.Failed || wti.TaskState == TaskState.Completed)
            {
                return;
            }
            HistoryFileHelper.SavePausedTasks(snsSite, isUploadThread, wti);
        }
        /// <summary>
        /// Returns the stored paused tasks and deletes the store, so they can be read only once.
        /// Environment.TickCount counts milliseconds since the system started, so appstarttime is
        /// the system start time. If any stored task ended before it, the whole list is discarded
        /// and null is returned.
        /// </summary>
        public PausedTasksList GetLocalPausedTask()
        {
            bool isTimeValid = true;
            DateTime appstarttime = DateTime.Now.AddMilliseconds(-Environment.TickCount);

            PausedTasksList pt = HistoryFileHelper.LoadPausedTasks(snsSite, isUploadThread);
            if (pt != null && pt.WorkTaskItemList != null && pt.WorkTaskItemList.Count > 0)
            {
                foreach (WorkTaskItem wti in pt.WorkTaskItemList)
                {
                    if (appstarttime > wti.WorkEndTime)
                    {
                        isTimeValid = false;
                        break;
                    }
                } 
            }
            HistoryFileHelper.CleanPausedTasks(snsSite, isUploadThread);
            if (!isTimeValid)
            {
                return null;
            }
            return pt;
        }

        //For Providers
        protected int CleanErrorCode()
        {
            // Returns the component's current error code, or 0 when nosWeb does not expose
            // INOSWebErrorInfo; DownloadNewFiles calls it before each file.
            NOSWebDSPluginLib.INOSWebErrorInfo errorInfo = (nosWeb as NOSWebDSPluginLib.INOSWebErrorInfo);
            int result = 0;
            if (errorInfo != null)
            {
                result = errorInfo.ErrorCode;
            }
            return result;
        }

        /// <summary>
        /// Wraps the component's last error as an ErrorInfo of the given type, mapping the raw code
        /// through ErrorCodeHelper; null when the component has no error interface.
        /// </summary>
        protected ErrorInfo GetErrorCode(ErrorType eType)
        {
            NOSWebDSPluginLib.INOSWebErrorInfo errorInfo = (nosWeb as NOSWebDSPluginLib.INOSWebErrorInfo);
            ErrorInfo errorCode = null;
            if (errorInfo != null)
            {
                errorCode = new ErrorInfo();
                errorCode.ErrorType = eType;
                errorCode.ErrorCode = ErrorCodeHelper.ToErrorCode(eType, errorInfo.ErrorCode);
                errorCode.ErrorMessage = errorInfo.ErrorMessage;
                Loger.WriteLine("BasicThreadWorker.GetErrorCode ErrorCode:{0}, ErrorMessage:",
                    errorCode.ErrorCode, errorCode.ErrorMessage);
            }
            return errorCode;
        }

        /// <summary>
        /// OnWorkStart is raised when DoWork begins a task, and OnWorkCompleted after it reports
        /// one that was not skipped. The empty default handlers let both be invoked with no
        /// subscribers.
        /// </summary>
        public event Action<SnsSite, bool> OnWorkStart = delegate { };
        public event Action<SnsSite, bool> OnWorkCompleted = delegate { };
        #endregion
    }
}
