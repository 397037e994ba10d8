using Dalvetia.Dashboard.Models;
using Dalvetia.Dashboard.NordeRix;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Creates the cloud account as a queued task; a new account is signed in at once, so the
    /// queue goes on only when the service answered error "0" and the account is stored.
    /// </summary>
    public class DalvetiaRegisterTask : WorkTask
    {
        public DalvetiaRegisterTask(object param, string queueName)
            : base(param, queueName)
        {
        }

        protected override void PerformTask(object param)
        {
            int timeout = 60;
            int.TryParse(Dalvetia.Dashboard.Properties.Settings.Default.MobileHttpTimeout, out timeout);
            DalvetiaSession session = new DalvetiaSession(timeout);
            UserInfo userInfo = session.Register(m_param);
            if (!NetworkErrorOperation.IsSuccess(userInfo?.error, this))
            {
                // An address that the service refused is marked, as at sign-in.
                if (userInfo != null && (userInfo.error == "8" || userInfo.error == "9"))
                {
                    MobileBackupViewModel.Instance.ShowEmailForeground = true;
                }
                return;
            }
            LocalDataManager.Instance.UpdateLocalUserData(userInfo);
            base.PerformTask(param);
        }
    }
}
