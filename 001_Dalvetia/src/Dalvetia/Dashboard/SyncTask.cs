/*
 * Dashboard tile model for the sync feature, reached through a lazily created shared instance.
 * RefreshStatus reads SyncPageViewModel.Instance.PlanList, counts plans by job status and derives
 * from those counts the tile status, progress bar visibility and state, average progress, title,
 * subtext and description, raising change notifications through the property setters. The run
 * command pauses running plans or resumes paused ones, and the cancel command cancels every active
 * plan. Both commands then call RefreshStatus so the tile matches the plan list. Setting
 * LastUIJobData to a completed job also pushes its last-run time into SettingsViewModel, which
 * RefreshStatus shows in the subtext.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BackItUp.Common;
using BackItUp.Common.Converters;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.ViewModels;
using NBEngineLib;
using Dalvetia.Dashboard.DASServiceWrapper;
using Dalvetia.Dashboard.Controls;
using Dalvetia.Dashboard.Utils;
using Utilities;

namespace Dalvetia.Dashboard
{
    public class SyncTask : ModelBase, ITask
    {
        #region Singleton Pattern

        private static SyncTask _singleInstance;

        public const string AutomationIdString = "SyncTask";

        /// <summary>
        /// Loads the sync plan list when the data manager reports it uninitialized, so the plan
        /// list read by RefreshStatus and the commands is populated before the tile is used.
        /// </summary>
        public SyncTask()
        {
            if (!DataManager.Instance.SyncJobListInitialized)
                SyncPageViewModel.Instance.RefreshPlanListCollectionManually(null);
        }

        /// <summary />
        public static SyncTask Instance
        {
            get
            {
                // Created on first access; every later access returns the same object.
                if (_singleInstance == null)
                    _singleInstance = new SyncTask();


                return _singleInstance;
            }
        }

        #endregion

        #region Instance Fields

        SyncTaskStatus _syncTaskStatus;
        string _subtext;
        /// <summary>
        /// Starting text only; RefreshStatus replaces the title whenever it runs.
        /// </summary>
        private string _title = UtilityFunctions.LoadString("IDS_SYNC_TITLE");
        private string _description = UtilityFunctions.LoadString("IDS_MEDIACOPY_DESC");
        bool _isProgressBarPanelVisible;
        bool isSupportAction = true;
        JobStatus _jobExecutionStatus;
        UIJobData _lastUIJobData;
        /// <summary>
        /// Default tile position; the Order setter raises no change notification.
        /// </summary>
        private int _order = 2;
        int _jobProgress;
        string _progressBarToolTip;

        #endregion

        #region Properties

        public SyncTaskStatus SyncTaskStatus
        {
            get { return _syncTaskStatus; }
            // Raises TaskStatus as well, because TaskStatus only forwards to this property and
            // bound views would otherwise keep its old value.
            set
            {
                _syncTaskStatus = value;
                OnPropertyChanged("SyncTaskStatus");
                OnPropertyChanged("TaskStatus");
            }
        }

        public SyncTaskStatus TaskStatus
        {
            get { return this.SyncTaskStatus; }
        }
        /// <summary>
        /// Starts true; the IsWaiting setter stores changes without raising a notification.
        /// </summary>
        private bool _isWaiting = true;

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// Always null, so the tile shows no tooltip of its own.
        /// </summary>
        public ToolTip ToolTip
        {
            get { return null; }
        }

        public string Description
        {
            get { return _description; }
            private set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public string Subtext
        {
            get { return _subtext; }
            set
            {
                _subtext = value;
                OnPropertyChanged("Subtext");
            }
        }

        public ImageSource Icon
        {
            get { return (ImageSource)DashboardUtilityFunctions.LoadResource("imgSync_normal.png"); }
        }

        public ImageSource ImagePressed
        {
            get { return (ImageSource)DashboardUtilityFunctions.LoadResource("imgSync_mousepress.png"); }
        }

        public ImageSource ImageOver
        {
            get { return (ImageSource)DashboardUtilityFunctions.LoadResource("imgSync_rollover.png"); }
        }

        public ICommand Command
        {
            get { return DataManager.Instance.MainCommandsManager.OpenPageCommand; }
        }

        public object CommandParameter
        {
            // Page identifier passed to OpenPageCommand when the tile is activated.
            get { return "Dalvetia.Dashboard.SyncPage"; }
        }

        // Sync feature is license independent
        public bool IsLicensed
        {
            get { return true; }
        }

        public bool IsRestrict
        {
            get { return true; }
        }

        public string AutomationId
        {
            get { return AutomationIdString; }
        }

        public bool IsProgressBarPanelVisible
        {
            get
            {
                return _isProgressBarPanelVisible;
            }
            set
            {
                _isProgressBarPanelVisible = value;
                OnPropertyChanged("IsProgressBarPanelVisible");
            }
        }

        public JobStatus JobExecutionStatus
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

        public UIJobData LastUIJobData
        {
            get
            {
                return _lastUIJobData;
            }
            // value must not be null, since its status is read before the notification. Only a
            // completed job updates the shared last sync time; failed or cancelled jobs leave it
            // unchanged.
            set
            {
                _lastUIJobData = value;
                if (_lastUIJobData.JobExecutionStatus == JobStatus.eJobCompleted)
                {
                    SetLastSyncTime(_lastUIJobData);
                }
                OnPropertyChanged("LastUIJobData");
            }
        }

        private static void SetLastSyncTime(UIJobData lastUIJobData)
        {
            // A null job clears the shown time; otherwise LastExecuted is formatted through
            // DateToStringConverter.Parse.
            SettingsViewModel.Instance.LastSyncTime = lastUIJobData == null ? string.Empty : DateToStringConverter.Parse(lastUIJobData.LastExecuted);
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
            }
        }

        public int JobProgress
        {
            get
            {
                return _jobProgress;
            }
            // Also raises ProgressBarToolTip so bound views query the tooltip again when progress
            // changes, even though this setter does not change the tooltip field.
            set
            {
              _jobProgress = value;
              OnPropertyChanged("JobProgress");
              OnPropertyChanged("ProgressBarToolTip");
            }
        }

        public bool IsWaiting
        {
            get { return _isWaiting; }
            set
            {
                if (_isWaiting != value)
                    _isWaiting = value;
            }
        }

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
        public string TaskGUID
        {
            // Fixed identifier for this task; the same string is returned on every call.
            get { return ("f24e936b-3544-496c-9bca-4b9536fb0c09"); }
        }
        #endregion

        #region Public Methods

        public void RefreshStatus()
        {
            // Progress is computed first, as the integer average over running, started, paused and
            // halted plans.
            JobProgress = GetJobProgress();
            int iRunningPlanCount = 0;
            int iPausedPlanCount = 0;
            int iHaltedPlanCount = 0;
            int iFailedPlanCount = 0;
            int iCanceledCount = 0;
            // Started counts as running and missed counts as failed; statuses not listed here,
            // such as completed, are left out of every count.
            SyncPageViewModel.Instance.PlanList.ToList().ForEach(planListItemViewModel =>
                {
                    switch (planListItemViewModel.UIJobData.JobExecutionStatus)
                    {
                        case JobStatus.eJobStarted:
                        case JobStatus.eJobRunning:
                            iRunningPlanCount++;
                            break;
                        case JobStatus.eJobPaused:
                            iPausedPlanCount++;
                            break;
                        case JobStatus.eJobHalted:
                            iHaltedPlanCount++;
                            break;
                        case JobStatus.eJobMissed:
                        case JobStatus.eJobFailed:
                            iFailedPlanCount++;
                            break;
                        case JobStatus.eJobCanceled:
                            iCanceledCount++;
                            break;

                    }
                });

            // Any failed or missed plan marks the tile failed, otherwise protected; an empty plan
            // list then overrides either result with eNone.
            SyncTaskStatus = iFailedPlanCount > 0 ? Dalvetia.Dashboard.SyncTaskStatus.eFailed : Dalvetia.Dashboard.SyncTaskStatus.eProtected;

            if (SyncPageViewModel.Instance.PlanList.Count() == 0)
                SyncTaskStatus = SyncTaskStatus.eNone;

            // The panel shows while at least one plan is running, started, paused or halted.
            IsProgressBarPanelVisible = iRunningPlanCount + iPausedPlanCount + iHaltedPlanCount > 0;

            //set the progress bar status
            if (IsProgressBarPanelVisible)
            {
                // Halted is shown only when nothing is running or paused; any running plan wins
                // over paused ones. Example: 0 running, 2 paused, 1 halted gives eJobPaused, while
                // 0 running, 0 paused, 1 halted gives eJobHalted.
                if (iRunningPlanCount + iPausedPlanCount == 0 && iHaltedPlanCount > 0)
                    JobExecutionStatus = JobStatus.eJobHalted;
                else if (iRunningPlanCount > 0)
                    JobExecutionStatus = JobStatus.eJobRunning;
                else
                    JobExecutionStatus = JobStatus.eJobPaused;
            }
            else
            {
                JobExecutionStatus = JobStatus.eJobNoStatus;
            }

            // Suffix for the subtext taken from the last job set through LastUIJobData: failure or
            // cancellation text for those statuses, empty for anything else or when no job is set.
            String TCancelled = "";

            if (LastUIJobData != null)
            {
                switch (LastUIJobData.JobExecutionStatus)
                {
                    case JobStatus.eJobFailed:
                        TCancelled = UtilityFunctions.LoadString("IDS_PROTECT_SUBSTATUS_JOBFAILED");
                        break;

                    case JobStatus.eJobCanceled:
                        TCancelled = UtilityFunctions.LoadString("IDS_PROTECT_SUBSTATUS_JOBCANCELLED");
                        break;
                }
            }

            // With no plans, the status, subtext, description and title all return to their
            // defaults.
            if (SyncPageViewModel.Instance.PlanList.Count() <= 0)
            {
                // When not running any job, update status based on how many plans created
                SyncTaskStatus = SyncTaskStatus.eNone;
                Subtext = "";
                Description = UtilityFunctions.LoadString("IDS_MEDIACOPY_DESC");
                Title = UtilityFunctions.LoadString("IDS_SMART_COPY");
            }
            else
            {
                Description = UtilityFunctions.LoadString("IDS_MEDIACOPY_DESC");
                // Shows the initial-state text until a last sync time exists, otherwise the
                // updated label followed by a space and that time.
                string statusLastUpdate = string.IsNullOrEmpty(SettingsViewModel.Instance.LastSyncTime) ? UtilityFunctions.LoadString("IDS_PROTECT_STATUS_INITIAL") : UtilityFunctions.LoadString("IDS_SHAREARCHIVE_UPDATED") + " " + SettingsViewModel.Instance.LastSyncTime;
                // The paused count is placed into the resource format string; with no paused plans
                // this part is empty, and the halted part below works the same way.
                string statePaused = iPausedPlanCount > 0 ? (string.Format(UtilityFunctions.LoadString("IDS_PROTECT_SUBSTATUS_JOBPAUSED"), iPausedPlanCount.ToString())) : "";
                string stateHalted = iHaltedPlanCount > 0 ? (string.Format(UtilityFunctions.LoadString("IDS_PROTECT_SUBSTATUS_JOBHALTED"), iHaltedPlanCount.ToString())) : "";

                // Example: with a last sync time, 2 paused plans and nothing halted or cancelled,
                // this is the updated text, a space, then the formatted paused text for 2.
                Subtext = statusLastUpdate + " " + statePaused + stateHalted + TCancelled;

                // The filter matches exactly the statuses counted above, so with a total of one
                // active plan a single plan matches and the title becomes its JobDescription.
                if (iHaltedPlanCount + iRunningPlanCount + iPausedPlanCount == 1)
                    SyncPageViewModel.Instance.PlanList.Where(plan =>
                        plan.UIJobData.JobExecutionStatus == JobStatus.eJobPaused
                        || plan.UIJobData.JobExecutionStatus == JobStatus.eJobRunning
                        || plan.UIJobData.JobExecutionStatus == JobStatus.eJobStarted
                        || plan.UIJobData.JobExecutionStatus == JobStatus.eJobHalted)
                        .ToList()
                        .ForEach(plan => 
                        { 
                            Title = plan.UIJobData.JobDescription; 
                        });
                else if (iHaltedPlanCount + iRunningPlanCount + iPausedPlanCount > 1)
                    Title = UtilityFunctions.LoadString("IDS_SYNC_PANELLABEL_MULTIJOB");
                else
                    Title = UtilityFunctions.LoadString("IDS_SMART_COPY");
            }

            // A failed or missed plan replaces the description set above, whatever the other
            // counts are.
            if (iFailedPlanCount > 0)
            {
                Description = UtilityFunctions.LoadString("IDS_SYNC_PANEL_FAILED");
            }
        }

        #endregion

        #region Run & Cancel Job

        /// <summary>
        /// Created on first access; CanExcute always returns true, so the command is always
        /// enabled.
        /// </summary>
        private ICommand _runPlansCommand;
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

        /// <summary>
        /// Chooses the action from the tile's own JobExecutionStatus rather than from each plan.
        /// For halted or no-status tiles no plan is changed, and only RefreshStatus runs.
        /// </summary>
        private void OnRunPlansCommand(object parameter)
        {
            if (JobExecutionStatus == JobStatus.eJobRunning || JobExecutionStatus == JobStatus.eJobStarted)
            {
                // Set before the plans are updated; RefreshStatus at the end recomputes it from
                // the plan statuses.
                JobExecutionStatus = JobStatus.eJobPaused;

                // sync backup status between tasklist and backup list.
                SyncPageViewModel.Instance.PlanList.Where(planListItemViewModel => 
                    planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobRunning || planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobStarted).ToList().ForEach(planListItemViewModel =>
                    {
                        // set status to paused
                        planListItemViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobPaused;
                        // Each plan is marked paused locally before the pause request is sent
                        // using its Name.
                        DashboardUtilityFunctions.PauseRunningJob(planListItemViewModel.UIJobData.Name,false);
                    });
            }
            else if (JobExecutionStatus == JobStatus.eJobPaused)
            {
                JobExecutionStatus = JobStatus.eJobRunning;

                // Only paused plans are resumed; halted plans keep their status.
                SyncPageViewModel.Instance.PlanList.Where(planListItemViewModel => planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobPaused).ToList().ForEach(planListItemViewModel =>
                {
                    planListItemViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobRunning;
                    DashboardUtilityFunctions.ContinueRunningJob(planListItemViewModel.UIJobData.Name, false);
                });
            }
            // Brings the status, progress and texts back in line with the plan statuses changed
            // above.
            RefreshStatus();
        }

        private bool CanExcute(object parameter)
        {
            return true;
        }

        private ICommand _cancelPlansCommand;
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

        /// <summary>
        /// Halted plans are marked cancelled, saved and cancelled through their JobFilePath.
        /// Running, started and paused plans are marked cancelled and stopped by Name. Plans in any
        /// other status are left alone.
        /// </summary>
        void OnCancelPlansCommand(object parameter)
        {
            SyncPageViewModel.Instance.PlanList.Where(planListItemViewModel => planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobRunning || 
                planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobPaused || 
                planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobHalted || planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobStarted).ToList().ForEach(planListItemViewModel =>
                {
                    if (planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobHalted)
                    {
                        planListItemViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobCanceled;
                        planListItemViewModel.UIJobData.Save();
                        DashboardUtilityFunctions.CancelHaltedJob(planListItemViewModel.UIJobData.JobFilePath, false);
                    }
                    else
                    {
                        if (planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobPaused || 
                            planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobRunning || 
                            planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobStarted)
                        {
                            planListItemViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobCanceled;
                        }
                        DashboardUtilityFunctions.StopRunningJob(planListItemViewModel.UIJobData.Name);
                    }
                    // After the loop this holds the last cancelled plan in list order. Its status
                    // is cancelled, so the last sync time is not touched and RefreshStatus shows
                    // the cancelled text.
                    LastUIJobData = planListItemViewModel.UIJobData;
                });
            RefreshStatus();
        }

        /// <summary>
        /// Averages JobProgress over active plans with integer division. Example: progress 40 and
        /// 75 gives 115 / 2 = 57. With no active plans it returns 0 instead of dividing by zero.
        /// </summary>
        private int GetJobProgress()
        {
            int plansProgress = 0;
            int plansCount = 0;
            if(SyncPageViewModel.Instance.PlanList != null)
                SyncPageViewModel.Instance.PlanList.Where(planListItemViewModel => planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobRunning || planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobPaused || 
                    planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobHalted || planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobStarted).ToList().ForEach(planListItemViewModel =>
                {
                    plansProgress += planListItemViewModel.JobProgress;
                    plansCount++;
                });

            if (plansCount == 0)
                return 0;

            return plansProgress / plansCount;
        }
        #endregion
    }
}
