/*
 * Supplies the commands that the backup dashboard's buttons bind to, and most command properties
 * create their DelegateCommand on first read and cache it. Several module commands first ask the
 * engine's IsFeatureAllowed under a restriction usage and open the upgrade screen when it returns
 * true. Plan-row commands receive the clicked Button, take its DataContext as a
 * PlanListItemViewModel and act on its UIJobData. They branch on IsDalvetiaSync, record an
 * analytics event, then drive the job through DashboardUtilityFunctions, the job's TaskScheduler,
 * or its own Run, Save and ToggleStatus calls. Edit commands build a NavigationStep and run it
 * through OpenPageCommand, which looks up the main window's NavigateCommand on each read.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ServiceModel;
using Dalvetia.Dashboard;
using System.Windows.Threading;
using Dalvetia.Dashboard.Contract;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Navigation;
using Ellemex.Framework.Wpf;
using BackItUp.Common;
using BackItUp.Wizard;
using Ellemex.BackItUp.ViewModels;
using NBEngineLib;
using UserDataCollection;


namespace Ellemex.BackItUp.ViewModels
{
    /// <summary>
    /// Holds no state beyond the cached command objects, a DispatcherTimer field and the plan row
    /// last passed to RunNowCommand.
    /// </summary>
    public class CommandsManager : ViewModelBase
    {
        #region Constructor
        public CommandsManager()
        {
        }
        #endregion

        #region AutoBackupCommand
        // Commands
        private ICommand _selectBackupCommand;

        // Commands
        private ICommand _autoBackupCommand;

        /// <summary>
        /// The first get builds the command with OnAutoBackup as action and CanExcute as predicate,
        /// and later gets return that same object; the properties below follow this pattern, and
        /// every one uses CanExcute except ToggleStatusCommand.
        /// </summary>
        public ICommand AutoBackupCommand  
        {
            get 
            {
                if (_autoBackupCommand == null)
                {
                    _autoBackupCommand = new DelegateCommand<object>(OnAutoBackup, CanExcute);
                }
                return _autoBackupCommand;
            }
        }
        #endregion

        #region BackupFilesCommand
        private ICommand _backupFilesCommand;

        #endregion

        #region BackupCategoriesCommand

        private ICommand _backupCategoriesCommand;


        public ICommand BackupCategoriesCommand
        {
            get
            {
                if (_backupCategoriesCommand == null)
                {
                    _backupCategoriesCommand = new DelegateCommand<object>(OnBackupCategories, CanExcute);
                }
                return _backupCategoriesCommand;
            }
        }
        #endregion

        #region DriveBackupCommand

        private ICommand _driveBackupCommand;

        public ICommand DriveBackupCommand
        {
            get 
            {
                if (_driveBackupCommand == null)
                {
                    _driveBackupCommand = new DelegateCommand<object>(OnDriveBackup, CanExcute);
                }
                return _driveBackupCommand;
            }
        }
        #endregion

        #region CloningCommand
        private ICommand _cloningCommand;

       

        public ICommand CloningCommand
        {
            get 
            {
                if (_cloningCommand == null)
                {
                    _cloningCommand = new DelegateCommand<object>(OnCloning, CanExcute);
                }
                return _cloningCommand;
            }
        }

        #endregion

        #region CreateSyncCommand

        private ICommand _selectSyncCommand;
        private ICommand _createSyncCommand;
        private ICommand _syncMyDesktopCommand;
        private ICommand _syncMediaLibraryCommand;

        public ICommand CreateSyncCommand
        {
            get
            {
                if (_createSyncCommand == null)
                {
                    _createSyncCommand = new DelegateCommand<object>(OnCreateSync, CanExcute);
                }
                return _createSyncCommand;
            }
        }
        #endregion

        #region SyncMyDesktopCommand
        public ICommand SyncMyDesktopCommand
        {
            get
            {
                if (_syncMyDesktopCommand == null)
                {
                    _syncMyDesktopCommand = new DelegateCommand<object>(OnSyncMyDesktop, CanExcute);
                }
                return _syncMyDesktopCommand;
            }
        }
        #endregion

        #region SyncMediaLibraryCommand
        public ICommand SyncMediaLibraryCommand
        {
            get
            {
                if (_syncMediaLibraryCommand == null)
                {
                    _syncMediaLibraryCommand = new DelegateCommand<object>(OnSyncMediaLibrary, CanExcute);
                }
                return _syncMediaLibraryCommand;
            }
        }
        #endregion

        #region EnterGroupCommand

        private ICommand _selectManageAndRestoreCommand;
        private ICommand _manageJobsCommand;
        private ICommand _restoreBackupsCommand;
        private ICommand _showAllJobsCommand;

        /// <summary>
        /// Backed by _selectManageAndRestoreCommand rather than a field named after the property.
        /// </summary>
        public ICommand EnterGroupCommand
        {
            get 
            {
                if (_selectManageAndRestoreCommand == null)
                {
                    _selectManageAndRestoreCommand = new DelegateCommand<object>(OnEnterGroup, CanExcute);
                }
                return _selectManageAndRestoreCommand;
            }
        }
        private void OnEnterGroup(object parameter)
        {
        }
        #endregion

        #region ManageJobsCommand
        public ICommand ManageJobsCommand
        {
            get 
            {
                if (_manageJobsCommand == null)
                {
                    _manageJobsCommand = new DelegateCommand<object>(OnManageJobs, CanExcute);
                }
                return _manageJobsCommand;
            }
        }
        #endregion

        #region RestoreBackupsCommand
        public ICommand RestoreBackupsCommand
        {
            get 
            {
                if (_restoreBackupsCommand == null)
                {
                    _restoreBackupsCommand = new DelegateCommand<object>(OnRestoreBackups, CanExcute);
                }
                return _restoreBackupsCommand;
            }
        }
        #endregion

        #region ShowAllJobsCommand
        /// <summary>
        /// Uses the non-generic DelegateCommand because OnShowAllJobs takes no parameter, unlike
        /// the other handlers here.
        /// </summary>
        public ICommand ShowAllJobsCommand
        {
            get 
            {
                if (_showAllJobsCommand == null)
                {
                    _showAllJobsCommand = new DelegateCommand(OnShowAllJobs, CanExcute);
                }
                return _showAllJobsCommand;
            }
        }
        #endregion

        #region UpgradeCommand
        private ICommand _upgradeCommand;
        public ICommand UpgradeCommand
        {
            get 
            {
                if (_upgradeCommand == null)
                {
                    _upgradeCommand = new DelegateCommand<object>(OnUpgrade, CanExcute);
                }
                return _upgradeCommand;
            }
        
        }
        #endregion
        #region OpenPageCommand
        
        /// <summary>
        /// Not cached: every read looks up Application.Current.MainWindow and returns its view
        /// model's NavigateCommand, so the main window must already be a MainWindow whose
        /// DataContext is a MainWindowViewModel; a null at either step makes the next member access
        /// throw.
        /// </summary>
        public ICommand OpenPageCommand
        {
            get
            {
                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                MainWindowViewModel mainWindowViewModel = mainWindow.DataContext as MainWindowViewModel;


                return mainWindowViewModel.NavigateCommand;
            }

          
        }

        #endregion

        
        // Methods
        private void OnBackupCategories(object parameter)
        {
            // The restriction check comes first: when IsFeatureAllowed returns true for the
            // file-backup limitation, the upgrade screen is shown and no wizard starts.
            if (global::BackItUp.App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                OnUpgrade(parameter);
                return;
            }
            StartWizard(WizardType.Backup_Categories, TaskStatus.None, String.Empty, new WizardOptions(null));
          
         }

        private void OnAutoBackup(object parameter)
        {
            if (global::BackItUp.App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                OnUpgrade(parameter);
                return;
            }

            StartWizard(WizardType.AutoBackup, TaskStatus.None, String.Empty, new WizardOptions(null));
        }

        private void OnDriveBackup(object parameter)
        {
            if (global::BackItUp.App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                OnUpgrade(parameter);
                return;
            }
            StartWizard(WizardType.Backup_Drive, TaskStatus.None, String.Empty, new WizardOptions(null));
        }

        private void OnCloning(object parameter)
        {
            // Uses the drive-backup limitation, the same one as OnDriveBackup, so both commands
            // turn into the upgrade screen under the same licence state.
            if (global::BackItUp.App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                OnUpgrade(parameter);
                return;
            }
            global::BackItUp.Common.CustomMessageBox.Show("Cloning", "not implemented yet", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        private void OnCreateSync(object parameter)
        {
            // The syncing limitation gates the new-sync wizard in the same way as the backup
            // commands above.
            if (global::BackItUp.App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_Syncing, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                OnUpgrade(parameter);
                return;
            }
            StartWizard(WizardType.Sync_CreateNew, TaskStatus.None, String.Empty, new WizardOptions(null));
        }

        private void OnSyncMyDesktop(object parameter)
        {
            global::BackItUp.Common.CustomMessageBox.Show("Sync My desktop", "not implemented yet", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        private void OnSyncMediaLibrary(object parameter)
        {
            global::BackItUp.Common.CustomMessageBox.Show("Sync Media library", "not implemented yet", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
        /// <summary>
        /// Discards the command parameter and forwards to OnShowAllJobs.
        /// </summary>
        private void OnManageJobs(object parameter)
        {
            OnShowAllJobs();
        }

        /// <summary>
        /// Has no licence check, unlike the backup and sync wizard commands above.
        /// </summary>
        private void OnRestoreBackups(object parameter)
        {
            StartWizard(WizardType.Restore_FileAndDrive, TaskStatus.None, String.Empty, new WizardOptions(null));
        }

        private void OnShowAllJobs()
        {
        }

        /// <summary>
        /// The parameter is ignored; the engine object is cast to IUpgrade, and the cast throws
        /// InvalidCastException if the engine does not implement that interface.
        /// </summary>
        private void OnUpgrade(object parameter)
        {
            IUpgrade upgrade = (IUpgrade)global::BackItUp.App.NBEngine;
            upgrade.ShowUpgrade();
        } 

        void StartWizard(WizardType type, TaskStatus status, String fileName, WizardOptions wizardOptions)
        {
        }

        #region DeleteJobCommand
        private ICommand _deleteJobCommand;
        public ICommand DeleteJobCommand
        {
            get 
            {
                if (_deleteJobCommand == null)
                {
                    _deleteJobCommand = new DelegateCommand<object>(OnDeleteJobCommand, CanExcute);
                }
                return _deleteJobCommand;
            }
            
        }
        /// <summary>
        /// The parameter is the plan row's delete Button. Sync plans get the Dalvetia
        /// DeleteSyncPlanViewModel and other plans get DeletePlanWindowViewModel, and both receive
        /// the raw button rather than the row view model.
        /// </summary>
        private void OnDeleteJobCommand(object parameter)
        {
            // The window is created and given the main window as owner before the parameter
            // checks, so it stays with the main window when shown; if a check below returns early,
            // it is never shown.
            DeletePlanMessageWindow messageWindow = new DeletePlanMessageWindow();

            // Assign the messture box ower to the parent window...

            messageWindow.Owner = System.Windows.Application.Current.MainWindow;

            if (parameter == null)
                return;

            System.Windows.Controls.Button deleteButton = parameter as System.Windows.Controls.Button;

            // The button's DataContext is expected to be the row's PlanListItemViewModel; a row
            // without one, or without UIJobData, ends the command with no dialog.
            PlanListItemViewModel ViewModel = deleteButton.DataContext as PlanListItemViewModel;
            if ((ViewModel == null)|| (ViewModel.UIJobData == null))
                return;

            // Besides the view model, the branch chooses the analytics category: "Smart Copy" for
            // sync plans and "Protect" for the others, with the same "Delete" action.
            if (ViewModel.UIJobData.IsDalvetiaSync)
            {
            String actionString = "Delete";
            global::BackItUp.Common.AnalyticsHelper.TrackEvent("Smart Copy", 3, "Plans", actionString, "0");
                messageWindow.DataContext = new Dalvetia.Dashboard.Sync.DeleteSyncPlanViewModel(parameter);
            }
            else
            {
            String actionString = "Delete";
            global::BackItUp.Common.AnalyticsHelper.TrackEvent("Protect", 3, "Plans", actionString, "0");

                messageWindow.DataContext = new DeletePlanWindowViewModel(parameter);
            }
            // ShowDialog blocks until the dialog closes, so whatever the dialog's view model does
            // finishes before this method returns.
            messageWindow.ShowDialog();
        }
        #endregion

        #region CancelPlansCommand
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
        /// Unlike the row commands, this passes the parameter straight to CancelPlansViewModel
        /// without checking its type, then blocks in ShowDialog until the dialog closes.
        /// </summary>
        private void OnCancelPlansCommand(object parameter)
        {
            CancelPlansWindow messageWindow = new CancelPlansWindow();
            messageWindow.Owner = System.Windows.Application.Current.MainWindow;
            messageWindow.DataContext = new CancelPlansViewModel(parameter);

            messageWindow.ShowDialog();
        }
        #endregion
        #region ToggleStatusCommand
        private ICommand _toggleStatusCommand;
        public ICommand ToggleStatusCommand
        {
            get
            {
                if (_toggleStatusCommand == null)
                {
                    // This is the only command here with its own predicate: CanToggleStatus
                    // disables the button while the job is started, running, paused or halted.
                    _toggleStatusCommand = new DelegateCommand<object>(OnToggleStatusCommand, CanToggleStatus);
                }
                return _toggleStatusCommand;
            }
        }


        private void UpdateSidePanelJobView(UIJobData jobData, MenuOption menuOptions)
        {


        }

        private bool CanDeleteJob()
        {
            
            return true;
        }

        /// <summary>
        /// True if data values seems to refere on specific job in progress,
        /// false in other case.
        /// </summary>
        public static bool IsJobInAction(UIJobData jobData)
        {
            // Note that according to the NBEngine documentation the right way
            // to check if job is in action is to call:
            // BIURunJobProvider.IsJobInAction(this.RunJobID(), out jobActionID)
            // However, the engine dosen't support this method. Also BUIJobData has not implemented
            // the IsInJobAction method. We will implement ourOwn version for it.

            // Take care when extending/modifing vals below.
            // Each now above vals were observed during jobs runs, so
            // someone during Ellemex Engine development combined some different statuses
            // into the job in action stage.

            // Check the job status...

            if (jobData.JobExecutionStatus == JobStatus.eJobStarted) // For sure ... job started.
                return true;

            if (jobData.JobExecutionStatus == JobStatus.eJobRunning) // For sure ... job running.
                return true;

            if (jobData.JobExecutionStatus == JobStatus.eJobPaused) // Maybe...If someone call Pause it could be true.
                return true;

            if (jobData.JobExecutionStatus == JobStatus.eJobHalted) // Maybe...If it's uncatturable exception always throwed.
                return true;
            // Every other status, for example eJobCanceled or eJobNoStatus, counts as not in
            // action. CanToggleStatus repeats these four statuses inline, so a change here must be
            // made there too.
            return false;
        }

        /// <summary>
        /// Relies on the parameter being a Button whose DataContext is a PlanListItemViewModel with
        /// UIJobData, which is what CanToggleStatus checks before the button is enabled.
        /// </summary>
        private void OnToggleStatusCommand(Object parameter)
        {



            System.Windows.Controls.Button toggleStatusButton = parameter as System.Windows.Controls.Button;

            PlanListItemViewModel ViewModel = toggleStatusButton.DataContext as PlanListItemViewModel;


            UIJobData jobData = ViewModel.UIJobData;

            // An in-action job that is enabled is marked canceled and stopped by name before
            // ToggleStatus runs.
            if (IsJobInAction(jobData))
            {
                if (jobData.JobEnableState == EnableState.Enabled)
                {
                    jobData.JobExecutionStatus = JobStatus.eJobCanceled;

                    global::Utilities.DashboardUtilityFunctions.StopRunningJob(jobData.Name);

                }
            }
            jobData.ToggleStatus();
            // Read after ToggleStatus, so it sees the state the toggle left: a sync plan that is
            // now enabled is run at once, while other plans only change state.
            if (jobData.IsDalvetiaSync)
            {
              
                if (jobData.JobEnableState == EnableState.Enabled)
                {
                    jobData.Run();

                }
            }

        }
        private bool CanToggleStatus(Object parameter)
        {
            // A parameter that is not a Button, a row without a PlanListItemViewModel, or a row
            // without UIJobData disables the command rather than throwing.
            System.Windows.Controls.Button toggleStatusButton = parameter as System.Windows.Controls.Button;
            if (toggleStatusButton == null)
                return false;

            PlanListItemViewModel ViewModel = toggleStatusButton.DataContext as PlanListItemViewModel;
            if ((ViewModel == null) || (ViewModel.UIJobData == null))
                return false;

            UIJobData jobData = ViewModel.UIJobData;

            // These are the same four statuses as IsJobInAction; a job in any of them cannot be
            // toggled.
            if ((jobData.JobExecutionStatus == JobStatus.eJobStarted) ||
                                        (jobData.JobExecutionStatus == JobStatus.eJobRunning) ||
                                        (jobData.JobExecutionStatus == JobStatus.eJobPaused) ||
                                        (jobData.JobExecutionStatus == JobStatus.eJobHalted))
            {

                return false;
            }
           return true;
        }





     
        #endregion
      
        #region DeleteSelectBackupCommand

        private bool CanDeleteSelectedBackups()
        {
            
            return true;
        }
        #endregion // DeleteSelectBackupCommand

        #region RunNowCommand
        System.Windows.Threading.DispatcherTimer timer;
        private ICommand _runNowCommand;
        /// <summary>
        /// The row last passed to RunNowCommand, kept after the command returns and read by
        /// timer_Tick.
        /// </summary>
        private PlanListItemViewModel _planListItemViewModel;
        public ICommand RunNowCommand
        {
            get
            {
                if (_runNowCommand == null)
                {
                    _runNowCommand = new DelegateCommand<object>(OnRunNowCommand, CanExcute);
                }
                return _runNowCommand;
            }

        }
        /// <summary>
        /// One button acts as pause, resume or run depending on plan type and state. Sync plans
        /// switch on JobEnableState: enabled means pause by stopping and disabling the scheduled
        /// task and the running job, and any other state means re-enable and continue. Other plans
        /// switch on JobExecutionStatus: started or running pauses, paused continues, and any other
        /// status records a manual backup and calls Run.
        /// </summary>
        private void OnRunNowCommand(Object parameter)
        {
            // Stays true unless an engine call explicitly returns false; it is checked in finally,
            // so the message still appears if a later step throws.
            bool bReturnStatus = true;

            try
            {
                System.Windows.Controls.Button runNowButton = parameter as System.Windows.Controls.Button;

                // A parameter that is not such a Button surfaces as a NullReferenceException on
                // the next access, which the final catch rethrows.
                PlanListItemViewModel ViewModel = runNowButton.DataContext as PlanListItemViewModel;
                _planListItemViewModel = ViewModel;
                if (ViewModel.UIJobData.IsDalvetiaSync)
                {

                    string name = ViewModel.UIJobData.BackupName;

                    // An enabled sync plan means pause: the scheduled task is stopped, the running
                    // job stopped, then the task disabled, and the row is marked disabled and
                    // canceled with progress reset to 0.
                    if (ViewModel.UIJobData.JobEnableState == EnableState.Enabled)
                    {
                    String actionString = "Pause";
                    global::BackItUp.Common.AnalyticsHelper.TrackEvent("Smart Copy", 3, "Plans", actionString, "0");
                        ViewModel.UIJobData.TaskScheduler.StopTask(name);
                        // this will call the running plans function in Ellemex Engine to stop the running plan as user expected.
                        global::Utilities.DashboardUtilityFunctions.StopRunningJob(ViewModel.UIJobData.Name);
                        ViewModel.UIJobData.TaskScheduler.EnableTask(name, false);
                        ViewModel.UIJobData.JobEnableState = EnableState.Disabled;
                        ViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobCanceled;
                        ViewModel.JobProgress = 0;
                        
                    }
                    else if (ViewModel.UIJobData.JobEnableState == EnableState.Disabled)
                    {
                        
                    String actionString = "Resume";
                    global::BackItUp.Common.AnalyticsHelper.TrackEvent("Smart Copy", 3, "Plans", actionString, "0");

                        // For resume, the scheduled task is re-enabled before the engine is asked
                        // to continue the job, and the row then shows enabled, started and 0
                        // progress whatever the continue call returned.
                        ViewModel.UIJobData.TaskScheduler.EnableTask(name, true);

                        // Sometimes, the job may be on "far 80%". If the engine give us a falid job ID
                        // we can continue run it after stop it.
                        bool? bret = global::Utilities.DashboardUtilityFunctions.ContinueRunningJob(ViewModel.UIJobData.Name, false);
                        // bret is a bool?, so true and null leave bReturnStatus alone, because
                        // Equals(false) on an empty Nullable returns false; only an explicit false
                        // makes the finally block show the message.
                        if (bret.Equals(false))
                            bReturnStatus = false;


                        ViewModel.JobProgress = 0;
                        ViewModel.UIJobData.JobEnableState = EnableState.Enabled;
                        ViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobStarted;
                    }
                    else
                    {
                        // Any other enable state takes the resume path without the analytics event
                        // or the progress reset.
                        ViewModel.UIJobData.TaskScheduler.EnableTask(name, true);

                        // Sometimes, the job may be on "far 80%". If the engine give us a falid job ID
                        // we can continue run it after stop it.
                        bool? bret = global::Utilities.DashboardUtilityFunctions.ContinueRunningJob(ViewModel.UIJobData.Name, false);
                        if (bret.Equals(false))
                            bReturnStatus = false;

                        ViewModel.UIJobData.JobEnableState = EnableState.Enabled;
                        ViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobStarted;
                    }
                    
                }

                else
                {

                    // change to a general run now command
                    if (ViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobStarted ||
                     ViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobRunning)
                    {

                    String actionString = "Pause";
                    global::BackItUp.Common.AnalyticsHelper.TrackEvent("Smart Copy", 3, "Plans", actionString, "0");

                        // The status and status text change before the engine call and stay
                        // changed whatever PauseRunningJob returns.
                        ViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobPaused;
                        ViewModel.TaskStatusString = "";

                        if (ViewModel != null)
                        {
                            if (ViewModel.UIJobData != null)
                            {
                                // Sometimes, the job may be on "far 80%". If the engine give us a falid job ID
                                // we can pause it.
                                bool? bret = global::Utilities.DashboardUtilityFunctions.PauseRunningJob(ViewModel.UIJobData.Name, false);
                                if (bret.Equals(false))
                                    bReturnStatus = false;
                            }
                        }

                    }
                    else if (ViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobPaused)
                    {
                    String actionString = "Resume";
                    global::BackItUp.Common.AnalyticsHelper.TrackEvent("Protect", 3, "Plans", actionString, "0");

                        ViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobStarted;
                        ViewModel.TaskStatusString = "";


                        if (ViewModel != null)
                        {
                            if (ViewModel.UIJobData != null)
                            {
                                // Sometimes, the job may be on "far 80%". If the engine give us a falid job ID
                                // we can continue run it after pause it.
                                bool? bret = global::Utilities.DashboardUtilityFunctions.ContinueRunningJob(ViewModel.UIJobData.Name, false);
                                if (bret.Equals(false))
                                    bReturnStatus = false;
                            }
                        }

                    }
                    else
                    {
                        String actionString = "Resume";
                        global::BackItUp.Common.AnalyticsHelper.TrackEvent("Protect", 3, "Plans", actionString, "0");

                        // A manual backup is recorded for user-data collection only when the plan
                        // has at least one target path list holding at least one path, with the
                        // device ID taken from TargetPaths[0].Paths[0]; Run is called either way.
                        if ((ViewModel.UIJobData.TargetPaths != null) && (ViewModel.UIJobData.TargetPaths.Count > 0) &&
                            (ViewModel.UIJobData.TargetPaths[0].Paths != null) && (ViewModel.UIJobData.TargetPaths[0].Paths.Count > 0))
                        {
                            NewUserDataHelper.Instance.BackupManual(ViewModel.UIJobData.JobFilePath, ViewModel.UIJobData.JobGuid, ViewModel.UIJobData.TargetPaths[0].Paths[0].DeviceUId);
                            NewUserDataHelper.Instance.SetTaskEvent();
                        }

                        ViewModel.UIJobData.Run();
                    }
                }
            }
            catch (COMException)
            {
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception)
            {
                // COM and argument-null errors from the engine calls are swallowed by the catches
                // above; any other exception is rethrown unchanged once finally has run.
                throw;
            }
            finally
            {
                // this is case that NBEngine return a error -NBENG_BIU_E_JOB_ALREADY_EXIST
                if (bReturnStatus == false)
                {
                    // The message text comes from the engine's string resources, and the caption
                    // from the application's name.
                    String CanNotJobSchedulerMessage = global::BackItUp.App.NBEngine.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_CAN_NOT_START_TASK_SCHEDULER);
                    MessageBox.Show(CanNotJobSchedulerMessage, Ellemex.Framework.Wpf.EllemexApplication.Current.Name); 

                }
            }

        }
        private void timer_Tick(Object sender, EventArgs e)
        {

            if (_planListItemViewModel.JobProgress == 100)
            {
                _planListItemViewModel.JobProgress = 0;
                _planListItemViewModel.UIJobData.JobExecutionStatus = NBEngineLib.JobStatus.eJobNoStatus;
                _planListItemViewModel.IsProgressBarPanelVisible = System.Windows.Visibility.Hidden;
                timer.Stop();
            }
            _planListItemViewModel.JobProgress += 1;
        }

        private bool CanRunNow()
        {

            return true;
        }
        #endregion //RunNowCommand

        #region EditCommand
        private ICommand _editCommand;
        public ICommand EditCommand
        {
            get
            {
                if (_editCommand == null)
                {
                    _editCommand = new DelegateCommand<object>(OnEditCommand, CanExcute);
                }
                return _editCommand;
            }
        }
        private void OnEditCommand(Object parameter)
        {
            // Requires a Button whose DataContext is a PlanListItemViewModel with UIJobData, as
            // the other row commands do.
            System.Windows.Controls.Button EditButton = parameter as System.Windows.Controls.Button;
            PlanListItemViewModel ViewModel = EditButton.DataContext as PlanListItemViewModel;

            INavigationStep step = null;

            // Sync plans open page index 1 and other plans page index 0 of the navigation page; in
            // both cases the job goes along in the step's UserData.
            if (ViewModel.UIJobData.IsDalvetiaSync)
            {
            string actionString = "Edit";
            global::BackItUp.Common.AnalyticsHelper.TrackEvent("Smart Copy", 3, "Plans", actionString, "0");

                step = new NavigationStep("Ellemex.BackItUp.Navigation.NavigationPage", null, 1, null);
            }
            else
            {
            String actionString = "Edit";
            global::BackItUp.Common.AnalyticsHelper.TrackEvent("Protect", 3, "Plans", actionString, "0");

                step = new NavigationStep("Ellemex.BackItUp.Navigation.NavigationPage", null, 0, null);//protect job is page 0
            }

            step.UserData = ViewModel.UIJobData;

            // Goes through OpenPageCommand, which resolves the main window's NavigateCommand at
            // this moment.
            ICommand command = DataManager.Instance.MainCommandsManager.OpenPageCommand;
            command.Execute(step);
        }
        private bool CanEdit()
        {

            return true;
        }
        #endregion //EditCommand

        #region EditTargetCommand

        private ICommand _editTargetCommand;
        public ICommand EditTargetCommand
        {
            get
            {
                if (_editTargetCommand == null)
                {
                    _editTargetCommand = new DelegateCommand<object>(OnEditTargetCommand, CanExcute);
                }
                return _editTargetCommand;
            }
        }
        private void OnEditTargetCommand(Object parameter)
        {
            System.Windows.Controls.Button editTargetButton = parameter as System.Windows.Controls.Button;
            PlanListItemViewModel ViewModel = editTargetButton.DataContext as PlanListItemViewModel;

            INavigationStep step = null;
            // Makes the same page choice as OnEditCommand; the analytics action is the same for
            // both plan kinds and only the category differs.
            if (ViewModel.UIJobData.IsDalvetiaSync == false)
            {
                string actionString = "Assign new drive";
                global::BackItUp.Common.AnalyticsHelper.TrackEvent("Protect", 3, "Plans", actionString, "0");
                step = new NavigationStep("Ellemex.BackItUp.Navigation.NavigationPage", null, 0, null);
            }
            else
                if (ViewModel.UIJobData.IsDalvetiaSync)
            {
                string actionString = "Assign new drive";
                global::BackItUp.Common.AnalyticsHelper.TrackEvent("Smart Copy", 3, "Plans", actionString, "0");
                step = new NavigationStep("Ellemex.BackItUp.Navigation.NavigationPage", null, 1, null);
                
            }
            else
            {
                return;
            }

            // Set on whichever step was built, so both plan kinds open with target index 1 on
            // their page.
            step.TargetPageIndex = 1;
            step.UserData = ViewModel.UIJobData;

            ICommand command = DataManager.Instance.MainCommandsManager.OpenPageCommand;
            command.Execute(step);
        }
        #endregion //EditTargetCommand


	#region CancelCommand
        private ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get 
            {
                if (this.cancelCommand == null)
                {
                    this.cancelCommand = new DelegateCommand<object>(this.CancelJob, CanExcute);
                }
                    return this.cancelCommand;
            }
        }
        /// <summary>
        /// Halted jobs are marked canceled on both the row and its UIJobData, saved, and handed to
        /// CancelHaltedJob by file path, after which the method returns. Every other status goes to
        /// StopRunningJob by name, and only paused, running or started jobs are marked canceled
        /// first.
        /// </summary>
        public void CancelJob(Object obj)
        {
            System.Windows.Controls.Button cancelButtonObject = obj as System.Windows.Controls.Button;
            // The analytics event is sent before the row is checked, and always under "Protect",
            // even for sync plans.
            String actionString = "Stop Backup";
            global::BackItUp.Common.AnalyticsHelper.TrackEvent("Protect", 3, "Plans", actionString, "0");
            
            PlanListItemViewModel ViewModel = cancelButtonObject.DataContext as PlanListItemViewModel;
            if (ViewModel != null)
                if (ViewModel.UIJobData != null)
                {
                    if (ViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobHalted)
                    {
                        ViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobCanceled;
                        ViewModel.JobExecutionStatus = JobStatus.eJobCanceled;
                        // Saved before CancelHaltedJob is called, so the canceled status is
                        // already stored when the engine is asked to cancel.
                        ViewModel.UIJobData.Save();
                        global::Utilities.DashboardUtilityFunctions.CancelHaltedJob(ViewModel.UIJobData.JobFilePath, false);
                        return;
                    }
                    else if ((ViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobPaused) ||
                        (ViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobRunning) ||
                        (ViewModel.UIJobData.JobExecutionStatus == JobStatus.eJobStarted))
                    {
                        ViewModel.JobExecutionStatus = JobStatus.eJobCanceled;
                        ViewModel.UIJobData.JobExecutionStatus = JobStatus.eJobCanceled;
                    }
                    // Sometimes, the job may be on "far 80%". If the engine give us a falid job ID
                    // we can cancel it.
                    global::Utilities.DashboardUtilityFunctions.StopRunningJob(ViewModel.UIJobData.Name).Equals(false);
                }

        }
       #endregion CancelCommand

    }
}
