using BackItUp.Sns.UIModel;
using Dalvetia.Dashboard.Contract.DataItem;

namespace Dalvetia.Dashboard.SNSBLL
{
    /// <summary>
    /// The dashboard's one view of the SNS sites: their services (Container) and the user's login
    /// to them (Account). Once created, it asks the sites' workers for each site's network and
    /// login state and for the results kept while the dashboard was away.
    /// </summary>
    public sealed class SNSConsistentControler
    {
        private static SNSConsistentControler instance;

        private SNSConsistentControler()
        {
            Container = new SNSContainer();
            Account = new Account();
        }

        /// <summary>
        /// The one controller, created on first use (on the UI thread).
        /// </summary>
        public static SNSConsistentControler Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SNSConsistentControler();
                    foreach (BaseService service in instance.Container.Services)
                    {
                        UITaskFactory.CreateTask(service.SnsSite, WorkType.GetHistoryRecords);
                        UITaskFactory.CreateTask(service.SnsSite, WorkType.ForceCheckNetworkAndLoginState);
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// The services of the sites.
        /// </summary>
        public SNSContainer Container { get; private set; }

        /// <summary>
        /// The login and logout of the sites.
        /// </summary>
        public Account Account { get; private set; }
    }
}
