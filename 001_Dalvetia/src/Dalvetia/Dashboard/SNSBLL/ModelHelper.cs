using BackItUp.Sns.UIModel;
using Dalvetia.Dashboard.Contract.DataItem;

namespace Dalvetia.Dashboard.SNSBLL
{
    /// <summary>
    /// Finds a site's service and turns the workers' task states into the services' job states.
    /// </summary>
    public static class ModelHelper
    {
        /// <summary>
        /// The service of snsSite in the controller's container; null when it has none.
        /// </summary>
        public static BaseService GetService(SnsSite snsSite)
        {
            return SNSConsistentControler.Instance.Container.GetService(snsSite);
        }

        /// <summary>
        /// The job state that a transfer in taskState shows.
        /// </summary>
        public static SNSJobStatus GetMappedSNSJobStatus(TaskState taskState)
        {
            switch (taskState)
            {
                case TaskState.NotStart:
                    return SNSJobStatus.Start;
                case TaskState.Working:
                case TaskState.Running:
                    return SNSJobStatus.ProcessInData;
                case TaskState.Pause:
                case TaskState.UserPaused:
                    return SNSJobStatus.Paused;
                case TaskState.Halted:
                case TaskState.SystemHalted:
                    return SNSJobStatus.TimedOut;
                case TaskState.Cancelled:
                case TaskState.UserCanceled:
                    return SNSJobStatus.Cancelled;
                case TaskState.Failed:
                case TaskState.Error:
                    return SNSJobStatus.Faulted;
                default:
                    return SNSJobStatus.Completed;
            }
        }
    }
}
