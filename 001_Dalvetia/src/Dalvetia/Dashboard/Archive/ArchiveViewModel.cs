using System.Windows.Input;
using BackItUp.Sns.UIModel;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.SNSBLL;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.ViewModels;
using Utilities;

namespace Dalvetia.Dashboard.Archive
{
    /// <summary>
    /// The save page: the sites, each with its login and its save of the user's new photos and
    /// videos to this computer.
    /// </summary>
    internal class ArchiveViewModel : ViewModelBase
    {
        private static ArchiveViewModel instance;
        private ICommand saveCommand;
        private ICommand logoutCommand;
        private ICommand cancelCommand;

        private ArchiveViewModel()
        {
            Controler = SNSConsistentControler.Instance;
        }

        /// <summary>
        /// The one view model of the save page, created on first use (on the UI thread).
        /// </summary>
        public static ArchiveViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ArchiveViewModel();
                }
                return instance;
            }
        }

        /// <summary>
        /// The sites' services and their login.
        /// </summary>
        public SNSConsistentControler Controler { get; private set; }

        /// <summary>
        /// Signs in to a service (the parameter) when the user is not logged in; else saves its new
        /// files.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new DelegateCommand<object>(OnSave, CanExcute);
                }
                return saveCommand;
            }
        }

        /// <summary>
        /// Logs out of a service (the parameter).
        /// </summary>
        public ICommand LogoutCommand
        {
            get
            {
                if (logoutCommand == null)
                {
                    logoutCommand = new DelegateCommand<object>(OnLogout, CanExcute);
                }
                return logoutCommand;
            }
        }

        /// <summary>
        /// Cancels the save of a service (the parameter).
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new DelegateCommand<object>(OnCancel, CanExcute);
                }
                return cancelCommand;
            }
        }

        private void OnSave(object parameter)
        {
            BaseService service = parameter as BaseService;
            if (service == null)
            {
                return;
            }

            if (!service.IsLogin)
            {
                Controler.Account.Login(service, LoginEntryPoint.ArchivePage);
                return;
            }

            UITaskFactory.CreateTask(service.SnsSite, WorkType.SavingFiles);
            service.DownloadProcessInfo.JobStatus = SNSJobStatus.Start;
            service.DownloadProcessInfo.Message = UtilityFunctions.LoadString("IDS_ARCHIVE_DOWNLOADING");
        }

        private void OnLogout(object parameter)
        {
            BaseService service = parameter as BaseService;
            if (service != null && service.IsLogin)
            {
                Controler.Account.Logout(service);
            }
        }

        private void OnCancel(object parameter)
        {
            BaseService service = parameter as BaseService;
            if (service == null)
            {
                return;
            }

            service.DownloadProcessInfo.IsEnableClick = MainWindowViewModel.Instance.IsSaveEnableClick = false;
            UITaskFactory.CreateCancelTask(service.SnsSite, WorkType.SavingFiles);
        }
    }
}
