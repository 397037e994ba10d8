/*
 * Turns the backup plans listed by BackupPageViewModel into one dashboard tile, with its title,
 * description, subtext, progress, status and pause/resume action. RefreshStatus does most of the
 * work. It counts plans by execution state and derives both a coarse BackupTaskStatus and a
 * JobExecutionStatus that drives the progress-bar panel. It also writes the last backup time into
 * SettingsViewModel, which supplies the subtext text. The pause/resume command changes each plan's
 * state and then calls RefreshStatus, so the tile always reflects the plan list and not only its
 * own fields.
 */
using BackItUp.Common;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.ViewModels;
using Ellemex.BackItUp.Models;
using NBEngineLib;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System;
using Utilities;

namespace Dalvetia.Dashboard
{
    public class BackupTask : ModelBase, ITask
    {
        public const string AutomationIdString = "BackupTask";
        #region Members
        static BackupTask _singleInstance;
        #region shortcut create task
        /// <summary>
        /// These initial strings only last until RefreshStatus runs, because both of its branches
        /// overwrite Title and Description.
        /// </summary>
        private string _title = UtilityFunctions.LoadString("IDS_PC_BACKUP_PANELLABEL");
        private string _description = UtilityFunctions.LoadString("IDS_PROTECT_PANELTEXT_NOPLAN");
        private bool isSupportAction = true;
        private bool isShowMenuItem = true;
        #endregion shortcut create task
        #region shortcut task status

        /// <summary>
        /// Most recently reported job data. Its setter also updates
        /// SettingsViewModel.LastBackupTime, so setting it affects the subtext that RefreshStatus
        /// builds.
        /// </summary>
        private UIJobData _lastUIJobData;

        private int _jobProgress = 0;
        private string _progressBarToolTip;
        private BackupTaskStatus _backupTaskStatus = BackupTaskStatus.eNone;
        #region shortcut panel details

        private string _subtext;

        private int _order;

        #endregion shortcut panel details
        private bool _isProgressBarPanelVisible = false;
        private JobStatus _jobExecutionStatus = JobStatus.eJobNoStatus;
        #endregion shortcut task status

        #endregion Members

        #region Constructors

        public BackupTask()
        {
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Averages the progress of plans that are running, started, paused or halted, using
        /// integer division. For example, two active plans at 40 and 75 give 115 / 2 = 57. With no
        /// active plans, or a null list, it returns 0 instead of dividing by zero.
        /// </summary>
        private int GetJobProgress()
        {
            int plansProgress = 0;
            int plansCount = 0; 
            if (BackupPageViewModel.Instance.PlanList != null)
            {
                BackupPageViewModel.Instance.PlanList.Where(
                    planListItemViewModel =>
                    planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobRunning ||
                    planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobPaused ||
                    planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobHalted ||
                    planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobStarted
                    ).ToList().ForEach(
                    planListItemViewModel =>
                    {
                        plansProgress += planListItemViewModel.JobProgress;
                        plansCount++;
                    });
            }

            if (plansCount == 0)
                return 0;
            else
                return (plansProgress / plansCount);
        }

        public void RefreshStatus()
        {
            // Progress is recomputed first so the tooltip built in the JobProgress setter matches
            // the counts gathered below.
            JobProgress = GetJobProgress();

            int iRunningPlanCount = 0;
            int iPausedPlanCount = 0;
            int iHaltedPlanCount = 0;
            int iFailedPlanCount = 0;
            int iCanceledCount = 0;

            // Each plan lands in at most one counter. Missed and failed share the failed count,
            // and started and running share the running count.
            BackupPageViewModel.Instance.PlanList.ToList().ForEach(
                 (planListItemViewModel) =>
                 {
                     switch (planListItemViewModel.UIJobData.JobExecutionStatus)
                     {
                         case JobStatus.eJobCanceled:
                             iCanceledCount++;
                             break;
                         case JobStatus.eJobMissed:
                         case JobStatus.eJobFailed:
                             iFailedPlanCount++;
                             break;

                         case JobStatus.eJobHalted:

                             iHaltedPlanCount += 1;

                             break;

                         case JobStatus.eJobPaused:
                             iPausedPlanCount += 1;
                             break;

                         case JobStatus.eJobStarted:
                         case JobStatus.eJobRunning:

                             iRunningPlanCount += 1;

                             break;

                         default:
                             //all from eJobNoStatus to eJobComputerShutDown is of no importance, skip
                             break;
                     }
                 });

           
            // Priority order: any running plan gives eProtected, then halted wins over failed,
            // then eNone. Paused plans alone do not change this status, so one paused plan with no
            // others yields eNone.
            if ((iRunningPlanCount == 0))
            {
                if (iHaltedPlanCount > 0)
                {
                    BackupTaskStatus = BackupTaskStatus.eHalted;
                }
                else if (iFailedPlanCount>0)
                {
                    BackupTaskStatus = BackupTaskStatus.eFailed;
                }
                else
                {
                    BackupTaskStatus = BackupTaskStatus.eNone;
                }
            }
            else
            {
                BackupTaskStatus = BackupTaskStatus.eProtected;
            }
            // An empty plan list forces eNone whatever the counts gave.
            if (BackupPageViewModel.Instance.PlanList.Count() == 0)
            {
                BackupTaskStatus = BackupTaskStatus.eNone;
            }

            // The progress panel shows whenever a plan is running, paused or halted. Failed or
            // cancelled plans alone keep it hidden.
            IsProgressBarPanelVisible = (iRunningPlanCount + iPausedPlanCount + iHaltedPlanCount) > 0 ? true : false;

            // Chooses the panel state. Halted is used only when nothing is running or paused.
            // Running beats paused when both exist. For example, 0 running, 1 paused and 1 halted
            // gives eJobPaused, while 1 running and 2 paused gives eJobRunning.
            if (IsProgressBarPanelVisible)
            {
                if ((iRunningPlanCount + iPausedPlanCount) == 0 &&
                iHaltedPlanCount > 0)
                {
                    JobExecutionStatus = JobStatus.eJobHalted;
                }
                else if ((iRunningPlanCount + iPausedPlanCount) == 0 &&
                    iHaltedPlanCount == 0 && iFailedPlanCount > 0)
                {
                    JobExecutionStatus = JobStatus.eJobFailed;
                }
                else if (iRunningPlanCount > 0)
                {
                    JobExecutionStatus = JobStatus.eJobRunning;
                }
                else
                {
                    JobExecutionStatus = JobStatus.eJobPaused;
                }
            }
            else
            {
                JobExecutionStatus = JobStatus.eJobNoStatus;

            }


            // Extra subtext taken from the last reported job only, and only for failed or
            // cancelled outcomes. Other outcomes add nothing.
            string otherPlanStatusString = "";
            {
                if (null != LastUIJobData)
                {
                    switch (LastUIJobData.JobExecutionStatus)
                    {
                        case JobStatus.eJobFailed:
                            otherPlanStatusString = UtilityFunctions.LoadString("IDS_PROTECT_SUBSTATUS_JOBFAILED");
                            break;
                        case JobStatus.eJobCanceled:
                            otherPlanStatusString = UtilityFunctions.LoadString("IDS_PROTECT_SUBSTATUS_JOBCANCELLED");
                            break;
                        default:
                            break;
                    }
                }
            }
            // With at least one plan, the tile shows generic text first, then narrows the title
            // and description below. With no plans, the else branch resets everything.
            if(BackupPageViewModel.Instance.PlanList.Count()>0)
            {
            Title = UtilityFunctions.LoadString("IDS_PC_BACKUP_PANELLABEL");
            Description = UtilityFunctions.LoadString("IDS_PC_BACKUP_PANELTEXT");
            if (LastUIJobData != null)
            {
                // Re-derives the last backup time from LastUIJobData on each refresh, so the
                // subtext reflects the latest execution date.
                SettingsViewModel.Instance.LastBackupTime = BackItUp.Common.Converters.DateToStringConverter.Parse(LastUIJobData.LastExecuted);
            }
            // If no last backup time is known, the initial-status string is used. Otherwise the
            // updated string is followed by the formatted time.
            string normalString = string.IsNullOrEmpty(SettingsViewModel.Instance.LastBackupTime) ? UtilityFunctions.LoadString("IDS_PROTECT_STATUS_INITIAL") : UtilityFunctions.LoadString("IDS_SHAREARCHIVE_UPDATED") + " " + SettingsViewModel.Instance.LastBackupTime;
            // The paused and halted fragments are empty when their counts are zero, so they add
            // nothing to the concatenation.
            string pausedPlanCountString = iPausedPlanCount > 0 ? string.Format(UtilityFunctions.LoadString("IDS_PROTECT_SUBSTATUS_JOBPAUSED"), iPausedPlanCount.ToString()) : "";
            string haltedPlanCountString = iHaltedPlanCount > 0 ? string.Format(UtilityFunctions.LoadString("IDS_PROTECT_SUBSTATUS_JOBHALTED"), iHaltedPlanCount.ToString()) : "";

            Subtext = normalString + " " + pausedPlanCountString + haltedPlanCountString + otherPlanStatusString;

            // With exactly one active plan, the title becomes that plan's job description. The
            // filter uses the same four states as the counters, so ForEach assigns once. With zero
            // active plans the generic label set above stays.
            if (iHaltedPlanCount + iRunningPlanCount + iPausedPlanCount == 1)
            {
                BackupPageViewModel.Instance.PlanList.Where(
                    p => p.UIJobData.JobExecutionStatus == JobStatus.eJobPaused ||
                        p.UIJobData.JobExecutionStatus == JobStatus.eJobRunning ||
                        p.UIJobData.JobExecutionStatus == JobStatus.eJobStarted ||
                        p.UIJobData.JobExecutionStatus == JobStatus.eJobHalted
                    ).ToList().ForEach(
                    plan =>
                    {
                        Title = plan.UIJobData.JobDescription;
                    });
            }
            else if (iHaltedPlanCount + iRunningPlanCount + iPausedPlanCount > 1)
            {
                Title = UtilityFunctions.LoadString("IDS_PROTECT_PANELLABEL_MULTIJOB");
            }

            // Any failed or missed plan replaces the description, even while other plans are
            // running.
            if (iFailedPlanCount > 0)
            {
                Description = UtilityFunctions.LoadString("IDS_PROTECT_PANEL_FAILED");
            }
            }
            else
            {
                // Clears the subtext and restores the default label and text when there are no
                // plans.
                BackupTaskStatus  = BackupTaskStatus.eNone;
                Subtext = "";
                Title = UtilityFunctions.LoadString("IDS_PC_BACKUP_PANELLABEL");
                Description = UtilityFunctions.LoadString("IDS_PC_BACKUP_PANELTEXT");
                
            }

        }
        /// <summary>
        /// Singleton instance of BackupTask
        /// </summary>
        public static BackupTask Instance
        {
            // Lazily creates the shared instance on first access. The constructor is public, so
            // other instances can still be created directly.
            get
            {

                if (_singleInstance == null)
                {
                    _singleInstance = new BackupTask();
                }

                return _singleInstance;
            }
        }

        public UIJobData LastUIJobData
        {
            get
            {
                return _lastUIJobData;
            }
            // Writes through to SettingsViewModel before notifying, so LastBackupTime is already
            // updated when listeners react.
            set
            {
                _lastUIJobData = value;
                SetLastBackupTime(_lastUIJobData);
                OnPropertyChanged("LastUIJobData");
            }
        }


        /// <summary>
        /// update LastBackupTime in SettingsViewModel
        /// </summary>
        private void SetLastBackupTime(UIJobData lastUIJobData)
        {

            // A null job clears LastBackupTime to an empty string. RefreshStatus then shows the
            // initial-status text.
            SettingsViewModel.Instance.LastBackupTime = (lastUIJobData == null) ? string.Empty : BackItUp.Common.Converters.DateToStringConverter.Parse(lastUIJobData.LastExecuted);


        }

        #region Implementation of IConversionTask

        public int JobProgress
        {
            get
            {
                return _jobProgress;
            }
            // Rebuilds the tooltip from the new value and raises both notifications, because
            // ProgressBarToolTip changes along with JobProgress.
            set
            {
                _jobProgress = value;
                _progressBarToolTip = string.Format(UtilityFunctions.LoadString("IDS_PROGRESS_COMPLETE"), _jobProgress.ToString()); 
                OnPropertyChanged("JobProgress");
                OnPropertyChanged("ProgressBarToolTip");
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

        public BackupTaskStatus BackupTaskStatus
        {
            get
            {
                return _backupTaskStatus;
            }
            set
            {
                // Also raises TaskStatus, because that property just returns BackupTaskStatus and
                // bindings to it would otherwise stay stale.
                _backupTaskStatus = value;
                OnPropertyChanged("BackupTaskStatus");
                OnPropertyChanged("TaskStatus");
            }
        }

        #endregion

        #region Implementation of ITaskSummary
        public BackupTaskStatus TaskStatus
        {
            get
            {
                return this.BackupTaskStatus;
            }
        }
        #endregion
        #region Implementation of ITask

        public string Title
        {
            get { return _title; }
            private set
            {
                _title = value;
                OnPropertyChanged("Title");

            }
        }

        /// <summary>
        /// A new tooltip object is built on every read.
        /// </summary>
        public System.Windows.Controls.ToolTip ToolTip
        {
            get
            {
                return DashboardUtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CREATE_A_FILE_BACKUP"));

            }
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
            get
            {
                return _subtext;
            }
            set
            {
                _subtext = value;
                OnPropertyChanged("Subtext");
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

        /// <summary>
        /// Clicking the tile runs the shared open-page command from DataManager, with
        /// CommandParameter as its argument.
        /// </summary>
        public ICommand Command
        {
            get { return DataManager.Instance.MainCommandsManager.OpenPageCommand; }
        }

        public object CommandParameter
        {
            get
            {
                // This literal is the parameter handed to the shared open-page command.
                return @"Dalvetia.Dashboard.BackupPage";
            }
        }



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
            get
            {
                return AutomationIdString;
            }
        }
        #endregion


        /// <summary>
        /// Set only by RefreshStatus, from the running, paused and halted counts.
        /// </summary>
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

        /// <summary>
        /// Panel-level state, separate from BackupTaskStatus. It tells OnRunPlansCommand whether to
        /// pause or resume.
        /// </summary>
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

        #region New Implementation of ITask
        public bool IsSupportAction
        {
            get { return isSupportAction; }
            set
            {
                isSupportAction = value;
                OnPropertyChanged("IsSupportAction");
            }
        }
        public bool IsShowMenuItem
        {
            get { return isShowMenuItem; }
            set
            {
                isShowMenuItem = value;
                OnPropertyChanged("IsShowMenuItem");
            }
        }

        public string TaskGUID { get { return "55f34977-0dd3-4993-be82-1571c503f20c"; } }

        #endregion
        #region New Implementation of IActionPanel

        /// <summary>
        /// store the value to show the progress bar as wait
        /// </summary>
        private bool _isWaiting = false;
        public bool IsWaiting
        {
            get
            {
                return _isWaiting;
            }
            // The setter raises no change notification, so bindings only see this value when they
            // re-read it.
            set
            {
                if (_isWaiting != value)
                    _isWaiting = value;

            }
        }

        private ICommand _runPlansCommand;
        /// <summary>
        /// Created on first access and reused afterwards. CanExcute always returns true, so the
        /// command is always enabled.
        /// </summary>
        public ICommand RunPlansCommand
        {
            get
            {
                if (_runPlansCommand == null)
                    _runPlansCommand = new DelegateCommand<object>(OnRunPlansCommand, CanExcute);
                return _runPlansCommand;
            }
        }
        /// <summary>
        /// Toggles between pausing and resuming based on the tile's own JobExecutionStatus. When
        /// that status is halted or anything else, neither branch runs and only the refresh
        /// happens.
        /// </summary>
        private void OnRunPlansCommand(object parameter)
        {
            if (JobExecutionStatus == JobStatus.eJobRunning || JobExecutionStatus == JobStatus.eJobStarted)
            {

                JobExecutionStatus = JobStatus.eJobPaused;
                // The filter is copied with ToList before the loop. Changing each plan's status
                // inside the loop would otherwise alter what the Where predicate selects while it
                // is being enumerated.
                BackupPageViewModel.Instance.PlanList.Where(
                    planListItemViewModel => planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobRunning ||
                        planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobStarted
                    ).ToList().ForEach(
                    planListItemViewModel =>
                    {
                        // The plan's status is changed locally before the pause request is sent,
                        // so the refresh below already counts it as paused.
                        planListItemViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobPaused;
                        DashboardUtilityFunctions.PauseRunningJob(planListItemViewModel.UIJobData.Name,false);
                    }
                    );


            }
            else if (JobExecutionStatus == JobStatus.eJobPaused)
            {

                // Resumes only plans currently marked paused. Halted plans are left alone.
                JobExecutionStatus = JobStatus.eJobRunning;
                BackupPageViewModel.Instance.PlanList.Where(
                    planListItemViewModel => planListItemViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobPaused
                    ).ToList().ForEach(
                    planListItemViewModel =>
                    {
                        planListItemViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobRunning;
                        DashboardUtilityFunctions.ContinueRunningJob(planListItemViewModel.UIJobData.Name, false);
                    }
                    );
                

            }
            // Recomputes every tile property from the updated plan statuses, so the tile's state
            // follows the plans and not just the value assigned above.
            RefreshStatus();


        }
        private bool CanExcute(object parameter)
        {

            return true;
        }

        /// <summary>
        /// Cancelling is delegated to the shared command in DataManager's command manager, not
        /// handled here.
        /// </summary>
        public ICommand CancelPlansCommand
        {
            get
            {
                return DataManager.Instance.MainCommandsManager.CancelPlansCommand;

            }
        }


        #endregion New Implementation of IActionPanel
        #endregion Methods
    }
}
