using BackItUp.NotifyingAndUpdating;
using Ellemex.BackItUp.Models;
using UserDataCollection;

namespace Dalvetia.Dashboard.Sync
{
    /// <summary>
    /// Deleting a sync plan from its row (DeletePlanMessageWindow's view model): as a backup plan
    /// is deleted, but the question names the plan by its description and the plan leaves the
    /// sync page's list.
    /// </summary>
    public class DeleteSyncPlanViewModel : DeletePlanWindowViewModel
    {
        /// <summary>The dialog for the row of the delete button (the parameter).</summary>
        public DeleteSyncPlanViewModel(object parameter)
            : base(parameter)
        {
        }

        protected override string ShownName(UIJobData job)
        {
            return job.JobDescription;
        }

        protected override void Removed(UIJobData job)
        {
            new NotifyUpdating(job, ActionStatus.eDeleteAsyncJob);
            SyncPageViewModel.Instance.Remove(plan);
            NewUserDataHelper.Instance.SmartCopyDelete(job.JobGuid);
            SyncTask.Instance.RefreshStatus();
        }
    }
}
