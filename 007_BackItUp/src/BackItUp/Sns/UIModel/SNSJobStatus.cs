namespace BackItUp.Sns.UIModel
{
    /// <summary>
    /// The state of a service's share or save job, as the dashboard shows it. The pages name the
    /// same state in several ways; each such name stands for the first of its group (Start,
    /// ProcessInData, Paused, TimedOut, Cancelled, Faulted, Completed), which WebAdapter sets.
    /// </summary>
    public enum SNSJobStatus
    {
        eNone,
        NotConfigured,
        NotConnected,
        NotFound,
        AccountRemoved,
        Enabled,
        Scheduled,
        Waiting_Connection,
        Holding,
        Preparing,

        /// <summary>Queued, or started and not sending yet.</summary>
        Start,
        eJobScheduled = Start,
        QueryFiles = Start,
        eQuota = Start,
        Waiting = Start,
        Resume = Start,

        /// <summary>Sending or receiving files.</summary>
        ProcessInData,
        JOB_STATUS_RUNNING = ProcessInData,
        eJobRunning = ProcessInData,
        Upload = ProcessInData,
        Uploading = ProcessInData,
        eDownloading = ProcessInData,

        NBEProcessing,
        NBEProcessing_Waiting,
        Pausing,

        /// <summary>Paused by the user.</summary>
        Paused,
        eJobPaused = Paused,
        eInterrupt = Paused,

        Out_Of_Space,

        /// <summary>Halted (the network or the drive went away).</summary>
        TimedOut,
        eJobHalted = TimedOut,

        /// <summary>Cancelled by the user.</summary>
        Cancelled,
        eCanceled = Cancelled,
        eJobCanceled = Cancelled,

        /// <summary>Ended with an error.</summary>
        Faulted,
        eFail = Faulted,
        eJobFailed = Faulted,

        /// <summary>Ended.</summary>
        Completed,
        eDownloadComplete = Completed
    }
}
