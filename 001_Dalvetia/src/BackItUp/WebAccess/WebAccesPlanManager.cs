using Dalvetia.Dashboard.SNSBLL;

namespace BackItUp.WebAccess
{
    /// <summary>
    /// The phone backup plans that download from a cloud drive to a DAS, as the transfer workers
    /// run them (UITaskFactory hands them their downloads by plan id).
    /// </summary>
    public class WebAccesPlanManager
    {
        private static readonly WebAccesPlanManager instance = new WebAccesPlanManager();

        private WebAccesPlanManager()
        {
        }

        /// <summary>The one manager of the dashboard.</summary>
        public static WebAccesPlanManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The plan was deleted: the workers drop its download, if one runs.
        /// </summary>
        public void Remove(string planId)
        {
            UITaskFactory.CancelDownLoadTask(planId);
        }
    }
}
