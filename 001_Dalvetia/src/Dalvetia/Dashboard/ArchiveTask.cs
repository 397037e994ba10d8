/*
 * Presents the social-site archive download as a dashboard task tile, with one shared instance.
 * RefreshStatus walks every service in the controller's container and sets the title and averaged
 * progress from the sites that are in process. It then calls RefreshMainIconStatus, which counts
 * logged-in sites by job status to set SaveTaskStatus, JobExecutionStatus and Subtext. Property
 * setters raise change notifications so bound views update. RunPlansCommand pauses or resumes
 * logged-in sites according to the JobExecutionStatus left by the last refresh, and
 * CancelPlansCommand issues a cancel task for every service.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using BackItUp.Common; 
using BackItUp.Sns.UIModel;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.ViewModels;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.Controls;
using Dalvetia.Dashboard.SNSBLL;
using WorkType = Dalvetia.Dashboard.Contract.DataItem.WorkType;
using System.Collections.Generic;
using Utilities;

namespace Dalvetia.Dashboard
{
    public class ArchiveTask : ModelBase, ITask
    {
        /// <summary>
        /// These three format strings are filled by the constructor from resources; the single-site
        /// format takes the site name as its first argument.
        /// </summary>
        private string STRINGFORMAT_TITLE = string.Empty;
        private string STRINGFORMAT_MULTI = string.Empty;
        private string STRINGFORMAT_SINGLE = string.Empty;
        /// <summary>
        /// Starts as the same resource as STRINGFORMAT_TITLE, so the tile has a title before the
        /// first refresh.
        /// </summary>
        private string title = UtilityFunctions.LoadString("IDS_ARCHIVE_TITLE");
        public const string AutomationIdString = "ArchiveTask";

        /// <summary>
        /// Created on the first read of Instance; every later read returns that same object, and
        /// the private constructor keeps other code from creating more.
        /// </summary>
        private static ArchiveTask _singleInstance;
        public static ArchiveTask Instance
        {
            get
            {
                if (_singleInstance == null)
                {
                    _singleInstance = new ArchiveTask();
                }
                return _singleInstance;
            }
        }

        /// <summary>
        /// The tile's default position among dashboard tasks; callers can change it through Order.
        /// </summary>
        private int _order = 4;

        private ArchiveTask()
        {
            STRINGFORMAT_TITLE = UtilityFunctions.LoadString("IDS_ARCHIVE_TITLE");
            STRINGFORMAT_MULTI = UtilityFunctions.LoadString("IDS_ARCHIVE_FROM_MULTI");
            STRINGFORMAT_SINGLE = UtilityFunctions.LoadString("IDS_ARCHIVE_DOWNLOADING_SINGLE");
            // Going through the property raises both the SaveTaskStatus and TaskStatus
            // notifications.
            this.SaveTaskStatus = SaveTaskStatus.eNone;
        }

        private SaveTaskStatus _saveTaskStatus;
        public SaveTaskStatus SaveTaskStatus
        {
            get
            {
                return _saveTaskStatus;
            }
            set
            {
                _saveTaskStatus = value;
                OnPropertyChanged("SaveTaskStatus");
                // TaskStatus only mirrors SaveTaskStatus, so its change is announced here as well.
                OnPropertyChanged("TaskStatus");
            }
        }
        public SaveTaskStatus TaskStatus
        {
            get
            {
                return this.SaveTaskStatus;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            private set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        public int Order
        {
            get
            {
                return _order;
            }
            set
            {
                _order = value;
                OnPropertyChanged("Order");
            }
        }

        public ToolTip ToolTip
        {
            // A new tooltip is built on every read.
            get { return DashboardUtilityFunctions.CreateTooltip(new ToolTipData("IDS_DRIVE_BACKUP_TOOLTIP")); }
        }

        public string Description
        {
            get
            {
                // Read from resources on every access, and no change notification is ever raised
                // for it.
                return UtilityFunctions.LoadString("IDS_ARCHIVE_DESCRIPTION");
            }
        }

        private string _subtext;
        public string Subtext
        {
            get
            {
                return _subtext;
            }
            private set
            {
                _subtext = value;
                OnPropertyChanged("Subtext");
            }
        }

        public ICommand Command
        {
            get
            {
                // Opens a page through the shared command manager; the page is named by
                // CommandParameter.
                return DataManager.Instance.MainCommandsManager.OpenPageCommand;
            }
        }

        public object CommandParameter
        {
            get { return "Dalvetia.Dashboard.Archive.ArchivePage"; }
        }

        public bool IsLicensed
        {
            get { return true; }
        }

        public bool IsRestrict
        {
            get { return false; }
        }

        public string AutomationId
        {
            get { return AutomationIdString; }
        }

        private string _progressBarToolTip;
        public string ProgressBarToolTip
        {
            get
            {
                return _progressBarToolTip;
            }
            set
            {
                _progressBarToolTip = value;
                OnPropertyChanged("ProgressBarToolTip");
            }
        }

        private double _jobProgress;
        public double JobProgress
        {
            get
            {
                return _jobProgress;
            }
            set
            {
                _jobProgress = value;
                // Rounds to one decimal: 33.333 becomes the text "33.3", which is parsed back to
                // 33.3 and placed in the progress format. The tooltip field is written directly
                // and its notification is raised below, so one setter call refreshes both
                // bindings.
                _progressBarToolTip = string.Format(UtilityFunctions.LoadString("IDS_PROGRESS_COMPLETE"),
                                           double.Parse(_jobProgress.ToString("f1")));
                OnPropertyChanged("JobProgress");
                OnPropertyChanged("ProgressBarToolTip");
            }
        }

        private bool isProgressBarPanelVisible = false;
        public bool IsProgressBarPanelVisible
        {
            get
            {
                return isProgressBarPanelVisible;
            }
            private set
            {
                isProgressBarPanelVisible = value;
                OnPropertyChanged("IsProgressBarPanelVisible");
            }
        }

        /// <summary>
        /// Aggregate engine-side status. RefreshMainIconStatus and OnRunPlansCommand write it, and
        /// OnRunPlansCommand reads it to choose between pause and resume.
        /// </summary>
        private NBEngineLib.JobStatus _jobExecutionStatus;
        public NBEngineLib.JobStatus JobExecutionStatus
        {
            get
            {
                return _jobExecutionStatus;
            }
            set
            {
                _jobExecutionStatus = value;
                OnPropertyChanged("JobExecutionStatus");
            }
        }

        private bool isSupportAction = true;
        public bool IsSupportAction
        {
            get
            {
                return isSupportAction;
            }
            set
            {
                isSupportAction = value;
                OnPropertyChanged("IsSupportAction");
            }
        }

        private bool isShowMenuItem = true;
        public bool IsShowMenuItem
        {
            get
            {
                return isShowMenuItem;
            }
            set
            {
                isShowMenuItem = value;
                OnPropertyChanged("IsShowMenuItem");
            }
        }

        public string TaskGUID
        {
            get { return "5d7b4931-bd96-48ee-8fea-b9a2e521bafa"; }
        }

        private bool _isWaiting;
        public bool IsWaiting
        {
            get
            { return _isWaiting; }
            set
            {
                // Returns early when the value is unchanged; unlike the other properties, no
                // change notification is raised.
                if (_isWaiting == value)
                {
                    return;
                }
                _isWaiting = value;
            }
        }

        /// <summary>
        /// Rebuilds the title, progress, menu visibility and then the icon status from the current
        /// service list. Call it whenever the services' download state may have changed.
        /// </summary>
        public void RefreshStatus()
        {
            bool hasService = false;
            IList<BaseService> servicesInProcess = new List<BaseService>();
            double progressTotal = 0;
            foreach (BaseService site in SNSConsistentControler.Instance.Container.Services)
            {
                // A site counts as in process unless its flag is exactly false, so a null flag
                // also counts as in process.
                if (site.DownloadProcessInfo.IsInprocess != false)
                {
                    hasService = true;
                    servicesInProcess.Add(site);
                    progressTotal += site.DownloadProcessInfo.Progress;
                }
            }

            IsProgressBarPanelVisible = hasService;
            if (IsProgressBarPanelVisible == true)
            {
                if (servicesInProcess.Count == 0)
                {
                    Title = STRINGFORMAT_TITLE;
                }
                else
                {
                    // With two or more services in process, the multi-service title is shown.
                    if (1 == servicesInProcess.Count)
                    {
                        // The single-site format receives the site's name as its first argument.
                        Title = string.Format(STRINGFORMAT_SINGLE, servicesInProcess[0].SnsSite.ToString());
                    }
                    else
                    {
                        Title = STRINGFORMAT_MULTI;
                    }
                }
                // Average progress of the in-process sites: sites at 40 and 80 give 60. Count is
                // at least one here, because the panel is visible only when some site was added.
                JobProgress = progressTotal / servicesInProcess.Count;
            }
            else
            {
                // With nothing in process the plain title comes back, while JobProgress keeps its
                // last value.
                Title = STRINGFORMAT_TITLE;
            }
            // The menu item follows the social-feature setting, which is read again on each
            // refresh.
            IsShowMenuItem = SettingsViewModel.Instance.FeturesSettings.IsSupportSocialFeature;
            RefreshMainIconStatus();
        }

        /// <summary>
        /// Counts logged-in sites by job status and ignores sites that are not logged in. Quota and
        /// downloading both count as running.
        /// </summary>
        private void RefreshMainIconStatus()
        {
            SaveTaskStatus curSaveTaskStatus = SaveTaskStatus.eNone;
            int loginAccountCount = 0;
            int haltCount = 0;
            int failCount = 0;
            int runCount = 0;
            int pausedCount = 0;
            int canceledCount = 0;
            // Holds the newest LastExecutedDateTime among logged-in sites; MinValue here means no
            // site has run yet.
            DateTime lastestTime = DateTime.MinValue;
            NBEngineLib.JobStatus jobStatus = NBEngineLib.JobStatus.eJobNoStatus;
            
            foreach (BaseService site in SNSConsistentControler.Instance.Container.Services)
            {
                if (true == site.IsLogin)
                {
                    loginAccountCount++;
                    if (DateTime.Compare(lastestTime, site.DownloadProcessInfo.LastExecutedDateTime) < 0)
                        lastestTime = site.DownloadProcessInfo.LastExecutedDateTime;
                    if (site.DownloadProcessInfo.JobStatus == SNSJobStatus.eQuota || site.DownloadProcessInfo.JobStatus == SNSJobStatus.eDownloading)
                    {
                        runCount++;
                    }
                    if (site.DownloadProcessInfo.JobStatus == SNSJobStatus.eDownloadComplete)
                    {
                        haltCount++;
                    }
                    if (site.DownloadProcessInfo.JobStatus == SNSJobStatus.eFail)
                    {
                        failCount++;
                    }
                    if (site.DownloadProcessInfo.JobStatus == SNSJobStatus.eInterrupt)
                    {
                        pausedCount++;
                    }
                    if (site.DownloadProcessInfo.JobStatus == SNSJobStatus.eCanceled)
                    {
                        canceledCount++;
                    }
                }
            }

            // With no logged-in site the status stays eNone, the job status stays eJobNoStatus and
            // the subtext is emptied.
            if (loginAccountCount > 0)
            {
                curSaveTaskStatus = SaveTaskStatus.eProtected;
                // Any running site makes the job running and keeps eProtected. Otherwise later
                // checks override earlier ones: failed beats halted for the save status, and
                // canceled beats paused, which beats failed, which beats halted for the job
                // status. Example: one halted and one failed site give eFailed and eJobFailed;
                // adding a canceled site changes only the job status, to eJobCanceled.
                if (runCount == 0)
                {
                    if (haltCount > 0)
                    {
                        curSaveTaskStatus = SaveTaskStatus.eHalted;
                        jobStatus = NBEngineLib.JobStatus.eJobHalted;
                    }
                    if (failCount > 0)
                    {
                        curSaveTaskStatus = SaveTaskStatus.eFailed;
                        jobStatus = NBEngineLib.JobStatus.eJobFailed;
                    }
                    if (pausedCount > 0)
                        jobStatus = NBEngineLib.JobStatus.eJobPaused;
                    if (canceledCount > 0)
                        jobStatus = NBEngineLib.JobStatus.eJobCanceled;
                }
                else
                    jobStatus = NBEngineLib.JobStatus.eJobRunning;
                var lastUpdateDate = string.Empty;
                // Running, paused and halted show the initial text if no site has ever run.
                // Otherwise they show the updated label with the newest time in local time.
                if (jobStatus == NBEngineLib.JobStatus.eJobRunning || jobStatus == NBEngineLib.JobStatus.eJobPaused || jobStatus == NBEngineLib.JobStatus.eJobHalted)
                    if (DateTime.Compare(lastestTime, DateTime.MinValue) == 0)
                        lastUpdateDate = UtilityFunctions.LoadString("IDS_PROTECT_STATUS_INITIAL");
                    else
                        lastUpdateDate = string.Format("{0} {1}", UtilityFunctions.LoadString("IDS_SHAREARCHIVE_UPDATED"), lastestTime.ToLocalTime()); 
                else if (jobStatus == NBEngineLib.JobStatus.eJobCanceled)
                {
                    // Canceled shows the local time followed by the canceled text, but only when
                    // some time was recorded.
                    if (DateTime.Compare(DateTime.MinValue, lastestTime) < 0)
                        lastUpdateDate = lastestTime.ToLocalTime() + UtilityFunctions.LoadString("IDS_PROTECT_SUBSTATUS_JOBCANCELLED");
                }
                else
                {
                    // The failed and no-status cases show the updated label only when some time
                    // was recorded.
                    if (DateTime.Compare(DateTime.MinValue, lastestTime) < 0)
                        lastUpdateDate = string.Format("{0} {1}", UtilityFunctions.LoadString("IDS_SHAREARCHIVE_UPDATED"), lastestTime.ToLocalTime()); 
                }
                // The paused and halted counts each add a formatted part. With both at zero, the
                // subtext is the date part followed by one space.
                string pausedTime = pausedCount > 0 ? string.Format(UtilityFunctions.LoadString("IDS_PROTECT_SUBSTATUS_JOBPAUSED"), pausedCount.ToString()) : "";
                string haltTime = haltCount > 0 ? string.Format(UtilityFunctions.LoadString("IDS_PROTECT_SUBSTATUS_JOBHALTED"), haltCount.ToString()) : "";
                Subtext = lastUpdateDate + " " + pausedTime + haltTime;
            }
            else
            {
                Subtext = string.Empty;
            }
            // Set after Subtext, so the status notifications follow the subtext notification.
            SaveTaskStatus = curSaveTaskStatus;
            JobExecutionStatus = jobStatus;
        }

        #region Operation button

        private ICommand _cancelPlansCommand;
        private ICommand _runPlansCommand;

        /// <summary>
        /// Both plan commands are always enabled.
        /// </summary>
        private bool CanExcute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Created on the first read and reused afterwards, as is RunPlansCommand.
        /// </summary>
        public ICommand CancelPlansCommand
        {
            get
            {
                if (_cancelPlansCommand == null)
                {
                    _cancelPlansCommand = new DelegateCommand<object>(OnCancelPlansCommand, CanExcute);
                }
                return _cancelPlansCommand;
            }
        }

        public ICommand RunPlansCommand
        {
            get
            {
                if (_runPlansCommand == null)
                {
                    _runPlansCommand = new DelegateCommand<object>(OnRunPlansCommand, CanExcute);
                }
                return _runPlansCommand;
            }
        }

        private void OnCancelPlansCommand(object parameter)
        {
            // A cancel task is created for every service, logged in or not.
            foreach (BaseService site in SNSConsistentControler.Instance.Container.Services)
            {
                UITaskFactory.CreateCancelTask(site.SnsSite, WorkType.eNONE);
            }
        }

        private void OnRunPlansCommand(object parameter)
        {
            // This is the state that sites are moved toward: a paused aggregate resumes sites
            // toward downloading, and a running aggregate pauses them toward interrupted. Any
            // other aggregate leaves eNone, so each eligible downloading site is paused and each
            // interrupted site is resumed.
            SNSJobStatus targetJobStatus = SNSJobStatus.eNone;
            if (JobExecutionStatus == NBEngineLib.JobStatus.eJobPaused)
            {
                targetJobStatus = SNSJobStatus.eDownloading;
            }
            else if (JobExecutionStatus == NBEngineLib.JobStatus.eJobRunning)
            {
                targetJobStatus = SNSJobStatus.eInterrupt;
            }

            foreach (BaseService site in SNSConsistentControler.Instance.Container.Services)
            {
                if (site.IsLogin)
                {
                    // Sites whose flag is exactly false are skipped; a true or null flag carries
                    // on.
                    if (site.DownloadProcessInfo.IsInprocess == false && site.DownloadProcessInfo.IsInprocess != null)
                        continue;
                    // A site that is already in the target state is left alone, so a mixed set of
                    // sites moves one way instead of flipping back.
                    if (targetJobStatus != site.DownloadProcessInfo.JobStatus)
                    {
                        TaskType targetTaskType = TaskType.eNone;
                        // Quota or downloading pauses the site, and interrupted resumes it. The
                        // local status and message change at once, before the engine task is
                        // created below. Other statuses create no task.
                        switch (site.DownloadProcessInfo.JobStatus)
                        {
                            case SNSJobStatus.eQuota:
                            case SNSJobStatus.eDownloading:
                                targetTaskType = TaskType.ePause;
                                site.DownloadProcessInfo.JobStatus = SNSJobStatus.eInterrupt;
                                site.DownloadProcessInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_PAUSED");
                                JobExecutionStatus = NBEngineLib.JobStatus.eJobPaused;
                                break;
                            case SNSJobStatus.eInterrupt:
                                targetTaskType = TaskType.eResume;
                                site.DownloadProcessInfo.JobStatus = SNSJobStatus.eDownloading;
                                site.DownloadProcessInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_ARCHIVE_DOWNLOADING");
                                JobExecutionStatus = NBEngineLib.JobStatus.eJobRunning;
                                break;
                            default:
                                break;
                        }
                        if (targetTaskType == TaskType.ePause)
                        {
                            UITaskFactory.CreatePauseTask(site.SnsSite, WorkType.eNONE);
                        }
                        else if (targetTaskType == TaskType.eResume)
                        {
                            UITaskFactory.CreateResumeTask(site.SnsSite, WorkType.eNONE);
                        }
                    }
                }
            }
            JobExecutionStatus = (NBEngineLib.JobStatus)targetJobStatus;
        }

        #endregion
    }
}
