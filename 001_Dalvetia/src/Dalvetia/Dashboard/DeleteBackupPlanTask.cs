using Dalvetia.Dashboard.Models;
using Dalvetia.Dashboard.NordeRix;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Deletes a phone backup plan (a DeletePlanRequest) from the cloud account; once the service
    /// answered error "0", the plan leaves the local list and the mobile backup page.
    /// </summary>
    public class DeleteBackupPlanTask : WorkTask
    {
        public DeleteBackupPlanTask(object param, string queueName)
            : base(param, queueName)
        {
        }

        protected override void PerformTask(object param)
        {
            int timeout = 60;
            int.TryParse(Dalvetia.Dashboard.Properties.Settings.Default.MobileHttpTimeout, out timeout);
            DalvetiaSession session = new DalvetiaSession(timeout);
            UserInfo result = session.DeletePlan(m_param);
            if (!NetworkErrorOperation.IsSuccess(result?.error, this))
            {
                return;
            }
            string id = ((DeletePlanRequest)m_param).id;
            LocalDataManager.Instance.LocalMobileBackupPlans.RemoveAll(plan => plan.id == id);
            // The plan's target_state is "delete" by now, which CopyPlanList leaves out.
            MobileBackupViewModel.Instance.CopyPlanList(MobileBackupViewModel.Instance.MyPlans);
            base.PerformTask(param);
        }
    }
}
