/*
 * Carries results of background workers into the dashboard's view models. Typed results come in
 * through Subscribe and Post queues them onto a Dispatcher. Strings come in through Dispatch,
 * which opens a device page for a "-DAS " path or else decodes a base64 BinaryFormatter payload
 * held to allowed types by CallbackDataBinder, then continues on the caller's synchronization
 * context. Both paths end in Receive, which routes by runtime type: SNS callbacks are renamed by
 * ToDashboardNames, then handled by code that updates the site's BaseService, writes user log
 * lines and queues follow-up tasks with UITaskFactory. The singleton also enables or disables a
 * site's service when its feature setting changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using BackItUp.Sns.UIModel;
using BackItUp.Sns.LogLayer;
using BackItUp.WebAccess;
using Dalvetia.Dashboard.SNSBLL;
using Dalvetia.Dashboard.DateModel;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.DeviceSettings;
using DataItem = Dalvetia.Dashboard.Contract.DataItem;
using Ellemex.BackItUp.Navigation;
using Ellemex.BackItUp.ViewModels;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Manage all callbackinfo data
    /// </summary>
    public sealed class WebAdapter : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The instance of WebAdapter.
        /// </summary>
        private static readonly WebAdapter instance = new WebAdapter();

        private const string CONST_NETWORKINDEX = "NetworkIndex";
        /// <summary>
        /// These three names are compared, ignoring case, against the PropertyName of the feature
        /// settings' change events in Instance_PropertyChanged; each one selects one site.
        /// </summary>
        private const string CONST_FACEBOOKFEATURE_ISDISABLED = "IsFacebookFeatureDisabled";
        private const string CONST_FLICKRFEATURE_ISDISABLED = "IsFlickrFeatureDisabled";
        private const string CONST_YOUTUBEFEATURE_ISDISABLED = "IsYouTubeFeatureDisabled";
        /// <summary>
        /// Two-space separator placed between the time stamp and the text of every user log line
        /// written by UpdateHistoryRecords and UpdateProcessCompleted.
        /// </summary>
        private const string CONST_LOG_SPACE = "  ";
        /// <summary>
        /// Album id that UpdateServiceAlbumList leaves out of the album list for Facebook and
        /// Flickr, together with albums whose id is empty.
        /// </summary>
        private const string TAGINID = "tagin";

        /// <summary>
        /// Gets the instance of WebAdapter.
        /// </summary>
        /// <value>The instance of WebAdapter.</value>
        public static WebAdapter Instance { get { return instance; } }

        #region Construct Functions

        /// <summary>
        /// Runs once, when the static instance field is initialized, so SettingsViewModel.Instance
        /// and its FeturesSettings must already be usable by then. The handler is attached to the
        /// FeturesSettings object that is current at that moment.
        /// </summary>
        private WebAdapter()
        {
            SettingsViewModel.Instance.FeturesSettings.PropertyChanged += new PropertyChangedEventHandler(Instance_PropertyChanged);
        }

        /// <summary>
        /// Removing a newly built delegate works because delegate equality compares target and
        /// method, so this detaches the handler that the constructor attached.
        /// </summary>
        public void Dispose()
        {
            SettingsViewModel.Instance.FeturesSettings.PropertyChanged -= new PropertyChangedEventHandler(Instance_PropertyChanged);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Turns a change to one site's "feature disabled" flag into enabling or disabling that
        /// site's service, then refreshes both social views. For example, a change to
        /// "IsFlickrFeatureDisabled" with the flag now true looks up the Flickr service and passes
        /// it to DisableServiceFeature.
        /// </summary>
        void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events raised by any other kind of sender are ignored.
            FeturesSettings features = sender as FeturesSettings;
            if (null == features)
            {
                return;
            }

            BaseService head = null;
            bool isDisabled = false;
            // Passing true makes the comparison ignore case, so "isfacebookfeaturedisabled"
            // selects Facebook as well.
            if (string.Compare(e.PropertyName, CONST_FACEBOOKFEATURE_ISDISABLED, true) == 0)
            {
                isDisabled = features.IsFacebookFeatureDisabled;
                head = SNSConsistentControler.Instance.Container.GetService(SnsSite.Facebook);
            }
            else if (string.Compare(e.PropertyName, CONST_FLICKRFEATURE_ISDISABLED, true) == 0)
            {
                isDisabled = features.IsFlickrFeatureDisabled;
                head = SNSConsistentControler.Instance.Container.GetService(SnsSite.Flickr);
            }
            else if (string.Compare(e.PropertyName, CONST_YOUTUBEFEATURE_ISDISABLED, true) == 0)
            {
                isDisabled = features.IsYouTubeFeatureDisabled;
                head = SNSConsistentControler.Instance.Container.GetService(SnsSite.Youtube);
            }

            // head is still null here when the property is none of the three, or when the
            // container has no service for that site; in both cases nothing changes and nothing is
            // refreshed.
            if (null == head)
            {
                return;
            }

            if (isDisabled)
            {
                // The single service is wrapped in a list so the same public methods that take
                // many services can be reused.
                DisableServiceFeature(new List<BaseService>() { head });
            }
            else
            {
                EnableServiceFeature(new List<BaseService>() { head });
            }

            // Both views are refreshed only after the enabled state has been changed, so they show
            // the new state.
            SocialViewModel.Instance.RefreshStatus();
            SocialTask.Instance.RefreshStatus();
        }

        /// <summary>
        /// Disables every service in the list. A logged-in service with neither upload nor download
        /// running is logged out at once. Otherwise each direction that is running or unknown is
        /// cancelled and the service is flagged to log out later, when LogoutAfterCancelAllTask
        /// sees both directions stopped.
        /// </summary>
        public void DisableServiceFeature(IList<BaseService> services)
        {
            for (int i = 0; i < services.Count; i++)
            {
                if (services[i].IsLogin)
                {
                    // IsInprocess is a nullable bool, so "== false" holds only when it has a value
                    // and that value is false. With upload null and download false this test fails
                    // and the else branch runs.
                    if (services[i].UploadProcessInfo.IsInprocess == false && services[i].DownloadProcessInfo.IsInprocess == false)
                    {
                        SNSConsistentControler.Instance.Account.Logout(services[i]);
                    }
                    else
                    {
                        // A null value counts as still running. With upload null and download
                        // false, only the upload cancel task is created.
                        if (services[i].UploadProcessInfo.IsInprocess.GetValueOrDefault() || !services[i].UploadProcessInfo.IsInprocess.HasValue)
                        {
                            UITaskFactory.CreateCancelTask(services[i].SnsSite, WorkType.Upload);
                        }
                        if (services[i].DownloadProcessInfo.IsInprocess.GetValueOrDefault() || !services[i].DownloadProcessInfo.IsInprocess.HasValue)
                        {
                            UITaskFactory.CreateCancelTask(services[i].SnsSite, WorkType.Download);
                        }

                        // Read by LogoutAfterCancelAllTask after later upload or download
                        // callbacks, which performs the logout once both directions report false.
                        services[i].IsWaitForLogout = true;
                    }
                }

                // Runs for every service in the list, whether or not it was logged in or had work
                // running.
                services[i].SetServiceIsEnabled(false);
            }
        }

        /// <summary>
        /// Only marks each service as enabled; it neither logs in nor queues any task.
        /// </summary>
        public void EnableServiceFeature(IList<BaseService> services)
        {
            foreach (var head in services)
            {
                head.SetServiceIsEnabled(true);
            }
        }

        /// <summary>
        /// Hands the results that the workers publish through WebManager (the SNS callbacks, the
        /// cloud downloads' progress, the mobile backup's log lines and the cloud access errors) to
        /// this adapter, on the thread of dispatcher.
        /// </summary>
        public void Subscribe(Dispatcher dispatcher)
        {
            // Each handler captures the dispatcher, and the four result types are exactly the four
            // that Receive routes, so Receive always runs on that dispatcher's thread for these
            // results.
            WebManager.Instance.Subscribe<SnsCallback>(result => Post(dispatcher, result));
            WebManager.Instance.Subscribe<TaskProgress>(result => Post(dispatcher, result));
            WebManager.Instance.Subscribe<MobileBackupLogParm>(result => Post(dispatcher, result));
            WebManager.Instance.Subscribe<WebAccessError>(result => Post(dispatcher, result));
        }

        /// <summary>
        /// Has dispatcher's thread receive result; a failure is logged, as Dispatch does.
        /// </summary>
        private void Post(Dispatcher dispatcher, object result)
        {
            // BeginInvoke returns at once, so the worker that published the result does not wait
            // for the dashboard to handle it.
            dispatcher.BeginInvoke(new Action(() =>
            {
                // The try sits inside the queued action, because an exception from Receive is
                // thrown on the dispatcher's thread rather than on the caller's.
                try
                {
                    Receive(result);
                }
                catch (Exception e)
                {
                    // The exception is logged and dropped; no other result queued on the
                    // dispatcher is affected.
                    Utilities.Log.Loger.WriteLine("WebAdapter Receive Exception: " + e);
                }
            }));
        }

        /// <summary>
        /// Hands a result of the workers to the part of the dashboard that shows it.
        /// </summary>
        private void Receive(object result)
        {
            // Routes by runtime type. A result of any other type matches no branch and is dropped;
            // this includes the bool that Dispatch's task returns for a "-DAS" string.
            if (result is SnsCallback)
            {
                SnsCallback snsCallback = result as SnsCallback;
                if (null != snsCallback)
                {
                    Utilities.Log.Loger.WriteLine("WebAdapter.Dispatch Receive callback, WorkType: {0}, Site: {1}", snsCallback.WorkType.ToString(), snsCallback.Site.ToString());
                    // The callback is logged with its work type as the worker sent it, before
                    // ProcessSnsCallback renames it.
                    this.ProcessSnsCallback(snsCallback);
                }
            }
            else if (result is TaskProgress)
            {
                TaskProgress taskProgress = result as TaskProgress;
                if (null != taskProgress)
                {
                    // Progress of cloud transfers goes to WebAccessManager and not to the SNS
                    // services.
                    WebAccessManager.Instance.UpdateProgress(taskProgress);
                }
            }
            else if (result is MobileBackupLogParm)
            {
                MobileBackupLogParm parm = result as MobileBackupLogParm;
                if (null != parm)
                {
                    MobileBackupLog.Instance.Write(parm);
                }
            }
            else if (result is WebAccessError)
            {
                WebAccessError error = result as WebAccessError;
                if (null != error)
                {
                    // Only the arrival of an error is used; its contents are not read, and the
                    // cloud login status is simply queried again.
                    MobileBackupViewModel.Instance.RefreshCloudLoginStatus();
                }
            }
        }

        /// <summary>
        /// [MultiThread]Dispatch the data
        /// </summary>
        /// <param name="data"></param>
        public void Dispatch(string data, Dispatcher dispatcher)
        {
            // Null or empty input returns without starting a task or logging anything.
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            try
            {
                // Parsing runs as a task so that base64 decoding and deserialization stay off the
                // calling thread. The state argument is unused, because the lambda reads data from
                // its closure.
                Task<Object> taskPrepareData = Task<Object>.Factory.StartNew(it =>
                {
                    // The prefix test is case-sensitive, so "-das ..." is decoded as base64
                    // instead, and FormatException then faults the task.
                    if (data.StartsWith("-DAS"))
                    {
                        return processDasInfo(data, dispatcher);
                    }

                    // Invalid base64 throws FormatException here, which faults the task and is
                    // logged by the OnlyOnFaulted continuation.
                    byte[] dataBytes = Convert.FromBase64String(data);
                    MemoryStream stream = new MemoryStream(dataBytes);
                    stream.Position = 0;
                    BinaryFormatter formatter = new BinaryFormatter();
                    // The binder resolves only allowed types and throws SerializationException for
                    // any other, which faults the task before the object is returned.
                    formatter.Binder = new CallbackDataBinder();
                    Object result = formatter.Deserialize(stream);

                    return result;
                }, data);

                // FromCurrentSynchronizationContext requires the caller to have a synchronization
                // context; without one it throws InvalidOperationException, which the outer catch
                // logs. The continuation runs whatever the parse outcome, and on a failed parse
                // obj.Result rethrows the parse failure as an AggregateException, faulting this
                // task too.
                var taskCompleted = taskPrepareData.ContinueWith(obj => Receive(obj.Result), TaskScheduler.FromCurrentSynchronizationContext());

                // Logs failures both from parsing, surfaced through obj.Result, and from Receive
                // itself. The Message logged is that of the AggregateException and not the inner
                // exception.
                var taskWhenException = taskCompleted.ContinueWith(ex =>
                {
                    if (null != ex.Exception)
                    {
                        Utilities.Log.Loger.WriteLine("Task Exception: " + ex.Exception.Message);
                    }
                    return;
                }, TaskContinuationOptions.OnlyOnFaulted);
            }
            catch (Exception e)
            {
                // Catches only failures from setting up the tasks, such as a missing
                // synchronization context; failures inside the tasks are logged by the
                // continuation above.
                Utilities.Log.Loger.WriteLine("WebAdapter Dispatch Exception: " + e);
            }
        }

        /// <summary>
        /// Runs on the parsing task's thread. It strips the prefix, looks up the device and queues
        /// navigation to the device settings page on the dispatcher. It returns true when the path
        /// was non-empty and no exception occurred, even if no device was found; Receive ignores
        /// the returned bool.
        /// </summary>
        private bool processDasInfo(string parm, Dispatcher dispatcher)
        {
            try
            {
                Utilities.Log.Loger.WriteLine("Show Das Info: " + parm);

                // Replace removes every "-DAS " in the string, so "-DAS D:\phone" gives
                // "D:\phone"; "-DAS " alone gives an empty path and returns false.
                var path = parm.Replace("-DAS ", "");
                if (string.IsNullOrEmpty(path))
                {
                    return false;
                }
                // A result that is not a DeviceSettingInfo throws InvalidCastException, which the
                // catch logs before returning false.
                var deviceData = (DeviceSettingInfo)DeviceManager.QueryDevice(path);
                if (deviceData != null)
                {
                    // The navigation command touches UI state, so it is queued onto the dispatcher
                    // instead of running on the task's thread.
                    dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The page is named by its type path and receives the device data through
                        // UserData.
                        var navStep = new NavigationStep("Dalvetia.Dashboard.Devices.DeviceSettings", null, -1L, null) { UserData = deviceData };
                        DataManager.Instance.MainCommandsManager.OpenPageCommand.Execute(navStep);
                    }));
                }
                return true;
            }
            catch (Exception ex)
            {
                Utilities.Log.Loger.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// [MultiThread]Process the callback information.
        /// </summary>
        /// <param name="snsCallback">The callback information which is received from the service.</param>
        private void ProcessSnsCallback(SnsCallback snsCallback)
        {
            // Renames the callback in place with ToDashboardNames, then calls one handler per
            // dashboard work type; for example, a worker's QueryRunning becomes GetStatus and
            // reaches UpdateRunningProcess. Work types with no case, including any left unrenamed,
            // are ignored.
            if (null == snsCallback)
            {
                return;
            }

            // Must run before the switch, because the cases below list only dashboard names and
            // several worker names would otherwise match none of them.
            ToDashboardNames(snsCallback);
            switch (snsCallback.WorkType)
            {
                case WorkType.WriteLog:
                    UpdateHistoryRecords(snsCallback);
                    break;
                case WorkType.GetAccountState:
                // Account state and login results share one handler, which also receives the
                // reason already mapped by ToDashboardNames.
                case WorkType.Login:
                    UpdateNetworkAndLoginState(snsCallback.Site, snsCallback.WebSiteInfo, snsCallback.LoginInfo, snsCallback.Reason);
                    break;
                case WorkType.GetAlbumList:
                    UpdateServiceAlbumList(snsCallback.Site, snsCallback.AlbumListInfo);
                    break;
                case WorkType.GetAllAlbumList:
                    // The force flag stops UpdateServiceAlbumList from queuing the GetStatus task
                    // that a plain album list request triggers.
                    UpdateServiceAlbumList(snsCallback.Site, snsCallback.AlbumListInfo, true);
                    break;
                case WorkType.GetStatus:
                    UpdateRunningProcess(
                    snsCallback.Site,
                    snsCallback.RunningType,
                    snsCallback.ProgressCallback,
                    snsCallback.TaskCompletedCallback,
                    snsCallback.Reason);
                    break;
                case WorkType.Upload:
                    UpdateUploadProcess(
                        snsCallback.Site,
                        snsCallback.ProgressCallback,
                        snsCallback.TaskCompletedCallback,
                        snsCallback.Reason);
                    break;
                case WorkType.Download:
                    UpdateDownloadProcess(
                        snsCallback.Site,
                        snsCallback.ProgressCallback,
                        snsCallback.TaskCompletedCallback,
                        snsCallback.Reason);
                    break;
                case WorkType.GetNewFilesCount:
                // New file counts and file lists both update only the download message with the
                // total.
                case WorkType.GetFileList:
                    UpdateServiceNewFiles(snsCallback.Site, snsCallback.NewFilesCallback);
                    break;
                case WorkType.UploadStarted:
                    UpdateUploadStartedStatus(snsCallback.Site);
                    break;
                case WorkType.AutoDownload:
                    UpdateAutoDownloadStartedStatus(snsCallback.Site);
                    break;
                case WorkType.UpdateLatestDateTime:
                    UpdateLatestDateTime(snsCallback.Site, snsCallback.WebSiteInfo);
                    break;
            }
        }

        /// <summary>
        /// The workers name a result by the work that they ran and by how it ended; the dashboard
        /// reads it by what it asked for. Renames the callback's work, end state and reason in place.
        /// </summary>
        private static void ToDashboardNames(SnsCallback snsCallback)
        {
            // Only the names listed here are changed; every other work type keeps its value.
            switch (snsCallback.WorkType)
            {
                case WorkType.CheckNetworkAndLoginState:
                case WorkType.ForceCheckNetworkAndLoginState:
                    snsCallback.WorkType = WorkType.GetAccountState;
                    break;
                case WorkType.QueryNetworkAndLoginState:
                    snsCallback.WorkType = WorkType.UpdateLatestDateTime;
                    break;
                case WorkType.ForceGetAlbumList:
                    snsCallback.WorkType = WorkType.GetAllAlbumList;
                    break;
                case WorkType.QueryRunning:
                    snsCallback.WorkType = WorkType.GetStatus;
                    break;
                case WorkType.QueryRunning0:
                    snsCallback.WorkType = WorkType.WriteLog;
                    break;
                case WorkType.ForGetNewFiles:
                    snsCallback.WorkType = WorkType.GetNewFilesCount;
                    break;
                case WorkType.ForGetNewFilesFromWeb:
                    snsCallback.WorkType = WorkType.GetFileList;
                    break;
                case WorkType.AutoUpload:
                    snsCallback.WorkType = WorkType.UploadStarted;
                    break;
            }

            // The end state is mapped only when a completion callback is present. For example,
            // UserCanceled becomes Cancelled, which UpdateProcessCompleted shows as cancelled.
            if (null != snsCallback.TaskCompletedCallback)
            {
                switch (snsCallback.TaskCompletedCallback.TaskState)
                {
                    case DataItem.TaskState.UserPaused:
                        snsCallback.TaskCompletedCallback.TaskState = DataItem.TaskState.Pause;
                        break;
                    case DataItem.TaskState.UserCanceled:
                        snsCallback.TaskCompletedCallback.TaskState = DataItem.TaskState.Cancelled;
                        break;
                    case DataItem.TaskState.SystemHalted:
                        snsCallback.TaskCompletedCallback.TaskState = DataItem.TaskState.Halted;
                        break;
                    case DataItem.TaskState.Failed:
                        snsCallback.TaskCompletedCallback.TaskState = DataItem.TaskState.Error;
                        break;
                }
            }

            // These two reasons are renamed so that GetFailedReason finds its network and drive
            // texts; every other reason falls to the unknown-error text there.
            if (snsCallback.Reason == CallbackReason.NoNetwork)
            {
                snsCallback.Reason = CallbackReason.MakeOffline;
            }
            else if (snsCallback.Reason == CallbackReason.DiskIsFull)
            {
                snsCallback.Reason = CallbackReason.DriveDisconnect;
            }
        }

        /// <summary>
        /// Update the historyRecord information.
        /// </summary>
        /// <param name="snsCallback">The snsCallback information which need to display on UI.</param>
        private void UpdateHistoryRecords(SnsCallback snsCallback)
        {
            // Returns unless the callback is a WriteLog result that carries a completion callback;
            // ProcessSnsCallback only calls this for WriteLog after renaming QueryRunning0.
            if (null == snsCallback || null == snsCallback.TaskCompletedCallback || snsCallback.WorkType != WorkType.WriteLog)
            {
                return;
            }

            var errorReason = string.Empty;
            var resultStatus = string.Empty;
            var writeTag = true;

            // Nothing is logged until all tasks are reported completed.
            if (snsCallback.TaskCompletedCallback.IsAllTaskCompleted)
            {
                switch (snsCallback.TaskCompletedCallback.TaskState)
                {
                    case DataItem.TaskState.Pause:
                        // RunningType decides between the share (upload) and the save (download)
                        // wording; any type other than Upload gets the save wording.
                        resultStatus = (snsCallback.RunningType == WorkType.Upload ? Utilities.UtilityFunctions.LoadString("IDS_LOG_SHARE_PAUSED") : Utilities.UtilityFunctions.LoadString("IDS_LOG_SAVE_PAUSED"));
                        break;
                    case DataItem.TaskState.Error:
                        errorReason = GetFailedReason(snsCallback.Reason);
                        resultStatus = string.Format((snsCallback.RunningType == WorkType.Upload ? Utilities.UtilityFunctions.LoadString("IDS_LOG_SHARE_FAILED") : Utilities.UtilityFunctions.LoadString("IDS_LOG_SAVE_FAILED")), errorReason);
                        break;
                    case DataItem.TaskState.Completed:
                        resultStatus = (snsCallback.RunningType == WorkType.Upload ? Utilities.UtilityFunctions.LoadString("IDS_LOG_SHARE_SUCCESS") : Utilities.UtilityFunctions.LoadString("IDS_LOG_SAVE_SUCCESS"));
                        break;
                    case DataItem.TaskState.Cancelled:
                        resultStatus = Utilities.UtilityFunctions.LoadString("IDS_LOG_CANCELED");
                        break;
                    case DataItem.TaskState.Halted:
                        resultStatus = string.Format(snsCallback.RunningType == WorkType.Upload ? Utilities.UtilityFunctions.LoadString("IDS_LOG_SHARE_HALTED") : Utilities.UtilityFunctions.LoadString("IDS_LOG_SAVE_HALTED"), errorReason);
                        break;
                    // Any other end state, such as one still running, writes no log lines.
                    default:
                        writeTag = false;
                        break;
                }

                if (writeTag)
                {
                    IDictionary<int, string> logs = new Dictionary<int, string>();
                    if (snsCallback.RunningType == WorkType.Upload)
                    {
                        logs.Add(1, snsCallback.TaskCompletedCallback.StartTime.ToString("HH:mm:ss") + CONST_LOG_SPACE + Utilities.UtilityFunctions.LoadString("IDS_SHARE_TITLE"));
                        // The line reports the number of files in the upload list and the site's
                        // name.
                        logs.Add(2, snsCallback.TaskCompletedCallback.StartTime.ToString("HH:mm:ss") + CONST_LOG_SPACE + string.Format(Utilities.UtilityFunctions.LoadString("IDS_SHARE_UPLOADING_SINGLE"), snsCallback.TaskCompletedCallback.UploadFilelList.Count, snsCallback.Site.ToString()));
                    }
                    else if (snsCallback.RunningType == WorkType.Download)
                    {
                        logs.Add(1, snsCallback.TaskCompletedCallback.StartTime.ToString("HH:mm:ss") + CONST_LOG_SPACE + Utilities.UtilityFunctions.LoadString("IDS_ARCHIVE_TITLE"));
                        logs.Add(2, snsCallback.TaskCompletedCallback.StartTime.ToString("HH:mm:ss") + CONST_LOG_SPACE + string.Format(Utilities.UtilityFunctions.LoadString("IDS_SAVE_DOWNLOADING_SINGLE"), snsCallback.TaskCompletedCallback.DownloadFilelList.Count, snsCallback.Site.ToString()));
                    }
                    logs.Add(3, snsCallback.TaskCompletedCallback.StartTime.ToString("HH:mm:ss") + CONST_LOG_SPACE + string.Format(Utilities.UtilityFunctions.LoadString("IDS_LOG_START_DATE"), snsCallback.TaskCompletedCallback.StartTime.ToString("MM/dd/yy")));
                    // Only the result line uses EndTime; the other three lines are stamped with
                    // StartTime.
                    logs.Add(4, snsCallback.TaskCompletedCallback.EndTime.ToString("HH:mm:ss") + CONST_LOG_SPACE + resultStatus);

                    // Init and Uninit bracket the writes, and every line is recorded with this
                    // class's name as its source.
                    LogWrap logWrap = new BackItUp.Sns.LogLayer.LogWrap();
                    logWrap.Init();
                    foreach (KeyValuePair<int, string> itor in logs)
                    {
                        logWrap.SetUserLog(itor.Value, this.GetType().Name, -1, false);
                    }
                    logWrap.Uninit();
                }
            }
        }

        /// <summary>
        /// Update the Network And LoginState
        /// </summary>
        /// <param name="snsSite"></param>
        /// <param name="webSiteInfo"></param>
        /// <param name="loginInfo"></param>
        private void UpdateNetworkAndLoginState(SnsSite snsSite, WebSiteCallback webSiteInfo, LoginCallback loginInfo, CallbackReason callbackReason)
        {
            // Applies account and site state to the service for snsSite, but only while neither
            // its upload nor its download is running; during a transfer the callback is ignored. A
            // successful login then queues a new-files count and an album list, whose results
            // return through ProcessSnsCallback.
            BaseService service = SNSConsistentControler.Instance.Container.GetService(snsSite);
            if (null == service)
            {
                return;
            }

            // Both values must be exactly false; a null IsInprocess also makes the whole callback
            // be ignored.
            if (service.UploadProcessInfo.IsInprocess == false && service.DownloadProcessInfo.IsInprocess == false)
            {
                switch (callbackReason)
                {
                    case CallbackReason.MakeOffline:
                        // On going offline the service is reset and the account name is replaced
                        // by the "unavailable" text.
                        service.Reset();
                        service.Loginname = Utilities.UtilityFunctions.LoadString("IDS_SHARESAVE_ACCOUNT_UNAVAILABLE");
                        break;
                    default:
                        // Without site info nothing changes and neither view is refreshed.
                        if (null != webSiteInfo)
                        {
                            service.IsAccessable = webSiteInfo.IsWebSiteAccessable;
                            service.SupportedMimeType = webSiteInfo.SupportedMimeType;
                            service.UploadProcessInfo.LastExecutedDateTime = webSiteInfo.LatestUpload;
                            service.DownloadProcessInfo.LastExecutedDateTime = webSiteInfo.LatestDownload;
                            Utilities.Log.Loger.WriteLine("WebAdapter.UpdateNetworkAndLoginState, IsWebSiteAccessable: {0}, SupportedMimeType: {1}", webSiteInfo.IsWebSiteAccessable.ToString(), webSiteInfo.SupportedMimeType.ToArray().ToString());

                            // Login data is used only when the site is reachable and login info
                            // was sent; otherwise the else branch marks the account as
                            // unavailable, and IsLogin keeps its value.
                            if (service.IsAccessable && null != loginInfo)
                            {
                                service.IsLogin = loginInfo.IsLoggedIn;
                                service.Loginname = loginInfo.LoginUserName;
                                Utilities.Log.Loger.WriteLine("WebAdapter.UpdateNetworkAndLoginState,  IsLogin: {0}, Loginname: {1}", loginInfo.IsLoggedIn, loginInfo.LoginUserName);

                                if (service.IsLogin)
                                {
                                    // Only services that support download ask for the new-files
                                    // count, whose answer reaches UpdateServiceNewFiles.
                                    if (service.IsDownloadSupported)
                                    {
                                        UITaskFactory.CreateTask(service.SnsSite, WorkType.GetNewFilesCount);
                                    }

                                    //UI should also UpdateAlbumList no matter online/login status are changed or not
                                    UITaskFactory.CreateTask(service.SnsSite, WorkType.GetAlbumList);
                                }
                            }
                            else
                            {
                                // The login state itself is left as it was; only the displayed
                                // name changes.
                                service.Loginname = Utilities.UtilityFunctions.LoadString("IDS_SHARESAVE_ACCOUNT_UNAVAILABLE");
                            }

                            SocialTask.Instance.RefreshStatus();
                            SocialViewModel.Instance.RefreshStatus();
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Update the serviceAlbumList
        /// </summary>
        /// <param name="serviceType"></param>
        /// <param name="AlbumListInfo"></param>
        private void UpdateServiceAlbumList(SnsSite snsSite, AlbumListCallback AlbumListInfo, bool isForce = false)
        {
            // Replaces the service's album list when album data came with the callback. A
            // non-forced call then queues GetStatus, so that login leads to an album list, and the
            // album list leads to a status query handled by UpdateRunningProcess.
            BaseService service = SNSConsistentControler.Instance.Container.GetService(snsSite);
            if (null == service)
            {
                return;
            }

            if (null != AlbumListInfo)
            {
                // Cleared only when new data arrived; a null AlbumListInfo keeps the current
                // albums.
                service.Albums.Clear();
                foreach (Album album in AlbumListInfo.AlbumList)
                {
                    if (service.SnsSite == SnsSite.Facebook || service.SnsSite == SnsSite.Flickr)
                    {
                        // For Facebook and Flickr, albums with an empty id or the "tagin" id are
                        // skipped; every other site keeps every album.
                        if (!string.IsNullOrEmpty(album.Id) && !album.Id.Equals(TAGINID))
                        {
                            service.Albums.Add(album);
                        }
                    }
                    else
                    {
                        service.Albums.Add(album);
                    }
                }
            }

            // A forced refresh (GetAllAlbumList) does not queue the status query.
            if (!isForce)
            {
                UITaskFactory.CreateTask(service.SnsSite, WorkType.GetStatus);
            }

            // The refresh flag is cleared even when no album data came, so the refresh always ends
            // here once the service exists.
            service.IsInRefreshAlbumList = false;
        }

        private void UpdateRunningProcess(
            SnsSite snsSite,
            WorkType runningType,
            ProgressCallback progressCallback,
            TaskCompletedCallback taskCompletedCallback,
            CallbackReason callbackReason)
        {
            // Handles a status answer from the worker. The first progress entry sets the job
            // status and message for the running direction, then the upload or download handler
            // does the rest. A null or empty progress list, or a running type other than Upload or
            // Download, changes nothing.
            BaseService service = SNSConsistentControler.Instance.Container.GetService(snsSite);
            if (null == service)
            {
                return;
            }

            if (null != progressCallback)
            {
                // The empty check guards the [0] index below, and it keeps UpdateProcess from
                // dividing by a zero count.
                if (progressCallback.ProgressList.Count == 0)
                {
                    return;
                }

                switch (runningType)
                {
                    case WorkType.Upload:
                        // Only the first entry's state decides the job status, even when the list
                        // holds several entries.
                        service.UploadProcessInfo.JobStatus = ModelHelper.GetMappedSNSJobStatus(progressCallback.ProgressList[0].TaskState);
                        if (service.UploadProcessInfo.JobStatus == SNSJobStatus.ProcessInData)
                        {
                            service.UploadProcessInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_SHARE_UPLOADING");
                        }
                        if (service.UploadProcessInfo.JobStatus == SNSJobStatus.Paused)
                        {
                            service.UploadProcessInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_PAUSED");
                        }
                        // The same progress and completion data go on to UpdateUploadProcess,
                        // which still requires the service to be logged in.
                        this.UpdateUploadProcess(snsSite, progressCallback, taskCompletedCallback, callbackReason);
                        break;
                    case WorkType.Download:
                        service.DownloadProcessInfo.JobStatus = ModelHelper.GetMappedSNSJobStatus(progressCallback.ProgressList[0].TaskState);
                        if (service.DownloadProcessInfo.JobStatus == SNSJobStatus.ProcessInData)
                        {
                            service.DownloadProcessInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_ARCHIVE_DOWNLOADING");
                        }
                        if (service.DownloadProcessInfo.JobStatus == SNSJobStatus.Paused)
                        {
                            service.DownloadProcessInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_PAUSED");
                        }
                        this.UpdateDownloadProcess(snsSite, progressCallback, taskCompletedCallback, callbackReason);
                        break;
                }
            }
        }

        /// <summary>
        /// Update ProcessInfo
        /// </summary>
        /// <param name="processInfo"></param>
        /// <param name="progressCallback"></param>
        private void UpdateProcess(ProcessInfo processInfo, ProgressCallback progressCallback)
        {
            // Sets the shown progress to the average of all entries and the file count to their
            // sum. For example, entries with progress 40 and 80 and totals 3 and 5 give Progress
            // 60 and FileCount 8.
            if (null == processInfo || null == progressCallback)
            {
                return;
            }

            int totalFileCount = 0;
            double totalProgress = 0;
            foreach (var itor in progressCallback.ProgressList)
            {
                totalProgress += itor.Progress;
                totalFileCount += itor.TotalNumber;
            }
            // The division is done in double, so an empty list gives 0 divided by 0, which is NaN.
            totalProgress = totalProgress / progressCallback.ProgressList.Count;
            processInfo.Progress = totalProgress;
            processInfo.FileCount = totalFileCount;
        }

        /// <summary>
        /// Update ProcessInfo When Completed
        /// </summary>
        /// <param name="processInfo"></param>
        /// <param name="taskCompletedCallback"></param>
        private void UpdateProcessCompleted(BaseService service, ProcessInfo processInfo, TaskCompletedCallback taskCompletedCallback, CallbackReason callbackReason)
        {
            // Applies a final result to one direction's ProcessInfo. It sets job status and
            // message by end state, marks the rating flags, writes user log lines, and queues a
            // file list and a latest-date query. A callback with tasks still running changes
            // nothing.
            if (null == processInfo || null == taskCompletedCallback)
            {
                return;
            }

            var resultStatus = new List<string>();
            bool writeTag = true;

            if (taskCompletedCallback.IsAllTaskCompleted)
            {
                // Before the app is rated, the first upload and the first download that end in
                // error or success each set their own flag, and the settings are saved at once.
                if (SettingsViewModel.Instance.FeturesSettings != null && !SettingsViewModel.Instance.FeturesSettings.IsRated)
                {
                    // Any ProcessInfo that is not an UploadProcessInfo takes the else branch, so
                    // it counts as a download.
                    if (processInfo is UploadProcessInfo)
                    {
                        if (!SettingsViewModel.Instance.FeturesSettings.ShareRated && (taskCompletedCallback.TaskState == DataItem.TaskState.Error || taskCompletedCallback.TaskState == DataItem.TaskState.Completed))
                        {
                            SettingsViewModel.Instance.FeturesSettings.ShareRated = true;
                            SettingsViewModel.Instance.Save();
                        }
                    }
                    else
                    {
                        if (!SettingsViewModel.Instance.FeturesSettings.SaveRated)
                        {
                            if (taskCompletedCallback.TaskState == DataItem.TaskState.Error || taskCompletedCallback.TaskState == DataItem.TaskState.Completed)
                            {
                                SettingsViewModel.Instance.FeturesSettings.SaveRated = true;
                                SettingsViewModel.Instance.Save();
                            }
                        }
                    }
                }



                string errorReason = string.Empty;
                switch (taskCompletedCallback.TaskState)
                {
                    case DataItem.TaskState.Pause:
                        processInfo.JobStatus = SNSJobStatus.Paused;
                        processInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_PAUSED");
                        resultStatus.Add((processInfo is UploadProcessInfo ? Utilities.UtilityFunctions.LoadString("IDS_LOG_SHARE_PAUSED") : Utilities.UtilityFunctions.LoadString("IDS_LOG_SAVE_PAUSED")));
                        break;
                    case DataItem.TaskState.Error:
                        processInfo.JobStatus = SNSJobStatus.Faulted;
                        errorReason = GetFailedReason(callbackReason);
                        processInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_FAILED");
                        // The "file not supported" message is shown only for uploads. The loop
                        // stops at the first successful file, leaving the flag set. It also stops
                        // at the first failed file whose code is neither OK nor EInvalidImageType,
                        // which clears the flag. With files [failed EInvalidImageType, failed
                        // EAuth] the flag ends false; an empty list leaves it true.
                        bool isNotSpport = processInfo is UploadProcessInfo;
                        if (processInfo is UploadProcessInfo)
                        {
                            foreach (var fileInfo in taskCompletedCallback.UploadFilelList)
                            {
                                if (fileInfo.IsSuccessed)
                                {
                                    break;
                                }

                                // A failure while reading a file's error code is swallowed, and
                                // that file is skipped.
                                try
                                {
                                    if (null != fileInfo.ErrorInfo && fileInfo.ErrorInfo.ToErrorCodeEnum() != ErrorCode.OK && fileInfo.ErrorInfo.ToErrorCodeEnum() != ErrorCode.EInvalidImageType)
                                    {
                                        isNotSpport = false;
                                        break;
                                    }
                                }
                                catch { }
                            }
                        }
                        if (isNotSpport)
                        {
                            processInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_SNS_ERROR_FILENOTSUPPORTED");
                        }

                        var isPartialIssue = false;
                        // Per-file failure lines are added before the overall failure line, so
                        // they come first in the log; the partial flag it sets is not used in this
                        // branch.
                        this.SetSingleError(ref resultStatus, processInfo, taskCompletedCallback, ref isPartialIssue);
                        resultStatus.Add(string.Format((processInfo is UploadProcessInfo ? Utilities.UtilityFunctions.LoadString("IDS_LOG_SHARE_FAILED") : Utilities.UtilityFunctions.LoadString("IDS_LOG_SAVE_FAILED")), errorReason));
                        break;
                    case DataItem.TaskState.Completed:
                        processInfo.JobStatus = SNSJobStatus.Completed;
                        var isPartialIssue2 = false;
                        // Completion with some but not all files failed is shown as partial;
                        // completion with every file failed, or none, counts as success here.
                        this.SetSingleError(ref resultStatus, processInfo, taskCompletedCallback, ref isPartialIssue2);
                        if (isPartialIssue2)
                        {
                            processInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_SNS_WITH_ISSUE");
                            resultStatus.Add(processInfo is UploadProcessInfo ? Utilities.UtilityFunctions.LoadString("IDS_SNS_SHARE_PARTIALLY") : Utilities.UtilityFunctions.LoadString("IDS_SNS_SAVE_PARTIALLY"));
                        }
                        else
                        {
                            // ref lets the helper work on the same ProcessInfo; it clears progress
                            // and file count and sets the completion message.
                            this.SetProgressCompletedStatus(ref processInfo);
                            resultStatus.Add(processInfo is UploadProcessInfo ? Utilities.UtilityFunctions.LoadString("IDS_LOG_SHARE_SUCCESS") : Utilities.UtilityFunctions.LoadString("IDS_LOG_SAVE_SUCCESS"));
                        }
                        break;
                    case DataItem.TaskState.Cancelled:
                        processInfo.JobStatus = SNSJobStatus.Cancelled;
                        this.SetProgressCompletedStatus(ref processInfo);
                        // Set after the helper, so a cancelled download shows no message instead
                        // of "up to date".
                        processInfo.Message = string.Empty;
                        resultStatus.Add(Utilities.UtilityFunctions.LoadString("IDS_LOG_CANCELED"));
                        break;
                    case DataItem.TaskState.Halted:
                        // A halt is shown as timed out, with the halt reason as the message.
                        processInfo.JobStatus = SNSJobStatus.TimedOut;
                        errorReason = GetFailedReason(callbackReason);
                        processInfo.Message = errorReason;
                        resultStatus.Add(string.Format(processInfo is UploadProcessInfo ? Utilities.UtilityFunctions.LoadString("IDS_LOG_SHARE_HALTED") : Utilities.UtilityFunctions.LoadString("IDS_LOG_SAVE_HALTED"), errorReason));
                        break;
                    default:
                        // Other end states write no log, yet the file list and latest-date tasks
                        // below are still queued.
                        writeTag = false;
                        break;
                }

                // Queued for every fully completed callback; its answer comes back as GetFileList
                // and refreshes the new-files message in UpdateServiceNewFiles.
                UITaskFactory.CreateTask(service.SnsSite, WorkType.GetFileList, null);
                if (writeTag)
                {
                    // Lines are written only when the completion callback names a logged-in user.
                    if (!string.IsNullOrEmpty(taskCompletedCallback.LoginUserName))
                    {
                        IDictionary<int, string> logs = new Dictionary<int, string>();
                        if (processInfo is UploadProcessInfo)
                        {
                            logs.Add(1, taskCompletedCallback.StartTime.ToString("HH:mm:ss") + CONST_LOG_SPACE + Utilities.UtilityFunctions.LoadString("IDS_SHARE_TITLE"));
                            logs.Add(2, taskCompletedCallback.StartTime.ToString("HH:mm:ss") + CONST_LOG_SPACE + string.Format(Utilities.UtilityFunctions.LoadString("IDS_SHARE_UPLOADING_SINGLE"), taskCompletedCallback.UploadFilelList.Count, service.SnsSite.ToString()));
                        }
                        else if (processInfo is DownloadProcessInfo)
                        {
                            logs.Add(1, taskCompletedCallback.StartTime.ToString("HH:mm:ss") + CONST_LOG_SPACE + Utilities.UtilityFunctions.LoadString("IDS_ARCHIVE_TITLE"));
                            logs.Add(2, taskCompletedCallback.StartTime.ToString("HH:mm:ss") + CONST_LOG_SPACE + string.Format(Utilities.UtilityFunctions.LoadString("IDS_SAVE_DOWNLOADING_SINGLE"), taskCompletedCallback.DownloadFilelList.Count, service.SnsSite.ToString()));
                        }
                        logs.Add(3, taskCompletedCallback.StartTime.ToString("HH:mm:ss") + CONST_LOG_SPACE + string.Format(Utilities.UtilityFunctions.LoadString("IDS_LOG_START_DATE"), taskCompletedCallback.StartTime.ToString("MM/dd/yy")));
                        // Result lines are keyed from 4 on, after the three header lines. For
                        // example, two per-file failures plus the summary take keys 4, 5 and 6.
                        int count = 4;
                        foreach (var resultitr in resultStatus)
                        {
                            logs.Add(count, taskCompletedCallback.EndTime.ToString("HH:mm:ss") + CONST_LOG_SPACE + resultitr);
                            count++;
                        }

                        LogWrap logWrap = new BackItUp.Sns.LogLayer.LogWrap();
                        logWrap.Init();
                        foreach (KeyValuePair<int, string> itor in logs)
                        {
                            logWrap.SetUserLog(itor.Value, this.GetType().Name, -1, false);
                        }
                        logWrap.Uninit();
                    }
                }

                //// The uploaded history is updated.
                UITaskFactory.CreateTask(service.SnsSite, Contract.DataItem.WorkType.UpdateLatestDateTime);
            }
        }

        /// <summary>
        /// Adds one line per failed file that carries a non-OK error code, with the file's path and
        /// code. It clears progress and file count, and sets isPartialIssue when failures are more
        /// than zero and fewer than the total. With 5 files and 2 failed it is partial; with 5 of 5
        /// failed it is not. It only ever sets the flag to true, so callers start it at false.
        /// </summary>
        private void SetSingleError(ref List<string> resultStatus, ProcessInfo processInfo, TaskCompletedCallback taskCompletedCallback, ref bool isPartialIssue)
        {
            var totalCount = 0;
            var failedCount = 0;
            if (processInfo is UploadProcessInfo)
            {
                totalCount = taskCompletedCallback.UploadFilelList.Count;
                foreach (var fileInfo in taskCompletedCallback.UploadFilelList)
                {
                    if (!fileInfo.IsSuccessed)
                    {
                        failedCount++;
                        // A failure while reading the error code is swallowed: the file still
                        // counts as failed but gets no line.
                        try
                        {
                            if (null != fileInfo.ErrorInfo && fileInfo.ErrorInfo.ToErrorCodeEnum() != ErrorCode.OK)
                            {
                                resultStatus.Add(fileInfo.FilePath + CONST_LOG_SPACE + string.Format(Utilities.UtilityFunctions.LoadString("IDS_LOG_SHARE_FAILED"), fileInfo.ErrorInfo.ErrorCode.ToString()));
                            }
                        }
                        catch { }
                    }
                }
            }
            else if (processInfo is DownloadProcessInfo)
            {
                totalCount = taskCompletedCallback.DownloadFilelList.Count;
                foreach (var fileInfo in taskCompletedCallback.DownloadFilelList)
                {
                    if (!fileInfo.IsSuccessed)
                    {
                        failedCount++;
                        try
                        {
                            if (null != fileInfo.ErrorInfo && fileInfo.ErrorInfo.ToErrorCodeEnum() != ErrorCode.OK)
                            {
                                resultStatus.Add(fileInfo.DestPath + CONST_LOG_SPACE + string.Format(Utilities.UtilityFunctions.LoadString("IDS_LOG_SAVE_FAILED"), fileInfo.ErrorInfo.ErrorCode.ToString()));
                            }
                        }
                        catch { }
                    }
                }
            }

            // Progress is cleared for every outcome, including a full failure.
            processInfo.Progress = 0;
            processInfo.FileCount = 0;
            if (failedCount > 0 && failedCount < totalCount)
            {
                isPartialIssue = true;
            }
        }



        /// <summary>
        /// Clears progress and file count. Uploads end with no message; downloads end with the "up
        /// to date" text.
        /// </summary>
        private void SetProgressCompletedStatus(ref ProcessInfo processInfo)
        {
            processInfo.Progress = 0;
            processInfo.FileCount = 0;
            if (processInfo is UploadProcessInfo)
            {
                processInfo.Message = string.Empty;
            }
            else if (processInfo is DownloadProcessInfo)
            {
                processInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_SHARE_UPTODATE");
            }
        }

        /// <summary>
        /// Update UploadProcess
        /// </summary>
        /// <param name="serviceType"></param>
        /// <param name="progressCallback"></param>
        /// <param name="taskCompletedCallback"></param>
        private void UpdateUploadProcess(
            SnsSite snsSite,
            ProgressCallback progressCallback,
            TaskCompletedCallback taskCompletedCallback,
        CallbackReason callbackReason)
        {
            // Ignored unless the service exists and is logged in. The completion result is applied
            // first, which can change the job status; then the share buttons are re-enabled.
            BaseService service = SNSConsistentControler.Instance.Container.GetService(snsSite);
            if (null == service)
            {
                return;
            }

            if (!service.IsLogin)
            {
                return;
            }

            this.UpdateProcessCompleted(service, service.UploadProcessInfo, taskCompletedCallback, callbackReason);
            service.UploadProcessInfo.IsEnableClick = true;
            MainWindowViewModel.Instance.IsShareEnableClick = true;

            // When both the job status and the completion callback say paused, the method returns
            // early, leaving progress, the pending logout check and the views as they are.
            if (service.UploadProcessInfo.JobStatus == SNSJobStatus.Paused &&
                null != taskCompletedCallback &&
                taskCompletedCallback.TaskState == DataItem.TaskState.Pause)
            {
                // If user pauses the process, the view does not need to change.
                return;
            }

            // A null progress callback leaves progress unchanged here; a progress callback with an
            // empty list gives NaN progress in UpdateProcess.
            this.UpdateProcess(service.UploadProcessInfo, progressCallback);
            // Performs a logout that DisableServiceFeature deferred, once both directions have
            // stopped.
            this.LogoutAfterCancelAllTask(service);

            SocialTask.Instance.RefreshStatus();
            SocialViewModel.Instance.RefreshStatus();
        }

        /// <summary>
        /// Update DownloadProcess
        /// </summary>
        /// <param name="serviceType"></param>
        /// <param name="progressCallback"></param>
        /// <param name="taskCompletedCallback"></param>
        private void UpdateDownloadProcess(
            SnsSite snsSite,
            ProgressCallback progressCallback,
            TaskCompletedCallback taskCompletedCallback,
            CallbackReason callbackReason)
        {
            // Same steps as UpdateUploadProcess for the download direction, re-enabling the save
            // button instead of the share button.
            BaseService service = SNSConsistentControler.Instance.Container.GetService(snsSite);
            if (null == service)
            {
                return;
            }

            if (!service.IsLogin)
            {
                return;
            }

            this.UpdateProcessCompleted(service, service.DownloadProcessInfo, taskCompletedCallback, callbackReason);
            service.DownloadProcessInfo.IsEnableClick = true;
            MainWindowViewModel.Instance.IsSaveEnableClick = true;

            if (service.DownloadProcessInfo.JobStatus == SNSJobStatus.Paused &&
                null != taskCompletedCallback &&
                taskCompletedCallback.TaskState == DataItem.TaskState.Pause)
            {
                // If user pauses the process, the view does not need to change.
                return;
            }

            this.UpdateProcess(service.DownloadProcessInfo, progressCallback);

            this.LogoutAfterCancelAllTask(service);
            SocialTask.Instance.RefreshStatus();
            SocialViewModel.Instance.RefreshStatus();
        }

        /// <summary>
        /// Logs out only when a logout was deferred and both directions report a value of false. A
        /// null IsInprocess counts as still running, so download false with upload null does not
        /// log out.
        /// </summary>
        private void LogoutAfterCancelAllTask(BaseService service)
        {
            if (null == service)
            {
                return;
            }

            if (service.IsWaitForLogout &&
                ((!service.DownloadProcessInfo.IsInprocess.GetValueOrDefault() && service.DownloadProcessInfo.IsInprocess.HasValue) &&
                (!service.UploadProcessInfo.IsInprocess.GetValueOrDefault() && service.UploadProcessInfo.IsInprocess.HasValue)))
            {
                SNSConsistentControler.Instance.Account.Logout(service);
            }
        }

        /// <summary>
        /// Update ServiceNewFiles
        /// </summary>
        /// <param name="serviceType"></param>
        /// <param name="newFilesCallback"></param>
        private void UpdateServiceNewFiles(SnsSite snsSite, NewFilesCallback newFilesCallback)
        {
            // Only a logged-in service gets the message: zero new files shows "up to date", any
            // other count is formatted into the new-files text.
            BaseService service = SNSConsistentControler.Instance.Container.GetService(snsSite);
            if (null == service || null == newFilesCallback)
            {
                return;
            }

            if (service.IsLogin)
            {
                service.DownloadProcessInfo.Message = newFilesCallback.TotalCount == 0 ? Utilities.UtilityFunctions.LoadString("IDS_SHARE_UPTODATE") : string.Format(Utilities.UtilityFunctions.LoadString("IDS_ARCHIVE_NEWFILES"), newFilesCallback.TotalCount);
            }
        }

        /// <summary>
        /// Update Upload Started Status
        /// </summary>
        /// <param name="serviceType"></param>
        private void UpdateUploadStartedStatus(SnsSite snsSite)
        {
            // Marks the upload as started and shows the uploading text; it reaches here from a
            // worker's AutoUpload, renamed to UploadStarted.
            BaseService service = SNSConsistentControler.Instance.Container.GetService(snsSite);
            if (null == service)
            {
                return;
            }

            service.UploadProcessInfo.JobStatus = SNSJobStatus.Start;
            service.UploadProcessInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_SHARE_UPLOADING");
        }

        /// <summary>
        /// Update Auto Downlaod Started Status
        /// </summary>
        /// <param name="serviceType"></param>
        private void UpdateAutoDownloadStartedStatus(SnsSite snsSite)
        {
            // Marks the download as started and shows the downloading text when the worker reports
            // an automatic download.
            BaseService service = SNSConsistentControler.Instance.Container.GetService(snsSite);
            if (null == service)
            {
                return;
            }

            service.DownloadProcessInfo.JobStatus = SNSJobStatus.Start;
            service.DownloadProcessInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_ARCHIVE_DOWNLOADING");
        }

        /// <summary>
        /// Updates only the last upload and download times and refreshes both views. Unlike
        /// UpdateNetworkAndLoginState, it runs even while a transfer is in progress.
        /// </summary>
        private void UpdateLatestDateTime(SnsSite snsSite, WebSiteCallback webSiteInfo)
        {
            BaseService service = SNSConsistentControler.Instance.Container.GetService(snsSite);
            if (null == service || null == webSiteInfo)
            {
                return;
            }
            service.UploadProcessInfo.LastExecutedDateTime = webSiteInfo.LatestUpload;
            service.DownloadProcessInfo.LastExecutedDateTime = webSiteInfo.LatestDownload;

            SocialTask.Instance.RefreshStatus();
            SocialViewModel.Instance.RefreshStatus();
        }

        /// <summary>
        /// An authorization error gets its own text; every other code gets the generic failure
        /// text.
        /// </summary>
        public static string GetErrorMessage(ErrorCode errorCode)
        {
            string message = string.Empty;
            switch (errorCode)
            {
                case ErrorCode.EAuth:
                    message = Utilities.UtilityFunctions.LoadString("IDS_SNS_ERROR_INVALIAUTHORIZATION");
                    break;
                default:
                    message = Utilities.UtilityFunctions.LoadString("IDS_FAILED");
                    break;
            }

            return message;
        }

        /// <summary>
        /// Expects reasons already renamed by ToDashboardNames, so NoNetwork arrives as MakeOffline
        /// and DiskIsFull as DriveDisconnect; any other reason gives the unknown-error text.
        /// </summary>
        private static string GetFailedReason(CallbackReason Reason)
        {
            string failedReason = string.Empty;
            switch (Reason)
            {
                case CallbackReason.MakeOffline:
                    failedReason = Utilities.UtilityFunctions.LoadString("IDS_SNS_ERROR_NETWORKDISCONNECTED");
                    break;
                case CallbackReason.DriveDisconnect:
                    failedReason = Utilities.UtilityFunctions.LoadString("IDS_REASON_DRIVE_DISCONNECTED");
                    break;
                default:
                    failedReason = Utilities.UtilityFunctions.LoadString("IDS_SNS_ERROR_UNKNOWN");
                    break;
            }

            return failedReason;
        }

        #endregion Private Functions

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the <see cref="WebAdapter.PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">The named of the property which has been changed.</param>
        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null dereference.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged Members

        /// <summary>
        /// Resolves only the callback data types sent by the background service.
        /// </summary>
        private sealed class CallbackDataBinder : SerializationBinder
        {
            /// <summary>
            /// Assemblies whose types may be deserialized. Several of these types may share one
            /// assembly; membership is all that is checked.
            /// </summary>
            private static readonly Assembly[] KnownAssemblies = new Assembly[]
            {
                typeof(SnsCallback).Assembly,
                typeof(TaskProgress).Assembly,
                typeof(MobileBackupLogParm).Assembly,
                typeof(WebAccessError).Assembly,
                typeof(Album).Assembly,
                typeof(ProgressCallback).Assembly,
                typeof(TaskCompletedCallback).Assembly,
                typeof(WebSiteCallback).Assembly,
                typeof(LoginCallback).Assembly,
                typeof(AlbumListCallback).Assembly,
                typeof(NewFilesCallback).Assembly,
                typeof(ErrorCode).Assembly,
                typeof(CallbackReason).Assembly,
                typeof(WorkType).Assembly,
                typeof(SnsSite).Assembly
            };

            /// <summary>
            /// Resolves the named type without throwing and refuses it when it cannot be found or
            /// is not allowed. The SerializationException stops deserialization, faulting
            /// Dispatch's parsing task.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (null == type || !IsAllowed(type))
                {
                    throw new SerializationException("Type " + typeName + " is not expected in service data.");
                }

                return type;
            }

            /// <summary>
            /// Arrays are checked by element type. Generics need every type argument allowed; then
            /// Nullable and core System.Collections.Generic definitions pass, while other
            /// definitions must come from a known assembly. For example, List&lt;Album&gt; passes,
            /// and so does int[].
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }

                if (type.IsGenericType)
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                        {
                            return false;
                        }
                    }

                    // From here on the generic definition is checked, so a generic type from a
                    // known assembly passes through the KnownAssemblies test below.
                    type = type.GetGenericTypeDefinition();
                    if (type.Assembly == typeof(object).Assembly &&
                        (type == typeof(Nullable<>) || type.Namespace == "System.Collections.Generic"))
                    {
                        return true;
                    }
                }

                if (KnownAssemblies.Contains(type.Assembly))
                {
                    return true;
                }

                // Remaining types pass only when they are primitive, an enum, or one of the listed
                // core value types, or string.
                return type.IsPrimitive || type.IsEnum ||
                    type == typeof(string) || type == typeof(decimal) ||
                    type == typeof(DateTime) || type == typeof(DateTimeOffset) ||
                    type == typeof(TimeSpan) || type == typeof(Guid);
            }
        }
    }
}
