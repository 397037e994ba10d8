using Dalvetia.Dashboard.NordeRix;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Changes the cloud account's password (a ChangePasswordRequest) as a queued task; the queue
    /// goes on only when the service answered error "0".
    /// </summary>
    public class ChangePasswordTask : WorkTask
    {
        public ChangePasswordTask(object param, string queueName)
            : base(param, queueName)
        {
        }

        protected override void PerformTask(object param)
        {
            int timeout = 60;
            int.TryParse(Dalvetia.Dashboard.Properties.Settings.Default.MobileHttpTimeout, out timeout);
            DalvetiaSession session = new DalvetiaSession(timeout);
            UserInfo userInfo = session.ChangePassword(m_param);
            if (!NetworkErrorOperation.IsSuccess(userInfo?.error, this))
            {
                return;
            }
            MainWindowViewModel.Instance.ErrorContent = string.Empty;
            base.PerformTask(param);
        }
    }
}
