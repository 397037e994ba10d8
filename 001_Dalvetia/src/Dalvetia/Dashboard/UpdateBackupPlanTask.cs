/*
 * Sends an edited backup plan to the server. m_param must be a MobileBackupPlan4Update, which
 * first receives the signed-in user's token and is then passed to DalvetiaSession.UpdatePlanInfo.
 * An error of "0" clears the main window's error text. Any other error aborts this task's queue
 * when the task has a container and hands the error code to NetworkErrorOperation.
 * base.PerformTask runs only when m_param is such a plan.
 */
using Dalvetia.Dashboard.NordeRix;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Update backup plan detail, like remote, or local path.
    /// </summary>
    public class UpdateBackupPlanTask : WorkTask
    {
        public UpdateBackupPlanTask(object param)
            :base(param, "UpdateBackupPlanTask")
        {
        }
        protected override void PerformTask(object param)
        {
            int iTimeout = 60;
            int.TryParse(Dashboard.Properties.Settings.Default.MobileHttpTimeout, out iTimeout);
            DalvetiaSession session = new DalvetiaSession(iTimeout);
            // A null m_param or one of another type skips the update and also skips
            // base.PerformTask, so the base completion step is not reached.
            if (m_param != null && m_param is MobileBackupPlan4Update)
            {
                MobileBackupPlan4Update plan = (MobileBackupPlan4Update)m_param;
                plan.token = Dashboard.Models.LocalDataManager.Instance.LocalUserData.token;
                OneMobileBackupPlanWrapperResponse planResponse = session.UpdatePlanInfo(plan);
                // A null response changes neither the error text nor the queue, but the task still
                // completes below.
                if (planResponse != null)
                {
                    if (planResponse.error == "0")
                    {
                        MainWindowViewModel.Instance.ErrorContent = string.Empty;
                    }
                    else
                    {
                        // The queue is aborted before the error handler runs, and only when the
                        // task belongs to a container.
                        if (container != null)
                        {
                            TaskQueueTable.Instance.AbortTaskQueue(taskName);
                        }
                        NetworkErrorOperation.DealWithNetworkError(planResponse.error, this);
                    }
                }
                base.PerformTask(param);
            }
        }
    }
}
