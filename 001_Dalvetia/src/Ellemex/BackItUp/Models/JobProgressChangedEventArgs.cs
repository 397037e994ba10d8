using System;
using NBEngineLib;

namespace Ellemex.BackItUp.Models
{
    /// <summary>
    /// A running job of the engine reported its progress.
    /// </summary>
    public class JobProgressChangedEventArgs : EventArgs
    {
        /// <summary>The job's name (for a plan's run: the plan's).</summary>
        public string JobName { get; set; }

        /// <summary>The kind of job.</summary>
        public JobType JobType { get; set; }

        /// <summary>The progress (0 to 100) that the job has reached.</summary>
        public int ProgressPreviousValue { get; set; }
    }
}
