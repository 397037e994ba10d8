using System;

namespace Dalvetia.Dashboard.Contract.DataItem
{
    /// <summary>
    /// A request of the dashboard to the SNS workers, published through WebManager.
    /// </summary>
    [Serializable]
    public class TaskItem
    {
        /// <summary>
        /// The site that the request is for.
        /// </summary>
        public SnsSite Site { get; set; }

        /// <summary>
        /// The request's own id.
        /// </summary>
        public string TaskID { get; set; }

        /// <summary>
        /// Undefined to start the work; Cancel, Pause or Resume to act on it.
        /// </summary>
        public TaskType TaskType { get; set; }

        /// <summary>
        /// The work asked for.
        /// </summary>
        public WorkType WorkType { get; set; }

        /// <summary>
        /// The files to share, for an upload.
        /// </summary>
        public UploadTask UploadTask { get; set; }
    }
}
