/*
 * Backs a share page where the user picks a social network service. Each command receives that
 * service as its parameter and, through the shared controller, logs in or out, pauses, resumes or
 * cancels the service's upload, or opens the service's navigation page. A login started here
 * completes later through the controller's login-completed event. The constructor subscribes to
 * that event so the handler can call GotoNextPage when the event is tagged with the share page
 * entry point. Both Instance and direct construction take the controller from
 * SNSConsistentControler.Instance.
 */
#region using

using System.Windows.Input;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.Navigation;
using Ellemex.BackItUp.ViewModels;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.SNSBLL;

#endregion
namespace Dalvetia.Dashboard.Share
{
    internal class SelectAccountViewModel:ViewModelBase,IHelpContextController
    {
        #region Fildes
        /// <summary>
        /// Filled on the first read of Instance and returned on every later read.
        /// </summary>
        private static SelectAccountViewModel _singleInstance;
        /// <summary>
        /// A single job data object is reused for every navigation: GotoNextPage overwrites its
        /// Service and then hands it to the opened page as UserData.
        /// </summary>
        private BackItUp.Sns.UIModel.ShareJobData _shareJobData = new BackItUp.Sns.UIModel.ShareJobData();
        #endregion

        #region implement IHelSupport interface

        public string UserManualName
        {
            get { return "toc.html"; }
        }
        #endregion

        public static SelectAccountViewModel Instance
        {
            get
            {
                if (_singleInstance == null)
                {
                    _singleInstance = new SelectAccountViewModel();
                }
                return _singleInstance;
            }
        }
        SNSConsistentControler controler;
        public SNSConsistentControler Controler
        {
            get { return controler; }
            set { controler = value; }
        }

        public SelectAccountViewModel()
        {
            Controler = SNSConsistentControler.Instance;
            // This subscription lets a login started in OnAction continue to the next page once
            // the controller reports completion.
            Controler.Account.LoginCompletedEvent += ThisAccount_LoginCompletedEvent;
           
        }

        /// <summary>
        /// Removes the handler added in the constructor.
        /// </summary>
        ~SelectAccountViewModel()
        {
            Controler.Account.LoginCompletedEvent -= ThisAccount_LoginCompletedEvent;
        }

        #region public methods

        /// <summary>
        /// Opens the service's page by way of the main window's open page command, and also creates
        /// a cloud task for the service's site.
        /// </summary>
        public void GotoNextPage(BackItUp.Sns.UIModel.BaseService service)
        {
            if (service == null)
            {
                return;
            }
            try
            {
                var ns = Ellemex.BackItUp.ViewModels.DataManager.GetMyNavigationService(null, "Dalvetia.Dashboard.HomePage", -1L);
                // Stops when the home page's navigation service is showing a step other than the
                // select account page, so a login that completes after the user has left the page
                // opens nothing. A null navigation service or a null current step does not stop
                // it.
                if (ns != null && ns.CurrentStep != null && ns.CurrentStep.SourceUri != "Dalvetia.Dashboard.Share.SelectAccountPage")
                {
                    return;
                }

                this._shareJobData.Service = service;

                // The step is labelled with the service's site name and carries the shared job
                // data.
                var appData = new NavigationStep("Ellemex.BackItUp.Navigation.NavigationPage", service.SnsSite.ToString(), 3, null)
                {
                    UserData = this._shareJobData
                };

                var command = DataManager.Instance.MainCommandsManager.OpenPageCommand;
                if (command != null && command.CanExecute(appData))
                {
                    // The cloud task is created only when the command exists and accepts the step,
                    // and it is created before the page opens.
                    UITaskFactory.CreateTask(service.SnsSite, WorkType.Cloud, new object[0]);

                    command.Execute(appData);
                }
                else
                {
                    return;
                }

            }
            catch
            {

            }
        }

        #endregion

        #region Command Handlers
        void OnAction(object parameter)
        {
            var serivce = parameter as BackItUp.Sns.UIModel.BaseService;

            if (serivce == null)
            {
                return;
            }

            // A service that is not logged in starts a login tagged with SharePage. In that case
            // navigation happens in ThisAccount_LoginCompletedEvent, not here.
            if (serivce.IsLogin == false)
            {
                Controler.Account.Login(serivce, LoginEntryPoint.SharePage);
            }
            else
            {
                GotoNextPage(serivce);
            }

        }

        void OnLogout(object parameter)
        {
            var serivce = parameter as BackItUp.Sns.UIModel.BaseService;

            if (serivce == null)
            {
                return;
            }

            // Logout is requested only for a service that is logged in; otherwise nothing happens.
            if (serivce.IsLogin == true)
            {
                Controler.Account.Logout(serivce);
            }
        }

        void OnProgressbarValueChanged(object parameter)
        {
           
        }

        void OnCancel(object parameter)
        {
            var serivce = parameter as BackItUp.Sns.UIModel.BaseService;

            if (serivce == null)
            {
                return;
            }

            // Both the service's own click flag and the main window's share flag are cleared
            // before the cancel task is queued.
            serivce.UploadProcessInfo.IsEnableClick = MainWindowViewModel.Instance.IsShareEnableClick = false;

            UITaskFactory.CreateCancelTask(serivce.SnsSite, WorkType.UserMaintaince);
        }

        void OnRunPlans(object parameter)
        {
            var serivce = parameter as BackItUp.Sns.UIModel.BaseService;

            if (serivce == null)
            {
                return;
            }

            if (serivce.UploadProcessInfo == null)
            {
                return;
            }
            // Both click flags are cleared before the status is checked, so they are also false
            // when no task is queued below.
            serivce.UploadProcessInfo.IsEnableClick = MainWindowViewModel.Instance.IsShareEnableClick = false;

            TaskType taskType = TaskType.Undefined;

            // This switch toggles the upload state. For example, an Upload or Waiting job becomes
            // Paused with the paused message and queues a pause task, and a Paused job becomes
            // Resume with the uploading message and queues a resume task.
            switch (serivce.UploadProcessInfo.JobStatus)
            {
                case BackItUp.Sns.UIModel.SNSJobStatus.Upload:
                case BackItUp.Sns.UIModel.SNSJobStatus.Waiting:
                    {
                        taskType = TaskType.Pause;
                        serivce.UploadProcessInfo.JobStatus = BackItUp.Sns.UIModel.SNSJobStatus.Paused;
                        serivce.UploadProcessInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_PAUSED");
                    }
                    break;
                case BackItUp.Sns.UIModel.SNSJobStatus.Paused:
                    {
                        taskType = TaskType.Resume;
                        serivce.UploadProcessInfo.JobStatus = BackItUp.Sns.UIModel.SNSJobStatus.Resume;
                        serivce.UploadProcessInfo.Message = Utilities.UtilityFunctions.LoadString("IDS_SHARE_UPLOADING");
                    }
                    break;

                // For these error statuses the method returns at once, without changing the status
                // or queuing a task.
                case BackItUp.Sns.UIModel.SNSJobStatus.Out_Of_Space:
                case BackItUp.Sns.UIModel.SNSJobStatus.NotFound:
                case BackItUp.Sns.UIModel.SNSJobStatus.NotConnected:
                case BackItUp.Sns.UIModel.SNSJobStatus.AccountRemoved:
                    return;
                // Any other status also leaves taskType Undefined, so neither branch below runs.
                default:
                    break;
            }

            if (taskType == TaskType.Pause)
            {
                UITaskFactory.CreatePauseTask(serivce.SnsSite, WorkType.UserMaintaince);
                return;
            }

            if (taskType == TaskType.Resume)
            {
                UITaskFactory.CreateResumeTask(serivce.SnsSite, WorkType.UserMaintaince);
                return;
            }
        }

        #endregion

        /// <summary>
        /// Only logins tagged with SharePage continue here. The site reported by the event is
        /// mapped back to its service through the controller's container, and GotoNextPage ignores
        /// a null result.
        /// </summary>
        void ThisAccount_LoginCompletedEvent(object sender, LoginComplectedEventArg e)
        {
            if (e.LoginEntryPoint == LoginEntryPoint.SharePage)
            {
                this.GotoNextPage(controler.Container.GetService(e.LoginSite));
            }
        }

        #region Command Registation

        private ICommand loginCommand;
        public ICommand LoginCommand
        {
            get
            {
                if (loginCommand == null)
                {
                    // Each command is built on its first read and then reused. Every command
                    // passes the parameter to its handler and uses CanExcute as its can-execute
                    // check.
                    loginCommand = new DelegateCommand<object>(this.OnAction, this.CanExcute);
                }
                return loginCommand;
            }
        }

        private ICommand logoutCommand;
        public ICommand LogoutCommand
        {
            get
            {
                if (logoutCommand == null)
                {
                    logoutCommand = new DelegateCommand<object>(this.OnLogout, this.CanExcute);
                }
                return logoutCommand;
            }
        }

        private ICommand progressbarValueChangedCommand;
        public ICommand ProgressbarValueChangedCommand
        {
            get
            {
                if (progressbarValueChangedCommand == null)
                {
                    progressbarValueChangedCommand = new DelegateCommand<object>(this.OnProgressbarValueChanged, this.CanExcute);
                }
                return progressbarValueChangedCommand;
            }
        }


        private ICommand _cancelCommand = null;
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    this._cancelCommand = new DelegateCommand<object>(this.OnCancel, this.CanExcute);
                }
                return this._cancelCommand;
            }
        }

        private ICommand runPlansCommand;
        public ICommand RunPlansCommand
        {
            get
            {
                if (runPlansCommand == null)
                {
                    runPlansCommand = new DelegateCommand<object>(this.OnRunPlans, this.CanExcute);
                }
                return runPlansCommand;
            }
        }
        #endregion
    }
}
