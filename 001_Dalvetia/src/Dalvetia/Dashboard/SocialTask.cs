/*
 * Builds the dashboard tile for social save and share work, kept as one lazily created instance.
 * RefreshStatus reads every service in SNSConsistentControler's container. It prefers in-process
 * download work over upload work, and from the chosen side sets the title, the average progress
 * and whether the progress bar shows. It then calls RefreshMainIconStatus, which reads the
 * currentSocialType that RefreshStatus just set, so that order matters. The cancel and run
 * commands act on the same service list, and setters raise property change notices so bound views
 * update.
 */
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.ViewModels;
using BackItUp.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using BackItUp.Sns.UIModel;
using Utilities;
using NBEngineLib;
using Ellemex.BackItUp.Models;
using Dalvetia.Dashboard.SNSBLL;
using Dalvetia.Dashboard.Contract.DataItem;
using UtilityFunctions = Utilities.UtilityFunctions;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The Task class
    /// </summary>
    public class SocialTask : ModelBase, ITask
    {
        /// <summary>
        /// Returned by AutomationId, so UI automation finds the tile by this fixed text.
        /// </summary>
        public const string AutomationIdString = "ArchiveTask";
        /// <summary>
        /// Single instance
        /// </summary>
        private static SocialTask _singleInstance;

        private SocialTaskStatus _saveTaskStatus;
        private Boolean _isWaiting;
        private String _subtext;
        private String _progressBarToolTip;
        private Double _jobProgress = 0.0;
        private bool isProgressBarPanelVisible = false;
        /// <summary>
        /// Starts as eJobNoStatus and is rewritten on each RefreshMainIconStatus or run command.
        /// </summary>
        private JobStatus _jobExecutionStatus = JobStatus.eJobNoStatus;
        /// <summary>
        /// Set by RefreshStatus to Save, Share or None; RefreshMainIconStatus uses it to choose
        /// which process info to count.
        /// </summary>
        private SocialTypes currentSocialType = SocialTypes.None;

        /// <summary>
        /// Gets single instance of the class
        /// </summary>
        public static SocialTask Instance
        {
            get
            {
                // The instance is created on first access and the same object is returned
                // afterwards; the constructor is private, so this is the only way to get one.
                if (null == _singleInstance)
                    _singleInstance = new SocialTask();
                return _singleInstance;
            }
        }

        /// <summary>
        /// Default title, restored whenever no save or share work is in process.
        /// </summary>
        private string socialTitle = UtilityFunctions.LoadString("IDS_SOCIAL_TITLE");
        
        /// <summary>
        /// Format texts for the title: the single download text takes the site name as its only
        /// argument.
        /// </summary>
        string downloadFromMultiUser = UtilityFunctions.LoadString("IDS_ARCHIVE_FROM_MULTI");
        string downloadFromSingle = UtilityFunctions.LoadString("IDS_ARCHIVE_DOWNLOADING_SINGLE");

        /// <summary>
        /// The single share text takes the file count and then the site name.
        /// </summary>
        string shareFromMultiUser = UtilityFunctions.LoadString("IDS_SHARE_UPLOADING_MULTI");
        string shareFromSingle = UtilityFunctions.LoadString("IDS_SHARE_UPLOADING_SINGLE");

        private bool _isEnableClick = true;
        private String title = UtilityFunctions.LoadString("IDS_SOCIAL_TITLE");
        private Int32 _order = 3;
        private bool isSupportAction = true;
        private bool isShowMenuItem = true;
      
        private SocialTask()
        {
            // Going through the property raises change notices for both SocialTaskStatus and
            // TaskStatus.
            this.SocialTaskStatus = SocialTaskStatus.eNone;
        }

        /// <summary>
        /// Gets or sets the status of the task.
        /// </summary>
        public SocialTaskStatus SocialTaskStatus
        {
            get { return _saveTaskStatus; }
            set
            {
                _saveTaskStatus = value;
                OnPropertyChanged("SocialTaskStatus");
                // TaskStatus is a read-only mirror of SocialTaskStatus, so its notice must be
                // raised here too or bindings to it would go stale.
                OnPropertyChanged("TaskStatus");
            }
        }

        public SocialTaskStatus TaskStatus
        {
            get
            {
                return SocialTaskStatus;
            }
        }

        public bool IsEnableClick
        {
            get
            {
                return _isEnableClick;
            }
            set
            {
                // The notice is raised only on a real change, so repeated refreshes with the same
                // value cause no extra binding updates.
                if (_isEnableClick != value)
                {
                    _isEnableClick = value;
                    OnPropertyChanged("IsEnableClick");
                }
            }
        }


        public string Title
        {
            get
            {
                return title;
            }
            // Only RefreshStatus changes the title, through this private setter.
            private set
            {
                title = value;
                OnPropertyChanged("Title");
            }


        }

        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        public Int32 Order
        {
            get { return _order; }
            set { _order = value; OnPropertyChanged("Order"); }
        }

        /// <summary>
        /// Gets or sets the waiting state.
        /// </summary>
        public Boolean IsWaiting
        {
            get { return _isWaiting; }
            set
            {
                // Stores the new value but raises no change notice, so bindings are not told of
                // it.
                if (_isWaiting != value)
                {
                    _isWaiting = value;
                }
            }
        }

        public ToolTip ToolTip
        {
            // No tooltip object is supplied for this tile; ProgressBarToolTip carries the progress
            // text instead.
            get { return null; }
        }


        /// <summary>
        /// Gets the descripton for the Task.
        /// </summary>
        public String Description
        {
            get { return UtilityFunctions.LoadString("IDS_SOCIAL_DESCRIPTION"); }
        }

        /// <summary>
        /// Gets subtext.
        /// </summary>
        public String Subtext
        {
            get { return _subtext; }
            private set
            {
                _subtext = value;
                OnPropertyChanged("Subtext");
            }
        }

        /// <summary>
        /// Gets command for opening the page.
        /// </summary>
        public ICommand Command
        {
            get
            {
                // Shares the main window's page-opening command; CommandParameter names the page
                // it opens.
                return DataManager.Instance.MainCommandsManager.OpenPageCommand;
            }
        }

        /// <summary>
        /// Gets command parameter. 
        /// If the parameter is Uri of a page, opens the page associated with the Uri.
        /// </summary>
        public object CommandParameter
        {
            get { return "Dalvetia.Dashboard.SocialPage"; }
        }

        public bool IsLicensed
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the automation id.
        /// </summary>
        public string AutomationId
        {
            get
            {
                return AutomationIdString;
            }
        }

        public string ProgressBarToolTip
        {
            get
            {
                return this._progressBarToolTip;
            }
            set
            {
                this._progressBarToolTip = value;
                OnPropertyChanged("ProgressBarToolTip");
            }
        }

        public double JobProgress
        {
            get
            {
                return this._jobProgress;
            }
            set
            {
                this._jobProgress = value;

                // Rounds the progress to one decimal before formatting, e.g. 42.567 becomes "42.6"
                // and then 42.6. The tooltip field is written directly, so its notice is raised by
                // hand on the next lines.
                this._progressBarToolTip = String.Format(UtilityFunctions.LoadString("IDS_PROGRESS_COMPLETE"), double.Parse(this._jobProgress.ToString("f1")));
                OnPropertyChanged("JobProgress");
                OnPropertyChanged("ProgressBarToolTip");
            }
        }

        public bool IsProgressBarPanelVisible
        {
            get
            {
                return this.isProgressBarPanelVisible;
            }
            private set
            {
                this.isProgressBarPanelVisible = value;
                OnPropertyChanged("IsProgressBarPanelVisible");
            }
        }

        /// <summary>
        /// Gets and sets the execution status of job.
        /// </summary>
        public JobStatus JobExecutionStatus
        {
            get { return this._jobExecutionStatus; }

            set
            {
                this._jobExecutionStatus = value;
                OnPropertyChanged("JobExecutionStatus");
            }
        }

        public bool IsSupportAction
        {
            get
            {
                return this.isSupportAction;
            }
            set
            {
                this.isSupportAction = value;
                OnPropertyChanged("IsSupportAction");
            }
        }
        public bool IsShowMenuItem
        {
            get
            {
                return this.isShowMenuItem;
            }
            set
            {
                this.isShowMenuItem = value;
                OnPropertyChanged("IsShowMenuItem");
            }
        }

        /// <summary>
        /// Fixed identifier string for this task; it never changes at run time.
        /// </summary>
        public string TaskGUID
        {
            get { return "5d7b4931-bd96-48ee-8fea-b9a2e521bafa"; }
        }
                
        /// <summary>
        /// The condition Logic
        /// </summary>
        private bool checkDownloadStatus()
        {
            // Returns true as soon as any service's download flag is null or true. The run command
            // treats null as paused, so paused downloads also count as active here.
            bool isEXx = false;
            foreach (BaseService service in SNSConsistentControler.Instance.Container.Services)
            {
                if (null == service.DownloadProcessInfo.IsInprocess || true == service.DownloadProcessInfo.IsInprocess)
                {
                    isEXx = true;
                    break;
                }
            }
            return isEXx;
        }
        /// <summary>
        /// Same test as checkDownloadStatus, applied to each service's upload process info.
        /// </summary>
        private bool checkUploadStatus()
        {
            bool isEXx = false;
            foreach (BaseService service in SNSConsistentControler.Instance.Container.Services)
            {
                if (null == service.UploadProcessInfo.IsInprocess || true == service.UploadProcessInfo.IsInprocess)
                {
                    isEXx = true;
                    break;
                }
            }
            return isEXx;
        }

        public void RefreshStatus()
        {
            // Clicks stay enabled only while the main window allows both share and save. The
            // commands below turn both off, so this stays false until other code turns them back
            // on.
            this.IsEnableClick = MainWindowViewModel.Instance.IsShareEnableClick
                && MainWindowViewModel.Instance.IsSaveEnableClick;

            IList<BaseService> progressingServices = new List<BaseService>();
            Double total = 0.0;

            // Download work wins over upload work. If both are active, the tile shows only the
            // save side.
            if (checkDownloadStatus())
            {
                IsProgressBarPanelVisible = true;
                currentSocialType = SocialTypes.Save;
            }
            else if(checkUploadStatus())
            {
                IsProgressBarPanelVisible = true;
                currentSocialType = SocialTypes.Share;
            }
            else
            {
                IsProgressBarPanelVisible = false;
                currentSocialType = SocialTypes.None;
            }

  
            // Sums progress over every service whose flag is not false, so paused (null) entries
            // count too. This matches the test that made the panel visible, so at least one
            // service is collected here.
            if (currentSocialType == SocialTypes.Save)
            {
                foreach (BaseService service in SNSConsistentControler.Instance.Container.Services)
                {
                    if (false == service.DownloadProcessInfo.IsInprocess)
                    {
                        continue;
                    }
                    progressingServices.Add(service);
                    total += service.DownloadProcessInfo.Progress;
                }
            }
            if (currentSocialType == SocialTypes.Share)
            {
                foreach (BaseService service in SNSConsistentControler.Instance.Container.Services)
                {
                    if (false == service.UploadProcessInfo.IsInprocess)
                    {
                        continue;
                    }
                    progressingServices.Add(service);
                    total += service.UploadProcessInfo.Progress;
                }
            }

            // Example: two services at 40 and 60 sum to 100, so the title uses the multi text and
            // JobProgress becomes 100 / 2 = 50.
            if (IsProgressBarPanelVisible)
            {
                // Zero services restores the default title, one names the site, and two or more use
                // the multi text.
                if (progressingServices.Count == 0)
                {
                    this.Title = socialTitle;
                }
                else if (1 == progressingServices.Count)
                {
                    if (currentSocialType == SocialTypes.Share)
                    {
                        // Share titles show the file count and the site, while save titles below
                        // show only the site.
                        this.Title = string.Format(shareFromSingle, progressingServices[0].UploadProcessInfo.FileCount, progressingServices[0].SnsSite.ToString());
                    }
                    else if (currentSocialType == SocialTypes.Save)
                    {
                        this.Title = string.Format(downloadFromSingle, progressingServices[0].SnsSite.ToString());
                    }

                }
                else
                {
                    if (currentSocialType == SocialTypes.Share)
                    {
                        this.Title = shareFromMultiUser;
                    }
                    else if (currentSocialType == SocialTypes.Save)
                    {
                        this.Title = downloadFromMultiUser;
                    }
                }
                this.JobProgress = total / progressingServices.Count;
            }
            else
            {
                this.Title = socialTitle;
            }

            // Hides or shows the menu item from the current feature settings on every refresh.
            this.IsShowMenuItem = SettingsViewModel.Instance.FeturesSettings.IsSupportSocialFeature;
           
            // Must follow the branch above, since it reads currentSocialType as set there.
            RefreshMainIconStatus();
        }

        private void RefreshMainIconStatus()
        {
            // If currentSocialType is None, no loop runs, totalCount stays 0, and the status falls
            // back to eNone with empty sub text.
            SocialTaskStatus taskStatus = SocialTaskStatus.eNone;
            int totalCount = 0;
            int haltedCount = 0;
            int failedCount = 0;
            int pauseCount = 0;
            int runningCount = 0;
            int cancellingCount = 0;
            // DateTime.MinValue marks "never run"; the loops keep the latest LastExecutedDateTime
            // among logged-in services.
            DateTime lastExecuteTime = DateTime.MinValue;

            JobStatus resultJobExecutionStatus = JobStatus.eJobNoStatus;
            if (currentSocialType == SocialTypes.Save)
            {
                foreach (BaseService service in SNSConsistentControler.Instance.Container.Services)
                {
                    // Only logged-in services are counted, whatever their job state.
                    if (service.IsLogin)
                    {
                        totalCount++;
                        if (DateTime.Compare(lastExecuteTime, service.DownloadProcessInfo.LastExecutedDateTime) < 0)
                        {
                            lastExecuteTime = service.DownloadProcessInfo.LastExecutedDateTime;
                        }

                        // Scheduled jobs count as running, so a queued job keeps the tile in the
                        // running state.
                        if (service.DownloadProcessInfo.JobStatus == SNSJobStatus.eJobScheduled ||
                            service.DownloadProcessInfo.JobStatus == SNSJobStatus.eJobRunning)
                        {
                            runningCount++;
                        }
                        if (service.DownloadProcessInfo.JobStatus == SNSJobStatus.eJobHalted)
                        {
                            haltedCount++;
                        }

                        if (service.DownloadProcessInfo.JobStatus == SNSJobStatus.eJobFailed)
                        {
                            failedCount++;
                        }

                        if (service.DownloadProcessInfo.JobStatus == SNSJobStatus.eJobPaused)
                        {
                            pauseCount++;
                        }

                        if (service.DownloadProcessInfo.JobStatus == SNSJobStatus.eJobCanceled)
                        {
                            cancellingCount++;
                        }

                    }
                }
            }
            else if (currentSocialType == SocialTypes.Share)
            {
                // Mirrors the Save loop above but reads UploadProcessInfo.
                foreach (BaseService service in SNSConsistentControler.Instance.Container.Services)
                {
                    if (service.IsLogin)
                    {
                        totalCount++;
                        if (DateTime.Compare(lastExecuteTime, service.UploadProcessInfo.LastExecutedDateTime) < 0)
                        {
                            lastExecuteTime = service.UploadProcessInfo.LastExecutedDateTime;
                        }

                        if (service.UploadProcessInfo.JobStatus == SNSJobStatus.eJobScheduled ||
                            service.UploadProcessInfo.JobStatus == SNSJobStatus.eJobRunning)
                        {
                            runningCount++;
                        }

                        if (service.UploadProcessInfo.JobStatus == SNSJobStatus.eJobHalted)
                        {
                            haltedCount++;
                        }

                        if (service.UploadProcessInfo.JobStatus == SNSJobStatus.eJobFailed)
                        {
                            failedCount++;
                        }

                        if (service.UploadProcessInfo.JobStatus == SNSJobStatus.eJobPaused)
                        {
                            pauseCount++;
                        }

                        if (service.UploadProcessInfo.JobStatus == SNSJobStatus.eJobCanceled)
                        {
                            cancellingCount++;
                        }
                    }
                }
            }

            //refresh the ballon text

            if (totalCount > 0)
            {
                // Any logged-in service starts the status at eProtected. With nothing running, the
                // first match wins in this order: halted, failed, paused, cancelled. Example: no
                // running jobs, one halted and one failed gives eHalted and eJobHalted. Paused and
                // cancelled change only the job execution status.
                taskStatus = SocialTaskStatus.eProtected;
                if (runningCount == 0)
                {
                    if (haltedCount > 0)
                    {
                        taskStatus = SocialTaskStatus.eHalted;
                        resultJobExecutionStatus = JobStatus.eJobHalted;
                    }
                    else if (failedCount > 0)
                    {
                        taskStatus = SocialTaskStatus.eFailed;
                        resultJobExecutionStatus = JobStatus.eJobFailed;
                    }
                    else if (pauseCount > 0)
                    {
                        resultJobExecutionStatus = JobStatus.eJobPaused;
                    }
                    else if (cancellingCount > 0)
                    {
                        resultJobExecutionStatus = JobStatus.eJobCanceled;
                    }
                }
                else
                {
                    // One running or scheduled job makes the result running, even if others are
                    // halted or failed.
                    resultJobExecutionStatus = JobStatus.eJobRunning;
                }

                string strFailed = string.Empty;
                if (resultJobExecutionStatus == JobStatus.eJobRunning ||
                  resultJobExecutionStatus == JobStatus.eJobPaused ||
                  resultJobExecutionStatus == JobStatus.eJobHalted)
                {
                    // For running, paused or halted results, a never-run time shows the initial
                    // text; otherwise it shows the updated text plus the local time.
                    strFailed = DateTime.Compare(lastExecuteTime, DateTime.MinValue) == 0
                        ? UtilityFunctions.LoadString("IDS_PROTECT_STATUS_INITIAL")
                        : UtilityFunctions.LoadString("IDS_SHAREARCHIVE_UPDATED")
                        + " " + lastExecuteTime.ToLocalTime();

                }
                else if (resultJobExecutionStatus == JobStatus.eJobCanceled)
                {
                    // For cancelled results, the time comes before the cancelled text, and nothing
                    // shows if no run time was recorded.
                    if (DateTime.Compare(DateTime.MinValue, lastExecuteTime) < 0)
                    {
                        strFailed = lastExecuteTime.ToLocalTime()
                             + UtilityFunctions.LoadString("IDS_PROTECT_SUBSTATUS_JOBCANCELLED");
                    }
                }
                else
                {
                    // For the remaining results (failed or no status), only a recorded run time
                    // produces text.
                    if (DateTime.Compare(DateTime.MinValue, lastExecuteTime) < 0)
                    {
                        strFailed = UtilityFunctions.LoadString("IDS_SHAREARCHIVE_UPDATED")
                                    + " " + lastExecuteTime.ToLocalTime();
                    }
                }


                // Paused and halted counts are appended after a space. Example: 2 paused and 0
                // halted gives the time text, a space, then the paused text formatted with "2".
                string strPause = pauseCount > 0 ? string.Format(UtilityFunctions.LoadString("IDS_PROTECT_SUBSTATUS_JOBPAUSED"), pauseCount.ToString()) : "";
                string strHalt = haltedCount > 0 ? string.Format(UtilityFunctions.LoadString("IDS_PROTECT_SUBSTATUS_JOBHALTED"), haltedCount.ToString()) : "";
                Subtext = strFailed + " " + strPause + strHalt;
            }
            else
            {
                Subtext = string.Empty;
            }

            // Both results are applied at the end of each refresh, so values from an earlier
            // refresh are always replaced.
            this.SocialTaskStatus = taskStatus;
            JobExecutionStatus = resultJobExecutionStatus;

        }


        private System.Windows.Input.ICommand _cancelPlansCommand;

        /// <summary>
        /// Both commands are always executable; their handlers decide what to do from the service
        /// states.
        /// </summary>
        private bool CanExcute(object parameter)
        {
            return true;
        }

        public System.Windows.Input.ICommand CancelPlansCommand
        {
            get
            {
                // Each command is created on first access and reused afterwards.
                if (this._cancelPlansCommand == null)
                    this._cancelPlansCommand = new DelegateCommand<object>(OnCancelPlansCommand, CanExcute);

                return this._cancelPlansCommand;
            }
        }

        private System.Windows.Input.ICommand _runPlansCommand;
        public System.Windows.Input.ICommand RunPlansCommand
        {
            get
            {
                if (this._runPlansCommand == null)
                    this._runPlansCommand = new DelegateCommand<object>(OnRunPlansCommand, CanExcute);

                return this._runPlansCommand;
            }
        }

        private void OnCancelPlansCommand(object parameter)
        {
            // Disables this tile and the main window's save and share clicks before queuing work.
            // They come back only through RefreshStatus once the main window flags are on again.
            this.IsEnableClick = false;
            MainWindowViewModel.Instance.IsSaveEnableClick = false;
            MainWindowViewModel.Instance.IsShareEnableClick = false;
            foreach (BaseService service in SNSConsistentControler.Instance.Container.Services)
            {
                // Queues cancel tasks for both backup and upload on every service, whatever its
                // current state.
                UITaskFactory.CreateCancelTask(service.SnsSite, Dalvetia.Dashboard.Contract.DataItem.WorkType.eBackup);
                UITaskFactory.CreateCancelTask(service.SnsSite, Dalvetia.Dashboard.Contract.DataItem.WorkType.eUpload);
            }
        }

        private void OnRunPlansCommand(object parameter)
        {
            this.IsEnableClick = false;
            MainWindowViewModel.Instance.IsSaveEnableClick = false;
            MainWindowViewModel.Instance.IsShareEnableClick = false;

            // Download selections require IsDownloadSupported, but the upload selections below do
            // not. Here true is treated as running and null as paused.
            var runningService = SNSConsistentControler.Instance.Container.Services.Where(o => o.IsDownloadSupported && o.DownloadProcessInfo.IsInprocess == true);
            var pausingService = SNSConsistentControler.Instance.Container.Services.Where(o => o.IsDownloadSupported && o.DownloadProcessInfo.IsInprocess == null);

            var runningUploadService = SNSConsistentControler.Instance.Container.Services.Where(o => o.UploadProcessInfo.IsInprocess == true);
            var pausingUploadService = SNSConsistentControler.Instance.Container.Services.Where(o => o.UploadProcessInfo.IsInprocess == null);
          

            // Acts as a toggle: if anything is running, everything running is paused; otherwise,
            // if anything is paused, it is resumed. If neither holds, the handler only leaves
            // clicks disabled.
            if (runningService.Count() > 0 || runningUploadService.Count() > 0)
            {
                foreach (BaseService service in SNSConsistentControler.Instance.Container.Services)
                {
                    // The pause loop tests each service's flag itself rather than the filtered
                    // selection above. Each pause is queued and the job status and message are set
                    // at once, so the UI shows paused before the task runs.
                    if (service.DownloadProcessInfo.IsInprocess == true)
                    {
                        UITaskFactory.CreatePauseTask(service.SnsSite, Dalvetia.Dashboard.Contract.DataItem.WorkType.eBackup);
                        service.DownloadProcessInfo.JobStatus = SNSJobStatus.eJobPaused;
                        service.DownloadProcessInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_PAUSED");

                    }

                    if (service.UploadProcessInfo.IsInprocess == true)
                    {
                        UITaskFactory.CreatePauseTask(service.SnsSite, Dalvetia.Dashboard.Contract.DataItem.WorkType.eUpload);
                        service.UploadProcessInfo.JobStatus = SNSJobStatus.eJobPaused;
                        service.UploadProcessInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_PAUSED");
                    }
                }

                // Set directly so the tile reflects the pause before the next refresh recomputes
                // it.
                this.JobExecutionStatus = JobStatus.eJobPaused;
            }
            else if (pausingService.Count() > 0 || pausingUploadService.Count() > 0)
            {
                foreach (BaseService service in SNSConsistentControler.Instance.Container.Services)
                {
                    // Resumed jobs are marked scheduled, which RefreshMainIconStatus counts as
                    // running.
                    if (service.DownloadProcessInfo.IsInprocess == null)
                    {
                        UITaskFactory.CreateResumeTask(service.SnsSite, Dalvetia.Dashboard.Contract.DataItem.WorkType.eBackup);
                        service.DownloadProcessInfo.JobStatus = SNSJobStatus.eJobScheduled;
                        service.DownloadProcessInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_ARCHIVE_DOWNLOADING");
                    }

                    if (service.UploadProcessInfo.IsInprocess == null)
                    {
                        UITaskFactory.CreateResumeTask(service.SnsSite, Dalvetia.Dashboard.Contract.DataItem.WorkType.eUpload);
                        service.UploadProcessInfo.JobStatus = SNSJobStatus.eJobScheduled;
                        service.UploadProcessInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_SHARE_UPLOADING");
                    }
                }
                // Set directly so the tile shows running until the next refresh recomputes it.
                this.JobExecutionStatus = JobStatus.eJobRunning;
            }
        }

    }
}
