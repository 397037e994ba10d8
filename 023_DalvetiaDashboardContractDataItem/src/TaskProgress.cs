using System;

namespace Dalvetia.Dashboard.Contract.DataItem
{
    /// <summary>
    /// How far a share, a save or a cloud download has come.
    /// </summary>
    [Serializable]
    public class TaskProgress
    {
        /// <summary>
        /// Percent done, 0 to 100.
        /// </summary>
        public double Progress { get; set; }

        /// <summary>
        /// The state of the transfer.
        /// </summary>
        public TaskState TaskState { get; set; }

        /// <summary>
        /// The phone-backup plan of a cloud download.
        /// </summary>
        public string PlanID { get; set; }

        /// <summary>
        /// The site or cloud drive of the transfer.
        /// </summary>
        public SnsSite SnsSite { get; set; }

        /// <summary>
        /// How many files the transfer holds.
        /// </summary>
        public int TotalNumber { get; set; }

        /// <summary>
        /// How many files were tried.
        /// </summary>
        public int CompletedNumber { get; set; }

        /// <summary>
        /// How many files were sent.
        /// </summary>
        public int SuccessedNumber { get; set; }

        /// <summary>
        /// How many files failed.
        /// </summary>
        public int FailedNumber { get; set; }

        /// <summary>
        /// Percent done of the file being sent.
        /// </summary>
        public double CurrentItemProgress { get; set; }
    }
}
