using System;
using NBEngineLib;

namespace Ellemex.BackItUp.Models
{
    /// <summary>
    /// A job of the engine (a plan's run, a merge, a restore) changed its status.
    /// </summary>
    public class JobStatusChangedEventArgs : EventArgs
    {
        /// <summary>The job's name (for a plan's run: the plan's).</summary>
        public string JobName { get; set; }

        /// <summary>The job's new status.</summary>
        public JobStatus JobStatus { get; set; }

        /// <summary>The kind of job.</summary>
        public JobType JobType { get; set; }

        /// <summary>The kind of backup the job makes.</summary>
        public NBBackupType BackupTyp { get; set; }

        /// <summary>The file of the job (its plan's, or the backup's for a merge).</summary>
        public string FilePath { get; set; }

        /// <summary>The job's progress (0 to 100) when its status changed.</summary>
        public int ProgressValue { get; set; }
    }
}
