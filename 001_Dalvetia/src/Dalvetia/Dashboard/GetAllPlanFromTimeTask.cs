using Dalvetia.Dashboard.Models;
using Dalvetia.Dashboard.NordeRix;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Reads the phone backup plans of the signed-in cloud account into
    /// LocalDataManager.LocalMobileBackupPlans; the queue goes on only when the service answered
    /// error "0".
    /// </summary>
    public class GetAllPlanFromTimeTask : WorkTask
    {
        public GetAllPlanFromTimeTask()
            : base("DalvetiaGetAllPlan")
        {
        }

        protected override void PerformTask(object param)
        {
            int timeout = 60;
            int.TryParse(Dalvetia.Dashboard.Properties.Settings.Default.MobileHttpTimeout, out timeout);
            DalvetiaSession session = new DalvetiaSession(timeout);
            AllMobileBackupPlanWrapperResponse plans = session.GetAllPlans();
            if (!NetworkErrorOperation.IsSuccess(plans?.error, this))
            {
                return;
            }
            LocalDataManager.Instance.LocalMobileBackupPlans = plans.data;
            base.PerformTask(param);
        }
    }
}
