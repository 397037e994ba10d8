/*
 * Builds the dashboard's two social action tiles, Share and Save, and turns the upload and
 * download states of all network services into progress and status on those tiles. The constructor
 * creates both SocialItem tiles, wires each to the same lazily built SocialCommand, and copies
 * their enabled flags from MainWindowViewModel. The cancel and run/pause commands queue cancel,
 * pause or resume tasks through UITaskFactory for every matching service in
 * SNSConsistentControler's container. RefreshStatus reads the same container to choose a JobStatus
 * and an averaged progress for each tile. One shared instance is reached through Instance, which
 * is created on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Ellemex.BackItUp.ViewModels;
using System.Windows.Media;
using Ellemex.BackItUp.Commands;


using Utilities;
using Ellemex.BackItUp.Navigation;
using Dalvetia.Dashboard.Contract;
using BackItUp.Sns.UIModel;
using BackItUp.Common;
using Dalvetia.Dashboard.SNSBLL;
using NBEngineLib;
using Dalvetia.Dashboard.Contract.DataItem;

namespace Dalvetia.Dashboard {
    class SocialViewModel : ViewModelBase, IHelpContextController {
        #region Members
        /// <summary>
        /// Bound list of tiles; the setter raises a change only when a different collection
        /// reference is assigned, so re-assigning the same instance notifies nothing.
        /// </summary>
        public ObservableCollection<SocialItem> SocialItems {
            get {
                return _socialItems;
            }

            set {
                if (_socialItems != value) {
                    _socialItems = value;
                    OnPropertyChanged("SocialItems");
                }
            }
        }

        /// <summary>
        /// Starts as an empty collection so the constructor can add the two tiles without assigning
        /// SocialItems.
        /// </summary>
        ObservableCollection<SocialItem> _socialItems = new ObservableCollection<SocialItem>();
        /// <summary>
        /// Kept as fields so the command handlers and refresh methods can update the same tile
        /// objects that sit in SocialItems.
        /// </summary>
        SocialItem shareItem;
        SocialItem saveItem;

        #endregion
        /// <summary>
        /// Reading this.SocialCommand inside the initializers runs its lazy getter, so the command
        /// exists before either tile is added.
        /// </summary>
        public SocialViewModel() {
            shareItem = new SocialItem {
                Description = UtilityFunctions.LoadString("IDS_SHARE_DESCRIPTION"),
                Title = UtilityFunctions.LoadString("IDS_SHARE_TITLE"),
                Icon = DashboardUtilityFunctions.LoadResource("ActionIcon-ShareNormal.png") as ImageSource,
                SocialType = SocialTypes.Share,
                GoCommand = this.SocialCommand
            };
            saveItem = new SocialItem {
                Description = UtilityFunctions.LoadString("IDS_ARCHIVE_DESCRIPTION"),
                Title = UtilityFunctions.LoadString("IDS_ARCHIVE_TITLE"),
                Icon = DashboardUtilityFunctions.LoadResource("ActionIcon-SaveNormal.png") as ImageSource,
                SocialType = SocialTypes.Save,
                GoCommand = this.SocialCommand
            };

            this.SocialItems.Add(shareItem);
            this.SocialItems.Add(saveItem);

            // The enabled flags are copied once here; later changes reach the tiles only through
            // the command handlers or the refresh methods.
            shareItem.IsEnableClick = MainWindowViewModel.Instance.IsShareEnableClick;
            saveItem.IsEnableClick = MainWindowViewModel.Instance.IsSaveEnableClick;
        }

        #region Commands
        ICommand _socialCommand;
        public ICommand SocialCommand {
            get {
                if (_socialCommand == null) {
                    // One command instance serves both tiles, so ExecSocial must tell them apart
                    // from the parameter alone.
                    _socialCommand = new DelegateCommand<object>(ExecSocial, CanExcute);
                }
                return _socialCommand;
            }
        }

        /// <summary>
        /// Opens the share account selection page or the archive page for the tile that was
        /// clicked, and records a page view first. A null parameter does nothing; any other value
        /// must be a boxed SocialTypes, or the unboxing cast throws.
        /// </summary>
        private void ExecSocial(object parm) {
            if (parm == null) {
                return;
            }

            SocialTypes socialType = (SocialTypes)parm;

            if (socialType == SocialTypes.Share) {
                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.Share);
                DataManager.Instance.MainCommandsManager.OpenPageCommand.Execute("Dalvetia.Dashboard.Share.SelectAccountPage");
            } if (socialType == SocialTypes.Save) {
                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.Save);
                DataManager.Instance.MainCommandsManager.OpenPageCommand.Execute("Dalvetia.Dashboard.Archive.ArchivePage");
            }
        }

        ICommand _cancelPlansCommand;
        public ICommand CancelPlansCommand {
            get {
                if (_cancelPlansCommand == null) {
                    _cancelPlansCommand = new DelegateCommand<object>(OnCancelPlansCommand, CanExcute);
                }
                return _cancelPlansCommand;
            }
        }


        /// <summary>
        /// Turns the tile off in both the tile and the global MainWindowViewModel flag through one
        /// chained assignment, then queues a cancel task for every service in the container,
        /// whatever its current state.
        /// </summary>
        private void OnCancelPlansCommand(object parameter) {
            if (parameter == null) {
                return;
            }

            SocialTypes socialType = (SocialTypes)parameter;

            if (socialType == SocialTypes.Share) {
                shareItem.IsEnableClick = MainWindowViewModel.Instance.IsShareEnableClick = false;
                foreach (var baseSnsSite in SNSConsistentControler.Instance.Container.Services) {
                    UITaskFactory.CreateCancelTask(baseSnsSite.SnsSite, Contract.DataItem.WorkType.Share);
                }
            }
            if (socialType == SocialTypes.Save) {
                saveItem.IsEnableClick = MainWindowViewModel.Instance.IsSaveEnableClick = false;
                foreach (var baseSnsSite in SNSConsistentControler.Instance.Container.Services) {
                    UITaskFactory.CreateCancelTask(baseSnsSite.SnsSite, Contract.DataItem.WorkType.Save);
                }
            }
        }

        ICommand _runPlansCommand;
        public ICommand RunPlansCommand {
            get {
                if (_runPlansCommand == null) {
                    _runPlansCommand = new DelegateCommand<object>(OnRunPlansCommand, CanExcute);
                }
                return _runPlansCommand;
            }
        }

        /// <summary>
        /// Works as a pause/resume toggle for all services of one kind. If none is in process it
        /// stops after disabling the tile. If any job is running (QueryFiles or Uploading), all
        /// running jobs are paused and none are resumed. Resume happens only when nothing is
        /// running and some job is Paused or Preparing.
        /// </summary>
        private void OnRunPlansCommand(object parameter) {
            if (parameter == null) {
                return;
            }

            SocialTypes socialType = (SocialTypes)parameter;

            if (socialType == SocialTypes.Share) {
                shareItem.IsEnableClick = MainWindowViewModel.Instance.IsShareEnableClick = false;
                // IsInprocess is a nullable bool: !x == true holds only when x is false, because
                // !null is null and null == true is false. So this is true only when every service
                // reports false, or when the list is empty; a service with a null value keeps the
                // method going.
                bool isAllProcessInfoNotInProcess = SNSConsistentControler.Instance.Container.Services.All(o => !o.UploadProcessInfo.IsInprocess == true);
                if (isAllProcessInfoNotInProcess) {
                    return;
                }
                // These Where queries are lazy, so each Count() and each ToList call filters the
                // live service list again at that moment.
                var runningJobs = SNSConsistentControler.Instance.Container.Services.Where(o => o.UploadProcessInfo.JobStatus == SNSJobStatus.QueryFiles || o.UploadProcessInfo.JobStatus == SNSJobStatus.Uploading);
                var pausedJobs = SNSConsistentControler.Instance.Container.Services.Where(o => o.UploadProcessInfo.JobStatus == SNSJobStatus.Paused || o.UploadProcessInfo.JobStatus == SNSJobStatus.Preparing);
                if (runningJobs.Count() > 0) {

                    foreach (var service in runningJobs.ToList<BaseService>()) {
                        UITaskFactory.CreatePauseTask(service.SnsSite, Contract.DataItem.WorkType.Share);
                        // The local status and message are set right away, without waiting for the
                        // queued pause task, so the next refresh already sees these services as
                        // Paused.
                        service.UploadProcessInfo.JobStatus = SNSJobStatus.Paused;
                        service.UploadProcessInfo.Message = UtilityFunctions.LoadString("IDS_PAUSED");
                    }

                    shareItem.JobExecutionStatus = JobStatus.eJobPaused;
                } else if (pausedJobs.Count() > 0) {
                    foreach (var service in pausedJobs.ToList<BaseService>()) {
                        UITaskFactory.CreateResumeTask(service.SnsSite, Contract.DataItem.WorkType.Share);
                        // Resumed jobs are marked QueryFiles, which puts them back into the
                        // running group on the next toggle.
                        service.UploadProcessInfo.JobStatus = SNSJobStatus.QueryFiles;
                        service.UploadProcessInfo.Message = UtilityFunctions.LoadString("IDS_SHARE_UPLOADING");
                    }

                    shareItem.JobExecutionStatus = JobStatus.eJobRunning;
                }

            }

            if (socialType == SocialTypes.Save) {
                saveItem.IsEnableClick = MainWindowViewModel.Instance.IsSaveEnableClick = false;
                // Same rule as the share branch, but it reads DownloadProcessInfo: the method
                // continues only if at least one service does not report false.
                bool isAllProcessInfoNotInProcess = SNSConsistentControler.Instance.Container.Services.All(o => !o.DownloadProcessInfo.IsInprocess == true);
                if (isAllProcessInfoNotInProcess) {
                    return;
                } else {
                    // The Save side uses the same Uploading status as the share side to mean an
                    // active transfer.
                    var runningJobs = SNSConsistentControler.Instance.Container.Services.Where(o => o.DownloadProcessInfo.JobStatus == SNSJobStatus.QueryFiles || o.DownloadProcessInfo.JobStatus == SNSJobStatus.Uploading);
                    var pausedJobs = SNSConsistentControler.Instance.Container.Services.Where(o => o.DownloadProcessInfo.JobStatus == SNSJobStatus.Paused || o.DownloadProcessInfo.JobStatus == SNSJobStatus.Preparing);
                    if (runningJobs.Count() > 0) {

                        foreach (var service in runningJobs.ToList<BaseService>()) {
                            UITaskFactory.CreatePauseTask(service.SnsSite, Contract.DataItem.WorkType.Save);
                            service.DownloadProcessInfo.JobStatus = SNSJobStatus.Paused;
                            service.DownloadProcessInfo.Message = UtilityFunctions.LoadString("IDS_PAUSED");
                        }

                        saveItem.JobExecutionStatus = JobStatus.eJobPaused;
                    } else if (pausedJobs.Count() > 0) {
                        foreach (var service in pausedJobs.ToList<BaseService>()) {
                            UITaskFactory.CreateResumeTask(service.SnsSite, Contract.DataItem.WorkType.Save);
                            service.DownloadProcessInfo.JobStatus = SNSJobStatus.QueryFiles;
                            // Resumed downloads get the archive downloading text rather than the
                            // share text.
                            service.DownloadProcessInfo.Message = UtilityFunctions.LoadString("IDS_ARCHIVE_DOWNLOADING");
                        }

                        saveItem.JobExecutionStatus = JobStatus.eJobRunning;
                    }

                }
            }
        }
        #endregion

        /// <summary>
        /// Picks the share tile's state by testing in order: all not in process, cancelled plus
        /// terminated, completed plus terminated, any running, then any with a null IsInprocess.
        /// The first test that matches decides the state and the method returns. It reads
        /// UploadServices, not the Services list the commands use.
        /// </summary>
        private void RefreshShareStatus() {
            shareItem.IsEnableClick = MainWindowViewModel.Instance.IsShareEnableClick;
            IList<BaseService> services = new List<BaseService>();
            double totalProgress = 0;

            // An empty UploadServices list also passes All, so the tile is hidden with no status.
            if (SNSConsistentControler.Instance.Container.UploadServices.All(o => !o.UploadProcessInfo.IsInprocess == true)) {
                shareItem.IsProgressBarPanelVisible = false;
                shareItem.JobExecutionStatus = JobStatus.eJobNoStatus;
                shareItem.JobProgress = 0;

                return;
            }

            // Matches services whose JobStatus is Cancelled.
            var failedJobs = SNSConsistentControler.Instance.Container.UploadServices.Where(o => o.UploadProcessInfo.JobStatus == SNSJobStatus.Cancelled);

            // Matches services whose IsInprocess is false; nulls are left out.
            var allterminated = SNSConsistentControler.Instance.Container.UploadServices.Where(o => !o.UploadProcessInfo.IsInprocess == true);

            // Example: with 3 services, 1 Cancelled and 2 with IsInprocess false, 2 + 1 == 3, so
            // the panel stays visible as halted and JobProgress keeps its last value.
            if (failedJobs.Count() > 0 && allterminated.Count() + failedJobs.Count() == SNSConsistentControler.Instance.Container.UploadServices.Count) {
                shareItem.IsProgressBarPanelVisible = true;
                shareItem.JobExecutionStatus = JobStatus.eJobHalted;

                return;
            }
            var succeededJobs = SNSConsistentControler.Instance.Container.UploadServices.Where(o => o.UploadProcessInfo.JobStatus == SNSJobStatus.Completed);
            var allterminated2 = SNSConsistentControler.Instance.Container.UploadServices.Where(o => !o.UploadProcessInfo.IsInprocess == true);

            // When this sum equals the total, the panel is hidden with eJobFailed and the progress
            // is reset to 0.
            if (succeededJobs.Count() > 0 && allterminated2.Count() + succeededJobs.Count() == SNSConsistentControler.Instance.Container.UploadServices.Count) {
                shareItem.IsProgressBarPanelVisible = false;
                shareItem.JobExecutionStatus = JobStatus.eJobFailed;
                shareItem.JobProgress = 0;

                return;
            }

            // A service counts as running here only when IsInprocess is true.
            var runningRegion = SNSConsistentControler.Instance.Container.UploadServices.Where(o => o.UploadProcessInfo.IsInprocess == true);
            if (runningRegion.Count() > 0) {
                shareItem.IsProgressBarPanelVisible = true;
                shareItem.JobExecutionStatus = JobStatus.eJobRunning;

                foreach (var service in runningRegion.ToList<BaseService>()) {
                    services.Add(service);
                    totalProgress += service.UploadProcessInfo.Progress;
                }

                // Plain average over the running services. For example, progresses of 40 and 80
                // give 60. The divisor cannot be zero, because this branch runs only when Count()
                // > 0.
                shareItem.JobProgress = totalProgress / services.Count;

                return;
            }
            {
                // A null IsInprocess is treated as paused. If no service is null here, the method
                // ends without changing the tile.
                var pausingJobs = SNSConsistentControler.Instance.Container.UploadServices.Where(o => !o.UploadProcessInfo.IsInprocess.HasValue);
                if (pausingJobs.Count() > 0) {
                    shareItem.IsProgressBarPanelVisible = true;
                    shareItem.JobExecutionStatus = JobStatus.eJobPaused;
                    foreach (var service in pausingJobs.ToList<BaseService>()) {
                        services.Add(service);
                        totalProgress += service.UploadProcessInfo.Progress;
                    }

                    shareItem.JobProgress = totalProgress / services.Count;

                    return;
                }
            }
        }

        /// <summary>
        /// Mirrors RefreshShareStatus on DownloadServices, except that it always sets the Save tile
        /// and the global flag to enabled instead of copying the flag.
        /// </summary>
        private void RefreshSaveStatus() {
            saveItem.IsEnableClick = MainWindowViewModel.Instance.IsSaveEnableClick = true;
            IList<BaseService> services = new List<BaseService>();
            double totalProgress = 0;

            // Every service must report IsInprocess false, or the list must be empty, for the tile
            // to be cleared.
            if (SNSConsistentControler.Instance.Container.DownloadServices.All(o => !o.DownloadProcessInfo.IsInprocess == true)) {
                saveItem.IsProgressBarPanelVisible = false;
                saveItem.JobExecutionStatus = JobStatus.eJobNoStatus;
                saveItem.JobProgress = 0;

                return;
            }

            var failedJobs = SNSConsistentControler.Instance.Container.DownloadServices.Where(o => o.DownloadProcessInfo.JobStatus == SNSJobStatus.Cancelled);

            var allterminated = SNSConsistentControler.Instance.Container.DownloadServices.Where(o => !o.DownloadProcessInfo.IsInprocess == true);
            // With the Cancelled count above zero and Cancelled plus false-IsInprocess equal to
            // the total, the tile shows halted and its progress is left as it was.
            if (failedJobs.Count() > 0 && allterminated.Count() + failedJobs.Count() == SNSConsistentControler.Instance.Container.DownloadServices.Count) {
                saveItem.IsProgressBarPanelVisible = true;
                saveItem.JobExecutionStatus = JobStatus.eJobHalted;

                return;
            }
            var succeededJobs = SNSConsistentControler.Instance.Container.DownloadServices.Where(o => o.DownloadProcessInfo.JobStatus == SNSJobStatus.Completed);
            var allterminated2 = SNSConsistentControler.Instance.Container.DownloadServices.Where(o => !o.DownloadProcessInfo.IsInprocess == true);

            // With the Completed count above zero and Completed plus false-IsInprocess equal to
            // the total, the panel is hidden with eJobFailed and progress 0.
            if (succeededJobs.Count() > 0 && allterminated2.Count() + succeededJobs.Count() == SNSConsistentControler.Instance.Container.DownloadServices.Count) {
                saveItem.IsProgressBarPanelVisible = false;
                saveItem.JobExecutionStatus = JobStatus.eJobFailed;
                saveItem.JobProgress = 0;

                return;
            }

            var runningRegion = SNSConsistentControler.Instance.Container.DownloadServices.Where(o => o.DownloadProcessInfo.IsInprocess == true);
            if (runningRegion.Count() > 0) {
                saveItem.IsProgressBarPanelVisible = true;
                saveItem.JobExecutionStatus = JobStatus.eJobRunning;

                foreach (var service in runningRegion.ToList<BaseService>()) {
                    services.Add(service);
                    totalProgress += service.DownloadProcessInfo.Progress;
                }

                // Average download progress of the in-process services; Count() > 0 above rules
                // out dividing by zero.
                saveItem.JobProgress = totalProgress / services.Count;

                return;
            }
            {
                // Unlike the share side, only services that support downloads and have a null
                // IsInprocess count as paused. If none match, the tile keeps whatever state it had
                // before.
                var supportedJobs = SNSConsistentControler.Instance.Container.DownloadServices.Where(o => o.IsDownloadSupported && !o.DownloadProcessInfo.IsInprocess.HasValue);
                if (supportedJobs.Count() > 0) {
                    saveItem.IsProgressBarPanelVisible = true;
                    saveItem.JobExecutionStatus = JobStatus.eJobPaused;
                    foreach (var service in supportedJobs.ToList<BaseService>()) {
                        services.Add(service);
                        totalProgress += service.DownloadProcessInfo.Progress;
                    }

                    saveItem.JobProgress = totalProgress / services.Count;
                }
            }
        }

        /// <summary>
        /// Updates both tiles from the current container state, share first, then save. Each
        /// refresh reads its own service list.
        /// </summary>
        public void RefreshStatus() {
            RefreshShareStatus();
            RefreshSaveStatus();
        }

        #region IHelpContextController Members
        /// <summary>
        /// Backing field for the shared instance; the getter creates it on first access and returns
        /// the same object afterwards.
        /// </summary>
        static SocialViewModel _instance = null;
        public static SocialViewModel Instance {
            get {
                if (_instance == null) {
                    _instance = new SocialViewModel();
                }
                return _instance;
            }
        }

        public string UserManualName {
            // Fixed help page name for the help context; it does not depend on any state.
            get { return "toc.html"; }
        }


        #endregion
    }
}
