using Dalvetia.Dashboard.Models;
using Dalvetia.Dashboard.NordeRix;
using Utilities.Log;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Signs out of the cloud account: the service is told, then the stored account and its plans
    /// are forgotten, whatever the service answered.
    /// </summary>
    public class DalvetiaLogoutTask : WorkTask
    {
        public DalvetiaLogoutTask()
            : base("LogoutSession")
        {
        }

        protected override void PerformTask(object param)
        {
            int timeout = 60;
            int.TryParse(Dalvetia.Dashboard.Properties.Settings.Default.MobileHttpTimeout, out timeout);
            DalvetiaSession session = new DalvetiaSession(timeout);
            UserInfo userInfo = session.Logout();
            if (userInfo == null || userInfo.error != "0")
            {
                Loger.WriteLine("DalvetiaLogoutTask: the service did not confirm the sign-out");
            }
            LocalDataManager.Instance.LocalUserData = new LocalUserData();
            LocalDataManager.Instance.LocalMobileBackupPlans.Clear();
            base.PerformTask(param);
        }
    }
}
