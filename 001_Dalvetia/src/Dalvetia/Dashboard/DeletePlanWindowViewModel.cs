using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BackItUp.NotifyingAndUpdating;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.ViewModels;
using UserDataCollection;
using Utilities;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Deleting a backup plan from its row: asks, then stops the plan when it runs, switches its
    /// scheduled task off, deletes its file and takes it out of the lists.
    /// </summary>
    public class DeletePlanWindowViewModel : ViewModelBase
    {
        protected readonly PlanListItemViewModel plan;
        private ICommand okCommand;

        /// <summary>The dialog for the row of the delete button (the parameter).</summary>
        public DeletePlanWindowViewModel(object parameter)
        {
            Button button = parameter as Button;
            plan = button == null ? null : button.DataContext as PlanListItemViewModel;
        }

        /// <summary>The question, with the plan's name.</summary>
        public string Message
        {
            get { return string.Format(UtilityFunctions.LoadString("IDS_DELETE_PLAN_DESC"), plan == null ? string.Empty : ShownName(plan.UIJobData)); }
        }

        /// <summary>How the question names the plan.</summary>
        protected virtual string ShownName(UIJobData job)
        {
            return job.Name;
        }

        /// <summary>Deletes the plan and closes the dialog (the parameter).</summary>
        public ICommand OkCommand
        {
            get { return okCommand ?? (okCommand = new DelegateCommand<object>(OnOk, parameter => plan != null && plan.UIJobData != null)); }
        }

        private void OnOk(object parameter)
        {
            UIJobData job = plan.UIJobData;
            if (CommandsManager.IsJobInAction(job))
            {
                DashboardUtilityFunctions.StopRunningJob(job.Name);
            }
            if (job.TaskScheduler != null)
            {
                job.TaskScheduler.EnableTask(job.Name, false);
            }
            if (!string.IsNullOrEmpty(job.JobFilePath) && File.Exists(job.JobFilePath))
            {
                File.Delete(job.JobFilePath);
            }

            Removed(job);

            Window window = parameter as Window;
            if (window != null)
            {
                window.Close();
            }
        }

        /// <summary>Tells of the deleted plan and takes it out of its page's list.</summary>
        protected virtual void Removed(UIJobData job)
        {
            new NotifyUpdating(job, ActionStatus.eDeleteABackupJob);
            BackupPageViewModel.Instance.Remove(plan);
            NewUserDataHelper.Instance.BackupDelete(job.JobGuid);
            BackupTask.Instance.RefreshStatus();
        }
    }
}
