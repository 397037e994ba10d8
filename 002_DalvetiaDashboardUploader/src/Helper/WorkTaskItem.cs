using System;
using System.Xml.Serialization;

using Dalvetia.Dashboard.Contract.DataItem;

namespace Dalvetia.Dashboard.Uploader.Helper
{
    /// <summary>
    /// Do NOT modify the serial attributes
    /// </summary>
    [Serializable]
    [XmlRoot("WorkTaskItem")]
    public class WorkTaskItem
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to load saved tasks.
        /// </summary>
        public WorkTaskItem()
        {
        }

        /// <summary>
        /// A new task starts in the NotStart state with its start time set to now. The download part is
        /// not set here.
        /// </summary>
        public WorkTaskItem(TaskItem taskItem, bool isInternal)
        {
            this.IsInternal = isInternal;
            this.TaskState = TaskState.NotStart;
            this.WorkType = taskItem.WorkType;
            if (taskItem.UploadTask != null)
            {
                this.WorkUploadTask = new WorkUploadTask(taskItem.UploadTask);
            }

            this.WorkStartTime = System.DateTime.Now;
        }

        /// <summary>
        /// Start Work Time
        /// </summary>
        public DateTime WorkStartTime { get; set; }

        /// <summary>
        /// Resume Work Time
        /// </summary>
        public DateTime WorkResumedTime { get; set; }

        /// <summary>
        /// End Work Time
        /// </summary>
        public DateTime WorkEndTime { get; set; }

        public bool IsInternal { get; set; }

        /// <summary>
        /// The worker polls these flags between files and albums, so a change takes effect at its
        /// next check.
        /// </summary>
        public bool IsCancelled { get; set; }

        public bool IsPaused { get; set; }

        public bool IsHalted { get; set; }

        public WorkType WorkType { get; set; }

        public TaskState TaskState { get; set; }

        public double Progress { get; set; }

        public CallbackReason CallbackReason { get; set; }

        public WorkUploadTask WorkUploadTask { get; set; }

        public WorkDownloadTask WorkDownloadTask { get; set; }

        public bool IsUserLogout { get; set; }
    }

}
